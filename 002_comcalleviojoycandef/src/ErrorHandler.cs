/*
 * Declares a public delegate that receives an ErrorMessage, and an internal delegate that takes no
 * arguments and returns a DockContent.
 */
namespace com.callevio.joy.candef
{
    using com.callevio.joy.can;
    using com.callevio.joy.gui;
    using DorbeDex.gui;
    using System.IO;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using WeifenLuo.WinFormsUI.Docking;

    public delegate void ErrorEventHandler(ErrorMessage err);
    internal delegate DockContent GetDockForm();
}
