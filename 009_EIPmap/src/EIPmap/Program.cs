/*
 * Entry point: sets up log4net's basic configuration, visual styles and a MessageFilter, then runs
 * the main form on the calling thread until it closes.
 */
using System;
using System.Windows.Forms;
using log4net;
using log4net.Config;


namespace EIPmap
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.AddMessageFilter(new MessageFilter());
            Application.Run(new MainForm());
        }
    }
}
