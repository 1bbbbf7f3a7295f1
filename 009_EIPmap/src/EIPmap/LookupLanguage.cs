using System.Drawing;
using System.Windows.Forms;

namespace EIPmap
{
    /// <summary>
    /// Asks which language of a lookup table goes to the device, which holds one text per value.
    /// LanguageId is the choice, null when the dialog is closed without one.
    /// </summary>
    public class LookupLanguage : Form
    {
        private readonly ComboBox cbxLanguage = new ComboBox();

        public LookupLanguage(string[] languageIds, string tableName)
        {
            Text = "Lookup language";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(280, 90);
            Label question = new Label { Text = "Language exported for lookup table " + tableName + ":", Dock = DockStyle.Top, Height = 30 };
            cbxLanguage.Name = "cbxLanguage";
            cbxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxLanguage.Items.AddRange(languageIds);
            cbxLanguage.Dock = DockStyle.Top;
            if (languageIds.Length > 0)
            {
                cbxLanguage.SelectedIndex = 0;
            }
            Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            Controls.Add(cbxLanguage);
            Controls.Add(question);
            Controls.Add(ok);
        }

        public string LanguageId
        {
            get { return DialogResult == DialogResult.OK ? cbxLanguage.SelectedItem as string : null; }
        }
    }
}
