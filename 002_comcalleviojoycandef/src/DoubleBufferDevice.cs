using System;
using System.Drawing;

namespace com.callevio.joy.candef
{
    /// <summary>
    /// Off-screen bitmap the message canvas paints into; RenderToScreen copies it in one go.
    /// </summary>
    public class DoubleBufferDevice
    {
        private readonly Bitmap _Buffer;

        public DoubleBufferDevice(Graphics g, int width, int height)
        {
            _Buffer = new Bitmap(Math.Max(1, width), Math.Max(1, height), g);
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
