using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace iTuner
{
    /// <summary>
    /// One removable drive: Name is the root the tools append "\config\..." to ("E:" on Windows,
    /// or the stand-in folder's path), Serial and Volume fill the other two columns of the USB dialog.
    /// </summary>
    public class UsbDisk
    {
        public UsbDisk(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Serial { get; set; }
        public string Volume { get; set; }
    }

    /// <summary>
    /// Lists the removable drives that are ready, plus the folders named by "UsbFolder=" lines in
    /// %APPDATA%/JOY/Datalogger/ConfigTool.config (each stands in for a stick here). While a dialog
    /// listens to StateChanged, the list is checked every second and each drive that came or went
    /// is reported.
    /// </summary>
    public class UsbManager : IDisposable
    {
        public List<UsbDisk> disks = new List<UsbDisk>();
        private Timer poll;
        private UsbStateChangedEventHandler stateChanged;

        public event UsbStateChangedEventHandler StateChanged
        {
            add
            {
                stateChanged += value;
                if (poll == null)
                    poll = new Timer(Check, null, 1000, 1000);
            }
            remove { stateChanged -= value; }
        }

        public void GetAvailableDisks()
        {
            disks = Scan();
        }

        private static List<UsbDisk> Scan()
        {
            List<UsbDisk> found = new List<UsbDisk>();
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                if (d.DriveType == DriveType.Removable && d.IsReady)
                    found.Add(new UsbDisk(d.Name.TrimEnd('\\', '/')) { Serial = d.DriveFormat, Volume = d.VolumeLabel });
            }
            string conf = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JOY", "Datalogger", "ConfigTool.config");
            if (File.Exists(conf))
            {
                foreach (string line in File.ReadAllLines(conf))
                {
                    if (!line.StartsWith("UsbFolder="))
                        continue;
                    string folder = line.Substring("UsbFolder=".Length).Trim().TrimEnd('\\', '/');
                    if (folder.Length > 0 && Directory.Exists(folder))
                        found.Add(new UsbDisk(folder) { Serial = "", Volume = Path.GetFileName(folder) });
                }
            }
            return found;
        }

        private void Check(object state)
        {
            List<UsbDisk> now = Scan();
            List<UsbDisk> before = disks;
            disks = now;
            UsbStateChangedEventHandler h = stateChanged;
            if (h == null)
                return;
            try
            {
                foreach (UsbDisk d in before.Where(b => !now.Any(n => n.Name == b.Name)))
                    h(new UsbStateChangedEventArgs(UsbStateChange.Removed, d));
                foreach (UsbDisk d in now.Where(n => !before.Any(b => b.Name == n.Name)))
                    h(new UsbStateChangedEventArgs(UsbStateChange.Added, d));
            }
            catch (Exception)
            {
                // the listening dialog is gone: stop checking
                stateChanged = null;
                Dispose();
            }
        }

        public void Dispose()
        {
            if (poll != null)
                poll.Dispose();
        }
    }
}
