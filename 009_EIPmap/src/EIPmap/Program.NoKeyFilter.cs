using System;
using System.Windows.Forms;

namespace EIPmap
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
			
			
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm mf = new MainForm();

            // Differences in running mono to windows.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // On Unix the form runs directly, without a splash thread.
                Application.Run(mf);
            }
            else
            {
            // RunSplash runs its own message loop on this thread; it is not started while a
            // debugger is attached.
            System.Threading.Thread tLoadSplash= new System.Threading.Thread(mf.RunSplash);
			// Janky, not proper, but so long as the spash finishes quickly it is ok
			if (System.Diagnostics.Debugger.IsAttached == false) {
				tLoadSplash.Start();
			}
            while (!(mf.IsHandleCreated || !(Application.MessageLoop == false))) {
            }
            System.Threading.Thread tsetfocus = new System.Threading.Thread(mf.FocusWindow);
            // A background thread does not keep the process alive after the main form closes.
            tsetfocus.IsBackground = true;
            tsetfocus.Start();
            Application.Run(mf);
			}
        }
    }
}
