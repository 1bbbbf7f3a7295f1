using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Joy.TagDefinition.CAN.Net;
using com.callevio.joy.misc;

namespace com.callevio.joy.candef
{
    class CANdefAppContext : ApplicationContext
    {
        JoySplash splash;

        public CANdefAppContext()
        {
            splash = new JoySplash("0.0.1");
            splash.Show();
            MainForm = splash;

            BackgroundWorker loader = new BackgroundWorker();
            loader.DoWork += new DoWorkEventHandler(loader_DoWork);
            loader.RunWorkerAsync();
        }

        private void loader_DoWork(object sender, DoWorkEventArgs e)
        {
            Console.WriteLine("Start loading...");

            Thread.Sleep(2000);

            // actual loading
            if (MainForm.InvokeRequired)
            {
                MainForm.BeginInvoke((Action)(() =>
                {
                    CANEditorForm f = new CANEditorForm();
                    MainForm = f;
                    MainForm.Visible = true;
                    splash.Close();
                }));
            }

            Console.WriteLine("Done loading...");
        }
    }
}
