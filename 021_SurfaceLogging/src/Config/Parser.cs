using System;
using System.Collections.Generic;
using System.IO;

namespace SurfaceLogging.Config
{
    /// <summary>
    /// Reads an INI file ([Section] lines, then Key=Value lines; ';' and '#' start comments).
    /// </summary>
    public class Parser
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Parser(string path)
        {
            string section = string.Empty;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (line.IndexOf('=') > 0)
                    values[section + "\n" + line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>The value of key in section, or an empty string when the file has none.</summary>
        public string GetString(string section, string key)
        {
            string value;
            return values.TryGetValue(section + "\n" + key, out value) ? value : string.Empty;
        }
    }
}
