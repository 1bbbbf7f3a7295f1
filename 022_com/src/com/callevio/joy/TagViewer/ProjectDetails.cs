/*
 * Hashes the project's file and name, joined with no separator, into a 32-character uppercase
 * hexadecimal MD5 string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.callevio.joy.TagViewer
{
    public class ProjectDetails
    {
        public string ProjectFile { get; set; }

        public string ProjectName { get; set; }

        public string ToMD5()
        {
            MD5 md5 = MD5.Create("MD5");

            UTF8Encoding encoder = new UTF8Encoding();
            md5.ComputeHash(encoder.GetBytes(ProjectFile + ProjectName));
            // BitConverter yields pairs such as "0A-1B"; removing the dashes leaves plain hex
            // digits.
            return BitConverter.ToString(md5.Hash).Replace("-", "");
        }
    }
}
