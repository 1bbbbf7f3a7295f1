using System.Drawing;

namespace com.callevio.joy.candef.Properties
{
    /// <summary>
    /// Images of the forms; the original bitmaps are not in the repository, so these are blank
    /// placeholders.
    /// </summary>
    internal class Resources
    {
        internal static Bitmap edit_clear
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
