/*
 * Gives the main window position and size as plain integers, which ConfigData defaults to 10,10
 * and 1024 by 768.
 */
namespace com.callevio.joy.eipmap
{
    public class WindowSettings
    {
        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }
    }
}
