using System;
using System.Windows.Forms;

namespace com.callevio.joy.candef
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point: the splash, then the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CANdefAppContext());
        }
    }
}
