/*
 * Identifies a recent project by path and name; ToMD5 hashes their UTF-8 concatenation into 32
 * uppercase hex digits, the key Configuration uses to find duplicates.
 */
using System.Text;
using System.Security.Cryptography;

namespace com.callevio.joy.eipmap
{
    public class ProjectDetails
    {
        public string ProjectFile
        {
            get;set;
        }

        public string ProjectName
        {
            get;set;
        }

        public string ToMD5()
        {
            MD5 md5Hash = MD5.Create("MD5");
            UTF8Encoding utf8 = new UTF8Encoding();
            md5Hash.ComputeHash(utf8.GetBytes(ProjectFile + ProjectName));
            return System.BitConverter.ToString(md5Hash.Hash).Replace("-", "");
        }
    }
}
