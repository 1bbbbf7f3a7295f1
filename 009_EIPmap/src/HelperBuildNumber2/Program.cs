/*
 * Command-line build helper that rewrites the AssemblyVersion attribute in the file named by its
 * last argument. With /d or /i it also rewrites the Version element of the Config.xml in the
 * folder above a Release or Debug output folder. ParseArguments turns the switches into flags on
 * the static BoolParam fields, and Main reads those flags to choose between a date-based and an
 * incremented version. Only the first AssemblyVersion found changes, and the AssemblyFileVersion
 * lines are replaced by one carrying the same number. Any failure ends in a printed message, not
 * an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Text.RegularExpressions;

namespace HelperBuildNumber2 {
    /// <summary>
    /// A command-line switch with its short and long spelling and whether it was given.
    /// </summary>
    class BoolParam {
        bool _on;
        string _short;
        string _long;

        public bool on {
            get { return _on; }
            set { _on = value; }
        }
        public string sparam {
            get { return _short; }
            set { _short = value; }
        }
        public string lparam {
            get { return _long; }
            set { _long = value; }
        }

        public BoolParam(string shortparam, string longparam) {
            _short = shortparam;
            _long = longparam;
            _on = false;
        }
    }

    static class HelperBuildNumberVersionUpdate {
        static BoolParam dt = new BoolParam("/d", "/date");
        static BoolParam vi = new BoolParam("/v", "/version");
        static BoolParam inc = new BoolParam("/i", "/increment");
        static BoolParam help = new BoolParam("/h", "/help");

        /// <summary>
        /// Sets the flag of each switch it finds, and /h stops the scan at once. Returns true when
        /// /d, /v or /i was seen, even if /h also was. Arguments matching no switch, such as the
        /// file path, are passed over.
        /// </summary>
        static private bool ParseArguments(string[] args) {
            bool rvalue = false;
            foreach (string x in args) {
                if (x == dt.sparam || x == dt.lparam) {
                    if (vi.on && inc.on && help.on) {
                        help.on = true;
                        break;
                    } else {
                        dt.on = true;
                    }
                } else if (x == vi.sparam || x == vi.lparam) {
                    if (dt.on && inc.on && help.on) {
                        help.on = true;
                        break;
                    } else {
                        vi.on = true;
                    }
                } else if (x == inc.sparam || x == inc.lparam) {
                    if (dt.on && vi.on && help.on) {
                        help.on = true;
                        break;
                    } else {
                        inc.on = true;
                    }
                } else if (x == help.sparam || x == help.lparam) {
                    help.on = true;
                    break;
                }
            }
            if ( dt.on == true || vi.on == true || inc.on == true ) {
                rvalue = true;
            }
            return rvalue;
        }

        /// <summary>
        /// The file path must be the last argument; with only switches given, the last switch is
        /// taken as the path and reading it fails into the catch below.
        /// </summary>
        static public void Main(string[] args) {
            // Arguments
            // --date -d  do the date
            // --version -v do version
            // --increment -i do increment instead of current date
            // --help --h -? or help with no arguments
            string optionsFound = string.Empty;
            bool good = ParseArguments(args);

            // Without /d, /v or /i, or with /h, only help is printed and nothing changes.
            if (!good || help.on) {
                Console.Out.WriteLine("Help information. Arguments for the HelperBuildNumber2 application.");
                Console.Out.WriteLine("At least one of the two options below must be used otherwise this help will show");
                Console.Out.WriteLine("/d /date : increments the date status value (last four characters of the version number. " );
                Console.Out.WriteLine("/v /version : use the date to set the version number.");
                Console.Out.WriteLine("/i /increment : increment the date status value.");
                return;
            } else {
                if (dt.on) {
                    optionsFound += "Date";
                } 
                if (vi.on) {
                    optionsFound += " Version";
                } 
                if (inc.on) {
                    optionsFound += " Increment";
                }

                optionsFound = "[HelperBuildNumer2]:BN2 is setting the following RC to "+ optionsFound;
            }

            Console.Out.WriteLine(optionsFound);

            // Increment part of the version number or increase the version number to the current date.
            try {
                // Read the assemblyinfo.cs file
                string _assemblyInfoPath = args[args.Length - 1];
                string _fileContents = File.ReadAllText(_assemblyInfoPath);

                // Setup the regular expressions
                Regex re = new Regex(@"^[ \t]*\[\s*assembly\s*:\s*AssemblyVersion\s*\(\s*""(?<major>\d+)\.(?<minor>\d+)(\.(?<build>\*|\d+)(\.(?<revision>\*|\d+))?)?""\)\s*\]", RegexOptions.Multiline | RegexOptions.IgnoreCase);

                Console.WriteLine("[HelperBuildNumer2]:Found version info:");
                // The pattern matches an AssemblyVersion attribute at the start of a line with two
                // to four parts, where build and revision may be "*"; only the first match is
                // used.
                MatchCollection matches = re.Matches(_fileContents);
                int major;
                int minor;
                int build;
                int revision;

                foreach (Match match in matches) {
                    major = Int32.Parse(match.Groups["major"].Value);
                    minor = Int32.Parse(match.Groups["minor"].Value);
                    // TryParse leaves 0 for "*" or a missing part, so "1.0.*" reads as build 0 and
                    // revision 0, and /i then gives 1.0.0.1.
                    Int32.TryParse(match.Groups["build"].Value, out build);
                    Int32.TryParse(match.Groups["revision"].Value, out revision);

                    // /d applies only without /i: major and minor both become the two-digit UTC
                    // year, build becomes the day of the year, and revision the month number. /i
                    // adds one to the revision. /v alone keeps the numbers and only rewrites the
                    // lines.
                    if (dt.on && inc.on == false) {
                        DateTime current = DateTime.UtcNow;
                        // Format: "'MMdd". Examples: "'0921","'2512","'0124" and "'0104"
                        // Format: "Version.Revision.DayOfTheYear.DateStatus"
                        revision = Convert.ToInt32(current.ToString("MM"));
                        build = current.DayOfYear;
                        minor = Convert.ToInt32(current.ToString("yy"));
                        major = minor;
                    } else if (inc.on) {
                        revision = revision + 1;
                    }
                    // The assembly version and the file version get the same four-part number.
                    String summary = String.Format("{0}.{1}.{2}.{3}", major, minor, build,revision);
                    String summary1 = String.Format("{0}.{1}.{2}.{3}", major, minor, build,revision);
                    String outString = String.Format("[assembly: AssemblyVersion(\"{0}\")]", summary1);
                    outString = outString + Environment.NewLine + String.Format("[assembly: AssemblyFileVersion(\"{0}\")]", summary);
                    Console.WriteLine("[HelperBuildNumer2]:AssemblyInfo.cs version updated to : "+summary);

                    // now replacing the previous version info with the updated one; the old file version goes, a new one is written
                    _fileContents = Regex.Replace(_fileContents, @"^[ \t]*\[\s*assembly\s*:\s*AssemblyFileVersion\s*\(.*?\)\s*\][ \t]*\r?\n?", "", RegexOptions.Multiline);
                    // string.Replace swaps every copy of the matched text, leading spaces
                    // included, for the two new attribute lines.
                    _fileContents = _fileContents.Replace(match.Groups[0].Value, outString);
                    break;
                }

                //finally writing all the new contents back to the file
                File.WriteAllText(_assemblyInfoPath, _fileContents);

                // The helper's own base directory decides where Config.xml is looked for.
                string cPath = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                // Edit the config.xml
                if (dt.on || inc.on) {
                    string versionPath = cPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    string lastDir = Path.GetFileName(versionPath);
                    // From a Release or Debug output folder, Config.xml is taken from the folder
                    // above it.
                    if (lastDir == "Release" || lastDir == "Debug") {
                        versionPath = Path.Combine(Path.GetDirectoryName(versionPath), "Config.xml");
                    } else {
                        versionPath = cPath;
                    }
                    // The file is copied node by node into memory and written back only after the
                    // reader is closed, because input and output are the same file. Whitespace
                    // nodes are dropped and the indenting writer lays the file out again; external
                    // resources are not resolved.
                    XmlTextReader reader = new XmlTextReader(versionPath);
                    reader.XmlResolver = null;
                    MemoryStream ms = new MemoryStream();
                    XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;
                    if (dt.on && inc.on == false) {
                        DateTime current = DateTime.UtcNow;
                        int month = Convert.ToInt32(current.ToString("MM"));
                        int doy = current.DayOfYear;
                        minor = Convert.ToInt32(current.ToString("yy"));
                        major = minor;
                        while (reader.Read()) {
                            // At a Version element the start tag is written, its text node is read
                            // and replaced, and the loop then copies the closing tag like any
                            // other. Attributes of other elements are copied.
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Version") {
                                writer.WriteStartElement(reader.LocalName);
                                reader.Read();


                                // Same date scheme as the assembly version:
                                // year.year.dayOfYear.month.
                                writer.WriteString(String.Format("{0}.{1}.{2}.{3}", major, minor, doy, month));
                            } else if (reader.NodeType != XmlNodeType.Whitespace) {
                                switch (reader.NodeType) {
                                    case XmlNodeType.Element:
                                        writer.WriteStartElement(reader.LocalName);
                                        writer.WriteAttributes(reader, true);
                                        if (reader.IsEmptyElement) {
                                            writer.WriteEndElement();
                                        }
                                        break;
                                    case XmlNodeType.Text:
                                        writer.WriteString(reader.Value);
                                        break;
                                    case XmlNodeType.XmlDeclaration:
                                    case XmlNodeType.ProcessingInstruction:
                                        writer.WriteProcessingInstruction(reader.Name, reader.Value);
                                        break;
                                    case XmlNodeType.Comment:
                                        writer.WriteComment(reader.Value);
                                        break;
                                    case XmlNodeType.EndElement:
                                        writer.WriteFullEndElement();
                                        break;
                                }
                            }
                        }
                        reader.Close();
                        writer.Flush();
                        writer.Close();
                        File.WriteAllBytes(versionPath, ms.ToArray());
                    } else if (inc.on) {
                        
                        while (reader.Read()) {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Version") {
                                writer.WriteStartElement(reader.LocalName);
                                reader.Read();
                                String oldValue = reader.Value;
                                string[] tokens = oldValue.Split(new char[]{'.'});
                                tokens[3] = (Convert.ToInt32(tokens[3]) + 1).ToString();
                                oldValue = tokens[0] + "." + tokens[1] + "." + tokens[2] + "." + tokens[3];
                                writer.WriteString(oldValue);
                            } else if ( reader.NodeType != XmlNodeType.Whitespace) {
                                switch ( reader.NodeType ) {
                                    case XmlNodeType.Element:
                                        writer.WriteStartElement(reader.LocalName);
                                        writer.WriteAttributes(reader, true);
                                        if (reader.IsEmptyElement) {
                                            writer.WriteEndElement();
                                        }
                                        break;
                                    case XmlNodeType.Text:
                                        writer.WriteString(reader.Value);
                                        break;
                                    case XmlNodeType.XmlDeclaration:
                                    case XmlNodeType.ProcessingInstruction:
                                        writer.WriteProcessingInstruction(reader.Name, reader.Value);
                                        break;
                                    case XmlNodeType.Comment:
                                        writer.WriteComment(reader.Value);
                                        break;
                                    case XmlNodeType.EndElement:
                                        writer.WriteFullEndElement();
                                        break;
                                }
                            }
                        }
                        reader.Close();
                        writer.Flush();
                        writer.Close();
                        File.WriteAllBytes(versionPath, ms.ToArray());
                    }
                }
            } catch (Exception ex) {
                // Usually something went wrong with files being in different place.
                Console.WriteLine(@"[HelperBuildNumer2]: Could not update version information. No assemblyinfo.cs file could be found");
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
