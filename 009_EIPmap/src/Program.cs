using System;
using System.IO;

class SetBuildNumber
{
    /// <summary>
    /// Increments the build part of the AssemblyVersion in the file named by the last argument. Any
    /// AssemblyFileVersion attribute is removed, and a new one is written after the version.
    /// </summary>
    static void Main ( string[] args )
    {
        try
        {
            // reading assembly info to obtain current version information
            var _assemblyInfoPath = args[ args.Length - 1].Trim();
            var _fileContents = File.ReadAllText ( _assemblyInfoPath );

            // creating regular expression to correctly find the version information
            System.Text.RegularExpressions.Regex re =
            new System.Text.RegularExpressions.Regex (
            @"\[\s*assembly\s*:\s*AssemblyVersion\s*\(\s*""(?<major>\d+)\.(?<minor>\d+)(\.(?<build>\*|\d+)(\.(?<revision>\*|\d+))?)?""\)",
            System.Text.RegularExpressions.RegexOptions.Multiline |
            System.Text.RegularExpressions.RegexOptions.IgnoreCase );

            Console.WriteLine( "Found version info:" );
            // matching and collecting all matches

            System.Text.RegularExpressions.MatchCollection matches = re.Matches ( _fileContents );
            int major; int minor; int build;
            foreach ( System.Text.RegularExpressions.Match match in matches )
            {
                // reading the individual groups of matches to get the version
                major = Int32.Parse ( match.Groups[ "major" ].Value );
                minor = Int32.Parse ( match.Groups[ "minor" ].Value );
                // A missing or "*" build parses as 0, so it becomes 1.
                Int32.TryParse ( match.Groups[ "build" ].Value, out build );

                // increment any group to automatically increment the build number
                build++;

                // now create a string out of the newly collected version information
                String summary = string.Format ( "{0}.{1}.{2}", major, minor, build );
                String summary1 = string.Format ( "{0}.{1}.{2}.*", major, minor, build );
                String outString = String.Format ( "[assembly: AssemblyVersion(\"{0}\")]", summary1 );
                outString = outString + Environment.NewLine + String.Format ( "[assembly: AssemblyFileVersion(\"{0}\")]", summary );
                Console.WriteLine ( summary );

                // removing any previous file version info, then replacing the previous version info with the updated one
                _fileContents = System.Text.RegularExpressions.Regex.Replace ( _fileContents,
                @"\[\s*assembly\s*:\s*AssemblyFileVersion\s*\([^)]*\)\s*\]", "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase );
                _fileContents = _fileContents.Replace ( match.Groups[ 0 ].Value, outString );

                // break after the first match because there should only be one match
                // anyway 
                break;
            }

            //finally writing all the new contents back to the file
            File.WriteAllText ( _assemblyInfoPath, _fileContents );
        }
        catch ( Exception ex )
        {
            // Usually something went wrong with files being in different place.
            Console.WriteLine (
            @"Could not update version information. No assemblyinfo.cs file could be found" );
            Console.WriteLine ( ex.ToString () );
        }
    }
}
