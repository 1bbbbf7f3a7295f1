/*
 * Edits a streamer's CAN filter setup and moves it between files, USB drives and a database. The
 * tree has two fixed roots: "Allowed Messages" at index 0 and "Peers" at index 1. Each peer node
 * holds its own list of messages. CAN messages are first loaded into the shared ProjectController,
 * from a .jcm file or through MachinesForm, and listed in lvwAll. Selecting a tree node loads that
 * node's message list into lvwAdd, and the add and remove buttons keep the tree and lvwAdd in
 * step. The three exporters write the tree as STREAMER/peers/Allow XML, and importPeersFile
 * rebuilds the tree from that XML. Each message is identified everywhere by the text "HEXID -
 * name".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using com.callevio.joy.can;
using System.Xml;
using com.callevio.joy.project;
using com.callevio.joy.LibJoyEIP.can;
using System.Security.Cryptography;
using WCF;
using System.Net.NetworkInformation;

namespace StreamerConfigTool
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the USB dialog opened by the export menu item, so that USBExport can read the
        /// drive picked in its list after the dialog's button is clicked.
        /// </summary>
        private DataLogConf.USB usb;
        /// <summary>
        /// Keeps the instance returned by DataloggerClient.Instance, read once when the form is
        /// constructed.
        /// </summary>
        DataloggerClient client = DataloggerClient.Instance;

        /// <summary>
        /// The flag only controls whether the three database menu items are shown. The two roots
        /// are added in a fixed order because the rest of the form reaches them as Nodes[0] and
        /// Nodes[1].
        /// </summary>
        public Form1(bool loggedin)
        {
            InitializeComponent();
            // When not logged in, the database import and export items are hidden, leaving only
            // the file and USB paths.
            if (!loggedin) { importCANFromDatabaseToolStripMenuItem.Visible = false; exportToDatabaseToolStripMenuItem.Visible = false; importPeerFromDatabaseToolStripMenuItem.Visible = false; }
            // Index 0 is the global allowed list and index 1 is the parent of every peer. Both are
            // also matched by their text, so neither the order nor the spelling can change.
            this.tvwPeers.Nodes.Add("Allowed Messages");
            this.tvwPeers.Nodes.Add("Peers");
        }

        /// <summary>
        /// Adds a blank peer under the "Peers" root; the user fills in the IP and port later
        /// through the text boxes.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The placeholder keeps the "ip:port" shape with a colon, so selecting the node later
            // splits it into IP "No IP" and port "No Port".
            TreeNode node = new TreeNode("No IP:No Port");
            this.tvwPeers.Nodes[1].Nodes.Add(node);
        }

        /// <summary>
        /// Sets up the editing controls for the selected node's level: root, peer or
        /// allowed-message entry, or message under a peer. It also fills lvwAdd with the message
        /// list that the add and remove buttons will edit. Works out which list is being edited, so
        /// the other handlers can assume lvwAdd matches that node's children.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Detaches the text handlers while the boxes are filled from code. Otherwise each
            // assignment would fire tbxIP_TextChanged and rewrite the selected node's text halfway
            // through, when only one box has its new value.
            this.tbxIP.TextChanged -= new System.EventHandler(this.tbxIP_TextChanged);
            this.tbxPort.TextChanged -= new System.EventHandler(this.tbxPort_TextChanged);

            // Depth decides the case. A root has no parent, a peer or allowed entry has a root as
            // parent, and a message under a peer has a root as grandparent.
            TreeNode node=this.tvwPeers.SelectedNode;
            // A root is selected, so there is no peer to edit and the IP and port boxes are
            // cleared and disabled.
            if (node.Parent == null)
            {
                if (node.Text == "Allowed Messages")
                {
                    tbxIP.Enabled = false; tbxIP.Text = "";
                    tbxPort.Enabled = false; tbxPort.Text = "";
                    this.btnRemovePeer.Enabled = false;
                    this.btnAddMsg.Enabled = true;
                    this.btnRemoveMsg.Enabled = true;
                    this.lvwAdd.Enabled = true;
                    this.lvwAll.Enabled = true;
                    this.lvwAdd.Items.Clear();
                    foreach (TreeNode item in node.Nodes)
                    {
                        this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                    }
                }
                else if (node.Text == "Peers")
                {
                    // With the "Peers" root itself selected, lvwAdd is emptied and nothing is
                    // listed. btnAddMsg_Click has no branch for this root, so adding does nothing
                    // here.
                    tbxIP.Enabled = false; tbxIP.Text = "";
                    tbxPort.Enabled = false; tbxPort.Text = "";
                    this.btnRemovePeer.Enabled = false;
                    this.btnAddMsg.Enabled = true;
                    this.btnRemoveMsg.Enabled = true;
                    this.lvwAdd.Enabled = true;
                    this.lvwAll.Enabled = true;
                    this.tbxPort.Text = "";
                    this.tbxIP.Text = "";
                    this.lvwAdd.Items.Clear();
                    
                }

            }
            else
            {
                // A peer node is selected, so its text is split back into the IP and port boxes
                // and its children become the editable list.
                if (node.Parent.Text == "Peers")
                {
                    string[] split = node.Text.Split(':');
                    if (split.Count() > 1)
                    {
                        this.tbxIP.Text = split[0];
                        this.tbxPort.Text = split[1];
                    }
                    else
                    {
                        this.tbxIP.Text = split[0];
                        this.tbxPort.Text = "No Port";
                    }

                    // lvwAdd is rebuilt from the node's children so the duplicate check in
                    // btnAddMsg_Click compares against this peer's current messages.
                    this.lvwAdd.Items.Clear();
                    foreach (TreeNode item in node.Nodes)
                    {
                        this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                    }
                    // Enabled only on this branch and the grandchild branch, so the user can type
                    // an address only while a peer or one of its messages is selected.
                    tbxIP.Enabled = true;
                    tbxPort.Enabled = true;
                    this.btnRemovePeer.Enabled = true;
                    this.btnAddMsg.Enabled = true;
                    this.btnRemoveMsg.Enabled = true;
                    this.lvwAdd.Enabled = true;
                    this.lvwAll.Enabled = true;
                }
                else if (node.Parent.Text == "Allowed Messages")
                {
                    // An entry under "Allowed Messages" is selected, so the list shown is the
                    // whole allowed list (its siblings), not the entry's own children.
                    tbxIP.Enabled = false; tbxIP.Text = "";
                    this.tbxPort.Enabled = false; tbxPort.Text = "";
                    this.btnRemovePeer.Enabled = false;
                    this.btnAddMsg.Enabled = true;
                    this.btnRemoveMsg.Enabled = true;
                    this.lvwAdd.Enabled = true;
                    this.lvwAll.Enabled = true;
                    this.lvwAdd.Items.Clear();
                    
                    foreach (TreeNode item in node.Parent.Nodes)
                    {
                        this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                    }
                }
                else if (node.Parent.Parent.Text == "Peers")
                {
                    // A message under a peer is selected, so the parent peer's address and message
                    // list are shown, the same as if the peer itself were selected.
                    string[] split = node.Parent.Text.Split(':');
                    if (split.Count() > 1)
                    {
                        this.tbxIP.Text = split[0];
                        this.tbxPort.Text = split[1];
                    }
                    else
                    {
                        this.tbxIP.Text = split[0];
                        this.tbxPort.Text = "No Port";
                    }

                    this.lvwAdd.Items.Clear();
                    foreach (TreeNode item in node.Parent.Nodes)
                    {
                        this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                    }
                    this.tbxIP.Enabled = true;
                    this.tbxPort.Enabled = true;
                    this.btnRemovePeer.Enabled = true;
                    this.btnAddMsg.Enabled = true;
                    this.btnRemoveMsg.Enabled = true;
                    this.lvwAdd.Enabled = true;
                    this.lvwAll.Enabled = true;
                }
            }

            // Reattached on every exit path of the normal flow, so user edits in the enabled boxes
            // update the tree again.
            this.tbxIP.TextChanged += new System.EventHandler(this.tbxIP_TextChanged);
            this.tbxPort.TextChanged += new System.EventHandler(this.tbxPort_TextChanged);

        }

        /// <summary>
        /// Rebuilds the selected node's text as "IP:port" from both boxes on each keystroke. The
        /// tree therefore always holds the value that the exporters later split on ':'.
        /// </summary>
        private void tbxIP_TextChanged(object sender, EventArgs e)
        {
            TreeNode n = this.tvwPeers.SelectedNode;
            n.Text = this.tbxIP.Text + ":" + this.tbxPort.Text;
        }

        /// <summary>
        /// Does the same rebuild as tbxIP_TextChanged, so editing either box keeps the node text in
        /// "IP:port" form.
        /// </summary>
        private void tbxPort_TextChanged(object sender, EventArgs e)
        {
            TreeNode n = this.tvwPeers.SelectedNode;
            n.Text = this.tbxIP.Text + ":" + this.tbxPort.Text;
        }

        /// <summary>
        /// Removes the peer that owns the current selection, whether the peer itself or one of its
        /// messages is selected.
        /// </summary>
        private void btnRemovePeer_Click(object sender, EventArgs e)
        {
            TreeNode n = this.tvwPeers.SelectedNode;
            // Climbs until n is a direct child of a root. A selected message under a peer resolves
            // to its peer, and a peer stays itself.
            while (n.Parent.Parent != null)
            {
                n = n.Parent;
            }
            // Only peers are removed; if the climb ends under "Allowed Messages", nothing changes.
            if (n.Parent.Text == "Peers")
            {
                n.Remove();
                tbxIP.Enabled = false;
                tbxPort.Enabled = false;
                this.btnAddMsg.Enabled = false;
                this.btnRemoveMsg.Enabled = false;
                this.lvwAdd.Enabled = false;
                this.lvwAll.Enabled = false;
            }
        }

        /// <summary>
        /// Copies the messages selected in lvwAll into the list picked by the tree selection. For
        /// the allowed root or an allowed entry this is the allowed list; for a peer, or a message
        /// under it, it is that peer's list. Each new message is added both as a tree child and as
        /// an lvwAdd item, so the two stay equal.
        /// </summary>
        private void btnAddMsg_Click(object sender, EventArgs e)
        {
            TreeNode n = this.tvwPeers.SelectedNode;
            // Same depth test as treeView1_AfterSelect, so the tree node written to is the one
            // whose children lvwAdd is currently showing.
            if (n.Parent == null)
            {
                if (n.Text == "Allowed Messages")
                {
                    foreach (ListViewItem item in this.lvwAll.SelectedItems)
                    {
                        bool exist = false;
                        // The duplicate check scans lvwAdd rather than the tree. This is only
                        // correct because AfterSelect filled lvwAdd from the same node's children.
                        // Selecting one message twice adds it once.
                        foreach (ListViewItem innerItem in this.lvwAdd.Items)
                        {
                            if (innerItem.Text == item.Text)
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            n.Nodes.Add(item.Text);
                            this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                        }
                    }
                }
            }
            else if (n.Parent.Parent == null)
            {
                // A peer is selected, so new messages become its own children.
                if (n.Parent.Text == "Peers")
                {
                    foreach (ListViewItem item in this.lvwAll.SelectedItems)
                    {
                        bool exist = false;
                        foreach (ListViewItem innerItem in this.lvwAdd.Items)
                        {
                            if (innerItem.Text == item.Text)
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            n.Nodes.Add(item.Text);
                            this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                        }
                    }
                }
                else if (n.Parent.Text == "Allowed Messages")
                {
                    // An entry inside the allowed list is selected, so new messages go to its
                    // parent, the allowed root, not under the entry.
                    foreach (ListViewItem item in this.lvwAll.SelectedItems)
                    {
                        bool exist = false;
                        foreach (ListViewItem innerItem in this.lvwAdd.Items)
                        {
                            if (innerItem.Text == item.Text)
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            n.Parent.Nodes.Add(item.Text);
                            this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                        }
                    }
                }
            }
            else
            {
                // A message under a peer is selected, so new messages go to that peer (its
                // parent).
                if (n.Parent.Parent.Text == "Peers")
                {
                    foreach (ListViewItem item in this.lvwAll.SelectedItems)
                    {
                        bool exist = false;
                        foreach (ListViewItem innerItem in this.lvwAdd.Items)
                        {
                            if (innerItem.Text == item.Text)
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            n.Parent.Nodes.Add(item.Text);
                            this.lvwAdd.Items.Add(new ListViewItem(item.Text));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the messages selected in lvwAdd from the list picked by the tree selection,
        /// using the same depth cases as btnAddMsg_Click. For each item, the first tree child with
        /// the same text is removed and then the list item itself. Any exception is swallowed,
        /// leaving whatever was already removed.
        /// </summary>
        private void btnRemoveMsg_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode n = this.tvwPeers.SelectedNode;
                if (n.Parent == null)
                {
                    if (n.Text == "Allowed Messages")
                    {
                        foreach (ListViewItem item in this.lvwAdd.SelectedItems)
                        {
                            foreach (TreeNode innerItem in n.Nodes)
                            {

                                // Matching is by the full "HEXID - name" text. Only the first
                                // match is removed, since adding never stores the same text twice
                                // in one list.
                                if (innerItem.Text == item.Text)
                                {
                                    n.Nodes.Remove(innerItem);
                                    break;
                                }
                            }
                            // Removes the item from lvwAdd even if no tree child matched, so the
                            // view can drop an entry that the tree no longer has.
                            this.lvwAdd.Items.Remove(item);

                        }
                    }
                }
                else if (n.Parent.Parent == null)
                {
                    if (n.Parent.Text == "Peers")
                    {
                        foreach (ListViewItem item in this.lvwAdd.SelectedItems)
                        {
                            foreach (TreeNode innerItem in n.Nodes)
                            {
                                if (innerItem.Text == item.Text)
                                {
                                    n.Nodes.Remove(innerItem);
                                    break;
                                }
                            }
                            this.lvwAdd.Items.Remove(item);

                        }
                    }
                    else if (n.Parent.Text == "Allowed Messages")
                    {
                        foreach (ListViewItem item in this.lvwAdd.SelectedItems)
                        {
                            foreach (TreeNode innerItem in n.Parent.Nodes)
                            {
                                if (innerItem.Text == item.Text)
                                {
                                    n.Parent.Nodes.Remove(innerItem);
                                    break;
                                }
                            }
                            this.lvwAdd.Items.Remove(item);

                        }
                    }
                }
                else
                {
                    if (n.Parent.Parent.Text == "Peers")
                    {
                        foreach (ListViewItem item in this.lvwAdd.SelectedItems)
                        {
                            foreach (TreeNode innerItem in n.Parent.Nodes)
                            {
                                if (innerItem.Text == item.Text)
                                {
                                    n.Parent.Nodes.Remove(innerItem);
                                    break;
                                }
                            }
                            this.lvwAdd.Items.Remove(item);

                        }
                    }
                }
            }
            catch { };
        }

    /// <summary>
    /// Loads a CAN definition file into a new empty project and lists its messages in lvwAll. It
    /// does the same steps as importCANFromFileToolStripMenuItem_Click.
    /// </summary>
    private void ImportFile_Click(object sender, EventArgs e)
    {
        try
        {
            string inputFileName = "";
            FileDialog fd = new OpenFileDialog();
            fd.Filter = "JoyCanMap files (*.jcm)|*.jcm|All files (*.*)|*.*";

            // Cancelling the dialog returns before anything is changed, so the loaded project
            // stays as it was.
            if (fd.ShowDialog() == DialogResult.OK)
            {
                inputFileName = fd.FileName;
            }
            else
                return;

            CANDefinition c = new CANDefinitionImporter().FromCANDefinitionFile(inputFileName);
            // Replaces the active project before setting its messages and lookups. The order
            // matters, because Lookups is set on the new project, not the old one.
            ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            ProjectController.Get().Messages = c.ProjectCANMessages;
            ProjectController.Get().ActiveProject.Lookups = c.Lookups;
            this.lvwAll.Items.Clear();
            CANMessage message;
            foreach (CANMessage m in ProjectController.Get().Messages)
            {
                message = (CANMessage)m;
                // "{0:X}" writes the ID in uppercase hex without a prefix. ID 419 becomes "1A3 -
                // name", the label format that export and import compare against.
                this.lvwAll.Items.Add(new ListViewItem(string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName));
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Writes the peers and the allowed list to peers.xml in the process's current directory. A
    /// peer's text must contain ':', or ipport[1] throws and "Export Failed" is shown. Each
    /// filter's allow attribute is "0x" plus the uppercase hex ID, and bus is the message's
    /// PortNumber. Tree entries that match no loaded message are skipped.
    /// </summary>
    private void btnExport_Click(object sender, EventArgs e)
    {
        try
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = ("  ");
            settings.NewLineChars = ("\r\n");
            settings.NewLineHandling = NewLineHandling.Replace;
            // The relative path resolves against the current working directory, and
            // XmlWriter.Create overwrites an existing file there.
            using (XmlWriter writer = XmlWriter.Create("peers.xml", settings))
            {

                writer.WriteStartDocument();
                writer.WriteStartElement("STREAMER");
                writer.WriteStartElement("peers");
                // The count is every peer node. peerNum gives each peer its position as id,
                // counting from 0.
                writer.WriteAttributeString("count", this.tvwPeers.Nodes[1].Nodes.Count.ToString());
                int peerNum = 0;
                foreach (TreeNode node in this.tvwPeers.Nodes[1].Nodes)
                {
                    writer.WriteStartElement("peer");
                    // Splits "IP:port". Only parts 0 and 1 are written, so "a:b:c" exports IP "a"
                    // and port "b".
                    string[] ipport = node.Text.Split(':');
                    writer.WriteAttributeString("id", peerNum.ToString());
                    writer.WriteAttributeString("ipaddress", ipport[0]);
                    writer.WriteAttributeString("port", ipport[1]);
                    // Fcount counts the entries that are written as filters (those matching a loaded
                    // message); the importer takes it as the number of filter elements to read.
                    // number counts every child entry.
                    writer.WriteAttributeString("Fcount", node.Nodes.Cast<TreeNode>().Count(n => ProjectController.Get().Messages.Any(message => n.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))).ToString());
                    // count is the child's position in the peer's list and goes into each filter's
                    // number. Because it grows for unmatched entries too, numbers can skip, for
                    // example 0 and 2 when the middle entry matches no message.
                    int count = 0;
                    foreach (TreeNode innerNode in node.Nodes)
                    {
                        foreach (CANMessage message in ProjectController.Get().Messages)
                        {
                            if (innerNode.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                            {
                                writer.WriteStartElement("filter");
                                // The message is found by rebuilding its label and comparing it to
                                // the node text. The break stops at the first message with that
                                // label.
                                writer.WriteAttributeString("number", count.ToString());
                                writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                                writer.WriteAttributeString("bus", message.PortNumber);
                                writer.WriteEndElement();
                                break;
                            }
                        }
                        count++;
                    }
                    writer.WriteEndElement();
                    peerNum++;
                }
                writer.WriteEndElement();

                // The Allow section uses the same filter layout as the peer filters, but its count
                // is the number of tree entries, including any that match no message.
                int cancount = 0;
                writer.WriteStartElement("Allow");
                writer.WriteAttributeString("count", this.tvwPeers.Nodes[0].Nodes.Count.ToString());
                foreach (TreeNode node in this.tvwPeers.Nodes[0].Nodes)
                {
                    foreach (CANMessage message in ProjectController.Get().Messages)
                    {
                        if (node.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                        {
                            writer.WriteStartElement("filter");
                            writer.WriteAttributeString("number", cancount.ToString());
                            writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                            writer.WriteAttributeString("bus", message.PortNumber);
                            writer.WriteEndElement();
                            break;
                        }
                    }
                    cancount++;
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            MessageBox.Show("Export Successful");
        }
        catch { MessageBox.Show("Export Failed"); }
    }

    /// <summary>
    /// Returns the file's MD5 as 32 lowercase hex digits. BitConverter gives "AB-CD-..." and the
    /// dashes are removed before lowercasing.
    /// </summary>
    private string GenetareMD5(string filename)
    {
        using (var md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                // The stream is read in full by ComputeHash and closed by the using block before
                // the hash string is returned.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
            }
        }
    }

    /// <summary>
    /// Writes a "checksum" file into the folder. The first line is a timestamp, followed by one
    /// line per known config file type found there. Path must end with a separator, since the file
    /// name is added to it with no separator between.
    /// </summary>
    private void GenerateCheckSumFile(string Path)
    {
        string filename = Path + "checksum";
        // Seconds between 1970-01-01 and the local clock's DateTime.Now, cast to int. The first
        // line is that number alone.
        string content = (((int) DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds).ToString()) + "\n";

        // Each flag is true when no file with that extension exists, so the matching line is left
        // out of the checksum file.
        Boolean qualCFG = Directory.GetFiles(Path, "*.cfg").Count() == 0;
        Boolean modelTDF = Directory.GetFiles(Path, "*.tdf").Count() == 0;
        Boolean modelDLM = Directory.GetFiles(Path, "*.dlm").Count() == 0;
        Boolean defJCM = Directory.GetFiles(Path, "*.jcm").Count() == 0;
        Boolean execPEERS = Directory.GetFiles(Path, "*.xml").Count() == 0;

        // Only the first file found per extension is hashed. Its line always uses the fixed name
        // shown ("hash  joy.cfg"), whatever the real file is called.
        if (!qualCFG)
            content += GenetareMD5(Directory.GetFiles(Path, "*.cfg")[0]) + "  joy.cfg\n";
        if (!modelTDF)
            content += GenetareMD5(Directory.GetFiles(Path, "*.tdf")[0]) + "  joy.tdf\n";
        if (!modelDLM)
            content += GenetareMD5(Directory.GetFiles(Path, "*.dlm")[0]) + "  joy.dlm\n";
        if (!defJCM)
            content += GenetareMD5(Directory.GetFiles(Path, "*.jcm")[0]) + "  joy.jcm\n";
        // The checksum file has no extension, so it never matches "*.xml". In USBExport the file
        // hashed here is the peers.xml just written to the same folder.
        if (!execPEERS)
            content += GenetareMD5(Directory.GetFiles(Path, "*.xml")[0]) + "  peers.xml\n";

        // The file is created empty if missing. The StreamWriter below then replaces its whole
        // content either way.
        FileStream fs = null;

        if (!File.Exists(filename))
        {
            using (fs = File.Create(filename))
            {
            }
        }

        // new StreamWriter(path) overwrites the existing file, so each call leaves only the
        // current timestamp and hashes.
        StreamWriter sw = new StreamWriter(filename);
        try
        {
            sw.Write(content);
        }
        finally
        {
            if (sw != null)
                sw.Dispose();
        }
    }

    /// <summary>
    /// Opens the USB chooser modally and wires its button to USBExport. The chosen drive is read
    /// from usb.lvwUSB while the dialog is still open.
    /// </summary>
    private void exportToUSBToolStripMenuItem_Click(object sender, EventArgs e)
    {
        usb = new DataLogConf.USB("Export");
        // Adds a fresh handler to a new dialog each time, so the export runs once per button click
        // on the current dialog.
        usb.button1.Click += new EventHandler(USBExport);
        usb.ShowDialog();
    }
    /// <summary>
    /// Exports to the drive chosen in the USB dialog: it prepares a config folder on it, writes
    /// peers.xml in the same layout as btnExport_Click, and then writes the checksum file for that
    /// folder. With no drive selected it does nothing and leaves the dialog open.
    /// </summary>
    private void USBExport(object sender, EventArgs e)
    {
        String path = "";
        if (usb.lvwUSB.SelectedItems.Count > 0)
        {
            // The selected item's text is used as the drive root, and "/config/peers.xml" is
            // appended to it.
            path = usb.lvwUSB.SelectedItems[0].Text + "/config/peers.xml";
            try
            {
                // Folder creation and removal of the old file sit in the outer try. A failure
                // there shows the exception's message, while a failure while writing shows "Export
                // Failed".
                if (!Directory.Exists(usb.lvwUSB.SelectedItems[0].Text + "/config"))
                    Directory.CreateDirectory(usb.lvwUSB.SelectedItems[0].Text + "/config");
                if (File.Exists(path))
                    File.Delete(path);
                // Same XML as btnExport_Click, with the same requirement that every peer text
                // contains ':'.
                try
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.IndentChars = ("  ");
                    settings.NewLineChars = ("\r\n");
                    settings.NewLineHandling = NewLineHandling.Replace;
                    using (XmlWriter writer = XmlWriter.Create(path, settings))
                    {

                        writer.WriteStartDocument();
                        writer.WriteStartElement("STREAMER");
                        writer.WriteStartElement("peers");
                        writer.WriteAttributeString("count", this.tvwPeers.Nodes[1].Nodes.Count.ToString());
                        int peerNum = 0;
                        foreach (TreeNode node in this.tvwPeers.Nodes[1].Nodes)
                        {
                            writer.WriteStartElement("peer");
                            string[] ipport = node.Text.Split(':');
                            writer.WriteAttributeString("id", peerNum.ToString());
                            writer.WriteAttributeString("ipaddress", ipport[0]);
                            writer.WriteAttributeString("port", ipport[1]);
                            writer.WriteAttributeString("Fcount", node.Nodes.Cast<TreeNode>().Count(n => ProjectController.Get().Messages.Any(message => n.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))).ToString());
                            int count = 0;
                            foreach (TreeNode innerNode in node.Nodes)
                            {
                                foreach (CANMessage message in ProjectController.Get().Messages)
                                {
                                    if (innerNode.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                                    {
                                        writer.WriteStartElement("filter");
                                        writer.WriteAttributeString("number", count.ToString());
                                        writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                                        writer.WriteAttributeString("bus", message.PortNumber);
                                        writer.WriteEndElement();
                                        break;
                                    }
                                }
                                count++;
                            }
                            writer.WriteEndElement();
                            peerNum++;
                        }
                        writer.WriteEndElement();

                        int cancount = 0;
                        writer.WriteStartElement("Allow");
                        writer.WriteAttributeString("count", this.tvwPeers.Nodes[0].Nodes.Count.ToString());
                        foreach (TreeNode node in this.tvwPeers.Nodes[0].Nodes)
                        {
                            foreach (CANMessage message in ProjectController.Get().Messages)
                            {
                                if (node.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                                {
                                    writer.WriteStartElement("filter");
                                    writer.WriteAttributeString("number", cancount.ToString());
                                    writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                                    writer.WriteAttributeString("bus", message.PortNumber);
                                    writer.WriteEndElement();
                                    break;
                                }
                            }
                            cancount++;
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                    MessageBox.Show("Export Successfull");
                    // Runs after the using block has closed the writer, so the hash covers the
                    // finished peers.xml.
                    GenerateCheckSumFile(usb.lvwUSB.SelectedItems[0].Text + "/config/");
                }
                catch { MessageBox.Show("Export Failed"); }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Runs after either catch too, so the dialog closes on failure as well as success.
            usb.Close();
        }
    }

    /// <summary>
    /// The menu version of loading a .jcm definition. It replaces the project's messages and
    /// lookups and relists lvwAll in the "HEXID - name" format. A failure is only written to the
    /// console and leaves the earlier state.
    /// </summary>
    private void importCANFromFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        try
        {
            string inputFileName = "";
            FileDialog fd = new OpenFileDialog();
            fd.Filter = "JoyCanMap files (*.jcm)|*.jcm|All files (*.*)|*.*";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                inputFileName = fd.FileName;
            }
            else
                return;

            CANDefinition c = new CANDefinitionImporter().FromCANDefinitionFile(inputFileName);
            ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            ProjectController.Get().Messages = c.ProjectCANMessages;
            ProjectController.Get().ActiveProject.Lookups = c.Lookups;
            this.lvwAll.Items.Clear();
            CANMessage message;
            foreach (CANMessage m in ProjectController.Get().Messages)
            {
                message = (CANMessage)m;
                this.lvwAll.Items.Add(new ListViewItem(string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName));
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Lets the database dialog load messages, then lists whatever ProjectController holds once the
    /// dialog closes. If the dialog did not change them, the previous messages are listed again.
    /// </summary>
    private void importCANFromDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        this.lvwAll.Items.Clear();
        // Shown modally, so the listing below runs only after the dialog has closed.
        MachinesForm frm = new MachinesForm(true);
        frm.ShowDialog();
        CANMessage message;
        foreach (CANMessage m in ProjectController.Get().Messages)
        {
            message = (CANMessage)m;
            this.lvwAll.Items.Add(new ListViewItem(string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName));
        }
    }
    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        DataLogConf.About about = new DataLogConf.About();
        about.ShowDialog();
    }
    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Writes the same XML as the other exports to a temporary file under the user's AppData. It
    /// passes the path to MachinesExpForm and deletes the file once that dialog closes. The same
    /// folder is used by importPeerFromDatabaseToolStripMenuItem_Click.
    /// </summary>
    private void exportToDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        string path = "";
        path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/Datalogger/Temp_data/tempfile.xml";

        // The folder is created outside the try, so a failure here is not caught by this method.
        if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/Datalogger/Temp_data/"))
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/Datalogger/Temp_data/");
        }
        
        try
        {
            // Any old temporary file is removed first, because the export form is handed this
            // fixed path.
            if (File.Exists(path))
                    File.Delete(path);

                try
                {                    
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Indent = true;
                    settings.IndentChars = ("  ");
                    settings.NewLineChars = ("\r\n");
                    settings.NewLineHandling = NewLineHandling.Replace;

                    using (XmlWriter writer = XmlWriter.Create(path, settings))
                    {

                        writer.WriteStartDocument();
                        writer.WriteStartElement("STREAMER");
                        writer.WriteStartElement("peers");
                        writer.WriteAttributeString("count", this.tvwPeers.Nodes[1].Nodes.Count.ToString());
                        int peerNum = 0;
                        foreach (TreeNode node in this.tvwPeers.Nodes[1].Nodes)
                        {
                            writer.WriteStartElement("peer");
                            string[] ipport = node.Text.Split(':');
                            writer.WriteAttributeString("id", peerNum.ToString());
                            writer.WriteAttributeString("ipaddress", ipport[0]);
                            writer.WriteAttributeString("port", ipport[1]);
                            writer.WriteAttributeString("Fcount", node.Nodes.Cast<TreeNode>().Count(n => ProjectController.Get().Messages.Any(message => n.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))).ToString());
                            int count = 0;
                            foreach (TreeNode innerNode in node.Nodes)
                            {
                                foreach (CANMessage message in ProjectController.Get().Messages)
                                {
                                    if (innerNode.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                                    {
                                        writer.WriteStartElement("filter");
                                        writer.WriteAttributeString("number", count.ToString());
                                        writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                                        writer.WriteAttributeString("bus", message.PortNumber);
                                        writer.WriteEndElement();
                                        break;
                                    }
                                }
                                count++;
                            }
                            writer.WriteEndElement();
                            peerNum++;
                        }
                        writer.WriteEndElement();

                        int cancount = 0;
                        writer.WriteStartElement("Allow");
                        writer.WriteAttributeString("count", this.tvwPeers.Nodes[0].Nodes.Count.ToString());
                        foreach (TreeNode node in this.tvwPeers.Nodes[0].Nodes)
                        {
                            foreach (CANMessage message in ProjectController.Get().Messages)
                            {
                                if (node.Text == (string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName))
                                {
                                    writer.WriteStartElement("filter");
                                    writer.WriteAttributeString("number", cancount.ToString());
                                    writer.WriteAttributeString("allow", ("0x" + string.Format("{0:X}", message.CANMessageId)));
                                    writer.WriteAttributeString("bus", message.PortNumber);
                                    writer.WriteEndElement();
                                    break;
                                }
                            }
                            cancount++;
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }

                    // The export dialog gets the path, not the content. The file has to stay on
                    // disk until ShowDialog returns, which is why the delete comes after it.
                    MachinesExpForm frm = new MachinesExpForm(path);
                    frm.ShowDialog();
                    File.Delete(path);
                    MessageBox.Show("Export Successful");
                }
                catch { MessageBox.Show("Export Failed"); }
                

            
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }

    }

    /// <summary>
    /// Rebuilds the whole tree from an XML file in the exporters' layout. Filters are matched
    /// against the loaded CAN messages, so a definition must already be listed in lvwAll. Filters
    /// with no matching message are dropped. A missing or non-numeric count throws out to the
    /// caller.
    /// </summary>
    private void importPeersFile(string XML)
    {


        // Without loaded messages no filter could be matched, so the tree is left untouched and
        // the user is asked to load definitions first.
        if (this.lvwAll.Items.Count == 0)
        {
            MessageBox.Show("Please import a CAN Definition file");
        }
        else
        {
            // Both roots are recreated in the same order as in the constructor, because everything
            // else refers to them by index and text.
            this.tvwPeers.Nodes.Clear();
            this.tvwPeers.Nodes.Add("Allowed Messages");
            this.tvwPeers.Nodes.Add("Peers");
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            using (XmlReader reader = XmlReader.Create(XML, settings))
            {
            int count = 0;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "peers")
                {

                    // Attributes are read by position, not by name. Index 0 of "peers" is count,
                    // as the exporters write it.
                    count = Int32.Parse(reader.GetAttribute(0));
                    int i = 0;
                    // i counts only "peer" elements. End tags and other nodes read in between are
                    // skipped without counting, and a peer with an empty filter list is a single
                    // self-closing element.
                    while (i < count)
                    {
                        // Stops early at the end of the file instead of looping when the document
                        // has fewer peers than count says.
                        if (!reader.Read()) break;
                        int filtercount = 0;
                        string ipaddress = "NO_IP";
                        string port = "NO_PORT";
                        if (reader.NodeType == XmlNodeType.Element && (reader.Name == "peer"))
                        {
                            // Positions follow the writer's order id, ipaddress, port, Fcount, so
                            // indexes 1, 2 and 3 skip the id.
                            ipaddress = reader.GetAttribute(1);
                            port = reader.GetAttribute(2);
                            // Fcount gives how many filter elements to read for this peer. The
                            // exporters set it to the number of entries actually written as
                            // filters.
                            filtercount = Int32.Parse(reader.GetAttribute(3));

                            TreeNode node = new TreeNode(ipaddress + ":" + port);
                            int j = 0;
                            // j grows only when a "filter" element is read, so other nodes between
                            // filters do not use up the count.
                            while (j < filtercount)
                            {
                                if (!reader.Read()) break;
                                string filter = "0x00";
                                string bus = "can0";
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "filter")
                                {
                                    // Filter attributes are number, allow and bus; index 0
                                    // (number) is ignored.
                                    filter = reader.GetAttribute(1);
                                    bus = reader.GetAttribute(2);
                                    foreach (CANMessage message in ProjectController.Get().Messages)
                                    {
                                        string msgid = ("0x" + string.Format("{0:X}", message.CANMessageId));
                                        // A filter matches when both the ID and the bus match. The
                                        // comparison is case sensitive, so "0x1A3" matches ID 419,
                                        // but "0x1a3" does not.
                                        if ((filter == msgid) && (bus == message.PortNumber))
                                        {
                                            node.Nodes.Add(string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName);
                                            break;
                                        }
                                    }
                                    j++;
                                }
                            }
                            // The peer is added even if none of its filters matched, keeping its
                            // "IP:port" text.
                            this.tvwPeers.Nodes[1].Nodes.Add(node);
                            i++;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.Element && (reader.Name == "Allow"))
                {
                    // For the allowed list, each of the count steps reads exactly one node.
                    // Entries are rebuilt only for filter elements that match both ID and bus.
                    count = Int32.Parse(reader.GetAttribute(0));
                    for (int i = 0; i < count; i++)
                    {
                        // This read does not check for the end of the file. The loop relies on the
                        // filters being self-closing elements that follow each other directly.
                        reader.Read();
                        string filter = "0x00";
                        string bus = "can0";
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "filter")
                        {
                            filter = reader.GetAttribute(1);
                            bus = reader.GetAttribute(2);
                            foreach (CANMessage message in ProjectController.Get().Messages)
                            {
                                string msgid = ("0x" + string.Format("{0:X}", message.CANMessageId));
                                if ((filter == msgid) && (bus == message.PortNumber))
                                {
                                    this.tvwPeers.Nodes[0].Nodes.Add(string.Format("{0:X}", message.CANMessageId) + " - " + message.MessageName);
                                    break;
                                }
                            }
                        }

                    }
                }
            }
            }
        }
    }


    /// <summary>
    /// Lets MachinesForm fetch a peer configuration, then imports the temporary file it is read
    /// from. The file is deleted afterwards. Any failure, including a missing file, is silently
    /// ignored.
    /// </summary>
    private void importPeerFromDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // false is passed here, while the CAN import passes true to the same form.
        MachinesForm frm = new MachinesForm(false);
        frm.ShowDialog();

        try
        { 
                // Same AppData path that exportToDatabaseToolStripMenuItem_Click writes to.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/Datalogger/Temp_data/tempfile.xml";
                importPeersFile(path);
                // Runs even when importPeersFile returned early because no CAN messages were
                // loaded, so the fetched file is lost in that case too.
                File.Delete(path);
        }
        catch { }
        
    }

    /// <summary>
    /// Imports peers from an XML file the user picks. Cancelling does nothing, and parse failures
    /// are only written to the console.
    /// </summary>
    private void importPeerFromFileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        try
        {
            string inputFileName = "";
            FileDialog fd = new OpenFileDialog();
            fd.Filter = "Peer files (*.xml)|*.xml|All files (*.*)|*.*";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                inputFileName = fd.FileName;
                // Import happens only after the dialog returns OK; importPeersFile itself still
                // requires loaded CAN messages.
                importPeersFile(inputFileName);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

}
}
