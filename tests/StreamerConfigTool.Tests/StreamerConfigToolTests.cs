/*
 * Drives the streamer config tool's main form end to end through private controls and handlers
 * reached by reflection. Folders points the per-user config folder at a scratch tree, whose
 * ConfigTool.config names a scratch stick folder as the USB target. The test writes a
 * three-message .jcm and loads it into ProjectController and the form's message list. It then
 * builds peers and an allow list in the tree, exports them to the stick through the USB dialog,
 * and imports the written peers.xml back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.project;
using NUnit.Framework;

namespace StreamerConfigTool.Tests
{
    /// <summary>
    /// Windows Forms controls and their modal dialogs need a single-threaded apartment.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class StreamerConfigToolTests
    {
        private string dir;

        [OneTimeSetUp]
        public void Folders()
        {
            dir = Path.Combine(Path.GetTempPath(), "sct-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "config", "JOY", "Datalogger"));
            Directory.CreateDirectory(Path.Combine(dir, "stick"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
            File.WriteAllText(Path.Combine(dir, "config", "JOY", "Datalogger", "ConfigTool.config"), "UsbFolder=" + Path.Combine(dir, "stick") + "\n");
        }

        private static CANMessage Message(int id, string name)
        {
            CANMessageSingle m = new CANMessageSingle();
            m.CANMessageId = id;
            m.MessageName = name;
            return m;
        }

        private static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static List<string> Tree(TreeView t)
        {
            return t.Nodes.Cast<TreeNode>().SelectMany(r => r.Nodes.Cast<TreeNode>().Select(n => r.Text + "/" + n.Text + "[" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(f => f.Text)) + "]")).ToList();
        }

        /// <summary>
        /// Two peers with filters and an allow list go to the stick as config/peers.xml (+ checksum)
        /// through the USB dialog, and importing that file gives the same tree back. The first peer
        /// also holds an entry of an older definition, which is not written as a filter.
        /// </summary>
        [Test]
        public void PeersExportedToTheStickAreImportedBackTheSame()
        {
            string jcm = Path.Combine(dir, "streamer.jcm");
            new MessageExporterXML().ExportMessages(new List<CANMessage> { Message(0x18F, "Engine"), Message(0x200, "Brakes"), Message(0x301, "Lights") },
                new LookupTables(), new CANConfig(), jcm, false);
            Form1 form = new Form1(false);
            form.Show();
            ListView all = Field<ListView>(form, "lvwAll");
            TreeView peers = Field<TreeView>(form, "tvwPeers");
            // The messages come from the written .jcm file. Each list item is built as the hex id
            // and the name, e.g. 0x18F gives "18F - Engine", the text the tree nodes then carry.
            ProjectController.Get().Messages = new com.callevio.joy.LibJoyEIP.can.CANDefinitionImporter().FromCANDefinitionFile(jcm).ProjectCANMessages;
            foreach (CANMessage m in ProjectController.Get().Messages)
                all.Items.Add(new ListViewItem(string.Format("{0:X}", m.CANMessageId) + " - " + m.MessageName));

            Action<string, string, int[]> addPeer = (ip, port, filters) =>
            {
                // Selects the Peers root (Nodes[1]) so Add Peer appends there, then selects the
                // new last child so the IP, port and filter clicks apply to it. Filters are given
                // as indexes into the message list.
                peers.SelectedNode = peers.Nodes[1];
                Field<Button>(form, "btnAddPeer").PerformClick();
                peers.SelectedNode = peers.Nodes[1].Nodes[peers.Nodes[1].Nodes.Count - 1];
                Field<TextBox>(form, "tbxIP").Text = ip;
                Field<TextBox>(form, "tbxPort").Text = port;
                all.SelectedItems.Clear();
                foreach (int i in filters)
                    all.Items[i].Selected = true;
                Field<Button>(form, "btnAddMsg").PerformClick();
            };
            addPeer("127.0.0.1", "5000", new[] { 0 });
            // 7FF is not in the message list, and the expected tree after import has no such node.
            peers.Nodes[1].Nodes[0].Nodes.Add("7FF - Old");
            addPeer("127.0.0.2", "5001", new[] { 1, 2 });
            // With root Nodes[0] selected, Add Msg puts item 2 (301 - Lights) into the allow list.
            peers.SelectedNode = peers.Nodes[0];
            all.SelectedItems.Clear();
            all.Items[2].Selected = true;
            Field<Button>(form, "btnAddMsg").PerformClick();

            // the USB dialog: pick the stick and export; close the message box that follows
            Timer t = new Timer { Interval = 200 };
            bool clicked = false;
            // The export blocks in modal dialogs, but this Windows Forms timer still ticks on the
            // UI thread during them. Once the USB dialog lists a drive, the handler selects the
            // first one and clicks its button through BeginInvoke, after the tick returns. clicked
            // limits that to once, and any message box is closed.
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    DataLogConf.USB usb = f as DataLogConf.USB;
                    if (usb != null && !clicked && usb.lvwUSB.Items.Count > 0)
                    {
                        clicked = true;
                        usb.lvwUSB.Items[0].Selected = true;
                        usb.BeginInvoke((MethodInvoker)(() => usb.button1.PerformClick()));
                    }
                    else if (f.GetType().Name.Contains("MessageBox"))
                        f.Close();
                }
            };
            t.Start();
            Call(form, "exportToUSBToolStripMenuItem_Click", null, EventArgs.Empty);
            t.Stop();

            string xml = Path.Combine(dir, "stick", "config", "peers.xml");
            Assert.IsTrue(File.Exists(xml));
            // The checksum file must hold a line ending in two spaces and the file name, the
            // layout md5sum-style tools use.
            StringAssert.Contains("  peers.xml", File.ReadAllText(Path.Combine(dir, "stick", "config", "checksum")));

            Call(form, "importPeersFile", xml);
            // The import rebuilds the tree from the file. Matching lines show that the peers,
            // their filters and the allow list were all written and read back.
            CollectionAssert.AreEqual(new[] {
                "Allowed Messages/301 - Lights[]",
                "Peers/127.0.0.1:5000[18F - Engine]",
                "Peers/127.0.0.2:5001[200 - Brakes,301 - Lights]" }, Tree(peers));
            form.Close();
        }
    }
}
