/*
 * Holds a project's file path and name and derives an MD5 fingerprint from the two.
 */
using System.Text;
using System.Security.Cryptography;

namespace com.callevio.joy.candef {
  public class ProjectDetails {
    private string projFile;
    public string ProjectFile {
      get {
        return projFile;
      }
      set {
        projFile = value;
      }
    }
    private string projName;
    public string ProjectName {
      get {
        return projName;
      }
      set {
        projName = value;
      }
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of the path followed directly by the name, then returns
    /// hyphen-separated hex pairs such as 0A-1B.
    /// </summary>
    public string ToMD5() {
      MD5 md5 = MD5.Create("MD5");
      UTF8Encoding enc = new UTF8Encoding();
      md5.ComputeHash(enc.GetBytes(ProjectFile + ProjectName));
      return System.BitConverter.ToString(md5.Hash);
    }
  }

  
}
