/*
 * Runs MainForm as the main window on an STA thread with visual styles, and opens internals to the
 * tests assembly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("ServiceConfigTool.Tests")]

namespace ServiceConfigTool
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
