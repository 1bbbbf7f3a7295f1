using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using com.callevio.joy.misc;

namespace com.callevio.joy.candef
{
    class CANdefAppContext : ApplicationContext
    {
        JoySplash splash;

        public CANdefAppContext()
        {
            splash = new JoySplash(BuildInfo.Instance.Version);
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
                    MainForm f = new MainForm();
                    MainForm = f;
                    MainForm.Visible = true;
                    splash.Close();
                }));
            }

            Console.WriteLine("Done loading...");
        }
    }
}
