using System;
using System.Collections.Generic;
using System.IO;

namespace LangLib
{
    /// <summary>
    /// The program's display texts by key (003 log viewer, 004 config tool). The built-in English
    /// texts are the defaults; a language file of "KEY=text" lines replaces the texts it names.
    /// </summary>
    public class LangImporter
    {
        private static readonly LangImporter instance = new LangImporter();

        public static LangImporter Instance
        {
            get { return instance; }
        }

        public Dictionary<string, string> Labels { get; private set; }

        private LangImporter()
        {
            Labels = new Dictionary<string, string>();
        }

        /// <summary>
        /// Adds the defaults that are not there yet, then the texts of the file (none when the name
        /// is empty or the file is absent). A second call with an empty name keeps the file's texts.
        /// </summary>
        public void Import(string file, Dictionary<string, string> defaults)
        {
            foreach (KeyValuePair<string, string> d in defaults)
                if (!Labels.ContainsKey(d.Key))
                    Labels.Add(d.Key, d.Value);

            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    Labels[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
            }
        }
    }
}
