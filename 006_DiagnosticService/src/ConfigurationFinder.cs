/*
 * Searches a list of directories, in order, for a named file and returns the first full path where
 * it exists.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace DiagnosticService
{
	internal class ConfigurationFinder
	{
		public string filename { get; set; }
		public List<string> possibleDirectories{get;set;}

		public ConfigurationFinder(string filename, List<string> possibleDirectories)
		{
			this.filename = filename; 
			this.possibleDirectories = possibleDirectories;

			// A null or empty list falls back to the application directory alone.
			if (this.possibleDirectories == null || this.possibleDirectories.Count == 0)
			{
				this.possibleDirectories = new List<string>{AppDetails.app_directory   };
			}
		}

		public Tuple<bool,string> fileExists()
		{
			foreach (string possibleDir in possibleDirectories)
			{
				string filePath = Path.Combine (possibleDir, filename);
				if (File.Exists (filePath))
				{
					return new Tuple<bool,string> (true, filePath);
				}
			}
			// Item1 is false and the path null when no directory holds the file.
			return new Tuple<bool,string>(false, null);
		}
	}
}
