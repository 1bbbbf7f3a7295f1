/*
 * Shows the USB disks reported by iTuner.UsbManager in a list and lets the user pick one. The
 * constructor that takes a caption starts a worker thread, which builds the manager and reads its
 * disks. The worker then fills the list on the UI thread and subscribes to StateChanged. Each
 * change rebuilds the list and tries to reselect the drive the user last chose. button1 is enabled
 * only while exactly one row is selected, and closing the form aborts the worker thread.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using Microsoft.VisualBasic;
#endregion
namespace iTuner
{
    /// <summary>
    /// UsbState changed event arguments.
    /// </summary>
    public class UsbStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Bundles the kind of change with the disk it concerns, for UsbStateChangedEventHandler.
        /// </summary>
        public UsbStateChangedEventArgs(UsbStateChange state, UsbDisk disk)
        {
            this.State = state;
            this.Disk = disk;
        }

        public UsbDisk Disk { get; private set; }

        public UsbStateChange State { get; private set; }
    }
}
namespace DataLogConf
{
    public class USB : Form
    {
        public System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ColumnHeader Drive;
        private System.Windows.Forms.GroupBox gbxUSB;
        private System.Windows.Forms.ColumnHeader ID;
        public System.Windows.Forms.ListView lvwUSB;
        private System.Windows.Forms.ColumnHeader Name_;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Drive name (the first column's text) of the row the user last selected, or "" when none
        /// is known, so a refresh can select that row again.
        /// </summary>
        private string SelectedUsb = "";
        iTuner.UsbManager manager;
        Thread oThread;

        public USB(string func)
        {
            InitializeComponent();
            // The caption "CanExport" is shown as "Export"; any other caption is used as given for
            // both the button and the group box.
            if (func == "CanExport")
            {
                button1.Text = "Export";
                gbxUSB.Text = "Export";
            }
            else
            {
                button1.Text = func;
                gbxUSB.Text = func;
            }
            
            oThread = new Thread(new ThreadStart(usbthread));
            // the list is filled through Invoke, which needs the window handle
            CreateHandle();
            oThread.Start();
        }

        /// <summary>
        /// Starts no worker thread, so the list stays empty.
        /// </summary>
        public USB()
        {
            InitializeComponent();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DoStateChanged(iTuner.UsbStateChangedEventArgs e)
        {
            // StateChanged may be raised off the UI thread; BeginInvoke moves the refresh to the
            // UI thread without blocking the thread that raised the event.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)delegate() { DoStateChanged(e); });
                return;
            }
            lvwUSB.Items.Clear();
            foreach (iTuner.UsbDisk drv in manager.disks)
            {
                // The first value fills the column headed "Drive", so a row's Text is the disk
                // name that SelectedUsb is compared against.
                string[] row = { drv.Name, drv.Serial, drv.Volume };
                lvwUSB.Items.Add(new System.Windows.Forms.ListViewItem(row));
                if (SelectedUsb == drv.Name)
                {
                    lvwUSB.Items[lvwUSB.Items.Count - 1].Selected = true;
                }
                else
                {
                    SelectedUsb = "";
                }
            }
            button1.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(USB));
            this.gbxUSB = new System.Windows.Forms.GroupBox();
            this.lvwUSB = new System.Windows.Forms.ListView();
            this.Drive = new System.Windows.Forms.ColumnHeader();
            this.ID = new System.Windows.Forms.ColumnHeader();
            this.Name_ = new System.Windows.Forms.ColumnHeader();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.gbxUSB.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxUSB
            // 
            this.gbxUSB.Controls.Add(this.lvwUSB);
            this.gbxUSB.Location = new System.Drawing.Point(12, 12);
            this.gbxUSB.Name = "gbxUSB";
            this.gbxUSB.Size = new System.Drawing.Size(503, 221);
            this.gbxUSB.TabIndex = 6;
            this.gbxUSB.TabStop = false;
            this.gbxUSB.Text = "Export";
            // 
            // lvwUSB
            // 
            this.lvwUSB.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Drive,
            this.ID,
            this.Name_});
            this.lvwUSB.FullRowSelect = true;
            this.lvwUSB.HideSelection = false;
            this.lvwUSB.Location = new System.Drawing.Point(18, 19);
            this.lvwUSB.Name = "lvwUSB";
            this.lvwUSB.Size = new System.Drawing.Size(461, 187);
            this.lvwUSB.TabIndex = 5;
            this.lvwUSB.UseCompatibleStateImageBehavior = false;
            this.lvwUSB.View = System.Windows.Forms.View.Details;
            this.lvwUSB.SelectedIndexChanged += new System.EventHandler(this.lvwUSB_SelectedIndexChanged);
            // 
            // Drive
            // 
            this.Drive.Text = "Drive";
            this.Drive.Width = 65;
            // 
            // ID
            // 
            this.ID.Text = "Serial";
            this.ID.Width = 212;
            // 
            // Name_
            // 
            this.Name_.Text = "Name";
            this.Name_.Width = 179;
            // 
            // button1
            // 
            this.button1.AutoEllipsis = true;
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(12, 239);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Export";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.AutoEllipsis = true;
            this.button2.Location = new System.Drawing.Point(93, 239);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 8;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // USB
            // 
            this.ClientSize = new System.Drawing.Size(531, 271);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.gbxUSB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "USB";
            this.Text = "USB";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.USB_FormClosing);
            this.gbxUSB.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        private void lvwUSB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Zero or several selected rows leave button1 disabled.
            if (lvwUSB.SelectedItems.Count == 1)
            {
                button1.Enabled = true;
                if (SelectedUsb != lvwUSB.SelectedItems[0].Text)
                {
                    SelectedUsb = lvwUSB.SelectedItems[0].Text;
                }
            }
            else
            {
                button1.Enabled = false;
                return;
            }
        }
        private void USB_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the worker if it is still listing disks when the form closes.
            if (oThread != null)
                oThread.Abort();
        }
        private void usbthread()
        {
            manager = new iTuner.UsbManager();
            manager.GetAvailableDisks();
            try
            {
                // Invoke blocks the worker until the initial fill is done. StateChanged is
                // subscribed inside the same delegate, so no refresh can run before the list is
                // first filled.
                this.Invoke((MethodInvoker)delegate()
                {
                    foreach (iTuner.UsbDisk drv in manager.disks)
                    {
                        string[] row = { drv.Name, drv.Serial, drv.Volume };
                        lvwUSB.Items.Add(new System.Windows.Forms.ListViewItem(row));
                    }
                    button1.Enabled = false;
                    manager.StateChanged += new iTuner.UsbStateChangedEventHandler(DoStateChanged);
                });
            }
            catch (Exception)
            { }
        }
    }
}
