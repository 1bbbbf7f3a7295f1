/*
 * A FileNotFoundException subtype whose only constructor takes no message or path.
 */
using System.IO;

namespace com.callevio.joy.exception
{
    public class ProjectFileNotFoundException : FileNotFoundException
    {
        public ProjectFileNotFoundException()
            : base()
        {
        }
    }
}
