/*
 * Imports a tag definition file into the database through dialogs, and filters keystrokes in hex
 * and decimal input fields. The file menu handler stores the chosen path in filePaths, then opens
 * a MachineConfigs dialog whose Get button calls tagfromUSBToDatabase. That handler reads the
 * stored file and uploads its bytes along with the first three values of sync.m. The USB menu
 * handler opens a USB dialog whose first button runs usbtagexport.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTuner;
using WCF;
using System.Management; 
using LangLib;
using Joy.TagDefinition.Client;

namespace DataLogConf
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Resolves to JOY\Datalogger\ConfigTool.config under the user's application data folder.
        /// </summary>
        private static string confpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "JOY", "Datalogger", "ConfigTool.config");

        //only export tagsets to USB
        private void fromUSBToDatabaseToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            USBForm = new USB(LangImp.Labels["SELECT"]); //feature 13
            // The handler is attached to a newly created USB form, so it is subscribed once per
            // dialog.
            USBForm.button1.Click += new System.EventHandler(usbtagexport);
            USBForm.ShowDialog();
        }
        private void tagfromUSBToDatabase(object sender, EventArgs e)
        {
            // A machine row must be selected first; otherwise the method returns and the dialog
            // stays open so the user can choose one.
            if (this.sync.lvwConfig.SelectedItems.Count == 0)
            {
                MessageBox.Show(LangImp.Labels["SELECT_A_MACHINE"]); //feature 6, 8
                return;
            }
            try
            {
                wcfclient = DataloggerClient.Instance;
                FileInfo file = new FileInfo(filePaths[0]);
                byte[] File = System.IO.File.ReadAllBytes(filePaths[0]);  //feature4 : consoles
                // Sends the whole file content with sync.m[0] to sync.m[1], so sync.m must hold at
                // least three entries.
                wcfclient.UploadTag_M(File, this.sync.m[0], this.sync.m[1], this.sync.m[2], "");  //feature4 : consoles 

                // The machine dialog closes only after a successful upload.
                this.sync.Close();
                MessageBox.Show(LangImp.Labels["EXPORTED_TO_DATABASE"] + ":" + file.FullName);       //feature 8
            }
            catch
            {
                // Any exception, whether from reading the file or from the upload, ends here with
                // one generic message.
                MessageBox.Show(LangImp.Labels["EXPORT_FAILED"]);  //feature 8
            }
        }
        private void fromFileToDatabaseToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            FileDialog fd = new OpenFileDialog();
            fd.Filter = "JoyTagDef files (*.tdf)|*.tdf|All files (*.*)|*.*"; // for backward compatibility.
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ImportPath = fd.FileName;
                // A one-element array, so tagfromUSBToDatabase can read filePaths[0].
                filePaths = new string[1];
                filePaths[0] = ImportPath;

                sync = new MachineConfigs(false); 
                sync.btnGet.Click += new EventHandler(tagfromUSBToDatabase);
                sync.ShowDialog();
                
                
            }
            else
            {
                MessageBox.Show(LangImp.Labels["DID_NOT_EXPORT_TO_DATABASE"]);  //feature 8
            }
        }
        //This event is executed only once during the start of the appication
        private void Form1_Load(object sender, EventArgs e)
        {
           
        }

        //Validates if Hexadecimal characters are entered
        private void HEX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar)
                && !"ABCDEFabcdef0123456789".Contains(e.KeyChar)
                && e.KeyChar != '.')
            {
                // Marking the key as handled drops it. Control keys, hex digits and '.' get
                // through, so "1A.F" can be typed.
                e.Handled = true;
            }
        }

        //Validates if Decimal characters are entered
        private void Dec_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar)
                && !"0123456789".Contains(e.KeyChar)
                && e.KeyChar != '.')
            {
                // Same rule as the hex filter, but only the digits 0 to 9 and '.' are accepted.
                e.Handled = true;
            }
        }

        private void cbxWTransEn_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void cmbWifiScanningEnabled_SelectedIndexChanged(object sender, EventArgs e)
        {            
        }

    }
}
