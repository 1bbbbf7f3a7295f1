using System.Drawing;

namespace com.callevio.joy.eipmap
{
    /// <summary>
    /// Off-screen buffer of the given size: the canvas draws into Graphics and copies the whole
    /// buffer to the screen in one step, so the grid does not flicker while it is redrawn.
    /// </summary>
    public class DoubleBufferDevice
    {
        private readonly Bitmap _Buffer;

        public DoubleBufferDevice(Graphics g, int width, int height)
        {
            _Buffer = new Bitmap(width, height, g);
            Graphics = Graphics.FromImage(_Buffer);
            Enabled = true;
        }

        public bool Enabled { get; set; }

        public Graphics Graphics { get; private set; }

        public void RenderToScreen(Graphics g)
        {
            g.DrawImageUnscaled(_Buffer, 0, 0);
        }
    }
}
