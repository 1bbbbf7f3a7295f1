/*
 * Shows the layout of one assembly on a canvas and lets the user change how it is drawn. When a
 * node is selected in the project tree, HandleNodeSelected formats the assembly id as a "0x.." hex
 * string and passes it to draw. draw looks up the matching assembly in the active project, hands
 * its variables and size to the canvas, and sizes the scroll bar. The side controls pass font
 * size, color, direction, level, row count and byte offset to the canvas and then repaint.
 * numericUpDown1 also writes its value back as the assembly's size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using com.callevio.joy.eip;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.eip.project;
using com.callevio.joy.project;
using com.callevio.joy.eip.gui;
using com.callevio.joy.eipmap;
using com.callevio.joy.LibJoyEIP.eip;
using Assembly = com.callevio.joy.eip.Assembly;


namespace com.callevio.joy.EIPmap {
    public partial class MessageLayoutForm : DockContent, IMessageLayoutManager {
        /// <summary>
        /// Flipped between "LTR" and "RTL" by btnDD_Click and shown on lblDD, which also starts as
        /// "LTR".
        /// </summary>
        private string DD = "LTR";

        #region constructors & destructors

        public MessageLayoutForm() {
            InitializeComponent();

            // Dispose removes this handler from the same controller.
            EIPProjectController.Get().TreeNodeSelectedChange += new TreeNodeSelectedChangedHandler(HandleNodeSelected);

            // Fills cbxColor with the names of Color's public static properties, such as "Red";
            // the chosen name is later passed to the canvas as text.
            Type type = typeof(Color);
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Static | BindingFlags.DeclaredOnly | BindingFlags.Public);

            foreach (PropertyInfo info in properties) {
                cbxColor.Items.Add(info.Name);
            }
            // An empty id matches no "0x.." string, so with an active project the canvas starts
            // with an empty variable list.
            draw("");
        }

        public void draw(string Mid) {
            MessageId = Mid;
            this.draw();
        }
        public void draw() {
            // Stays empty when no assembly matches MessageId or the match is not an
            // ImplicitAssembly.
            List<EIPVariable> DTDs = new List<EIPVariable>();
            EIPProject Project = EIPProjectController.Get().ActiveProject;

            if (Project == null) {
                return;
            }

            List<Assembly> Messages = Project.ProjectEIPMessages;

            if (Messages != null) {
                foreach (Assembly messageDefinition in Messages) {
                    // Ids are compared as uppercase hex text, so AssemblyId 100 must match "0x64".
                    if (this.MessageId == string.Format("0x{0:X}", messageDefinition.AssemblyId)) {
                        if (messageDefinition is ImplicitAssembly) {
                            ImplicitAssembly EIPDefinition = messageDefinition as ImplicitAssembly;

                            DTDs = EIPDefinition;

                        }
                        if (messageDefinition.AssemblySize > 0) {

                            canMessageCanvas21.AssemblySize = messageDefinition.AssemblySize;


                        }
                        else {
                            // A size of zero or less becomes 8 on both the canvas and the
                            // assembly, so the project also keeps the default.
                            canMessageCanvas21.AssemblySize = 8;
                            messageDefinition.AssemblySize = 8;

                        }
                        break;

                    }
                }
                canMessageCanvas21.Vars = DTDs;

            }

            // Setting Value here raises numericUpDown1_ValueChanged if the value changes, which
            // again calls setRow and writes the size back to the assembly.
            numericUpDown1.Value = (decimal)canMessageCanvas21.setRow(-1);
            
            canMessageCanvas21.Update();

            int totalrows=(int)canMessageCanvas21.setRow(-1);

            // Rows count as 24 pixels against a 400-pixel view; for example, 20 rows gives a
            // Maximum of 20*24-400 = 80.
            if (totalrows < 16) {
                vScrollBar1.Visible = false;

            }
            else {
                vScrollBar1.Visible = true;
                vScrollBar1.Maximum = (totalrows * 24) - 400;

            }

            this.Refresh();
        }

        #endregion

        #region Drawing Event Handlers
        private void numFontSize_ValueChanged(object sender, EventArgs e) {
            this.canMessageCanvas21.setfontsize((int)numFontSize.Value);
            this.Refresh();

        }
        #endregion
        #region Form Event Handlers
     
        private void btnRefresh_Click(object sender, EventArgs e) {
            this.Refresh();
        }
        #endregion

        #region client-facing methods
        private string MessageId;
        private string SegmentId;

        public void refresh() {
            this.lblSelected.Text = this.canMessageCanvas21.sSelected;
            Refresh();
        }

        new public void Refresh() {
            base.Refresh();
        }

        #endregion


        private void cbxColor_SelectedIndexChanged_1(object sender, EventArgs e) {
            // The color goes only to an element the canvas reports as selected, but the form
            // repaints either way.
            if (!(this.canMessageCanvas21.sSelected=="")) {
                this.canMessageCanvas21.setcolor(this.cbxColor.SelectedItem.ToString());
            }
            this.Refresh();
        }

        private void btnDD_Click(object sender, EventArgs e) {
            if (this.DD == "LTR") {
                this.DD = "RTL";
                this.canMessageCanvas21.setDirection(this.DD);
            }
            else if (this.DD == "RTL") {
                this.DD = "LTR";
                this.canMessageCanvas21.setDirection(this.DD);
            }
            this.lblDD.Text = this.DD;
            this.Refresh();

        }

        private void cbxlevel_SelectedIndexChanged(object sender, EventArgs e) {
            this.canMessageCanvas21.setCheck(this.cbxlevel.SelectedIndex);
        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e) {
            // The canvas's returned row count replaces the requested one, so the control shows
            // whatever value the canvas accepted.
            this.numericUpDown1.Value=(decimal)this.canMessageCanvas21.setRow((int)this.numericUpDown1.Value);
            // Searches the controller's Assemblies list, not the active project's list that draw
            // reads.
            List<Assembly> aeipmessages = EIPProjectController.Get().Assemblies;
            foreach (Assembly messageDefinition in aeipmessages) {
                if (this.MessageId == string.Format("0x{0:X}", messageDefinition.AssemblyId)) {
                    // The control stops at 255 rows, so the whole count fits the byte size.
                    messageDefinition.AssemblySize = (byte)this.numericUpDown1.Value;
                    break;
                }
            }
            this.Refresh();
        }
        private void HandleNodeSelected(TreeNode node) {
            // A child of an implicit-assembly node redraws its parent's assembly; when both checks
            // hold, draw runs twice.
            if (node.Parent is TreeNodeImplicitAssembly) {
                TreeNodeImplicitAssembly tn = node.Parent as TreeNodeImplicitAssembly;
                this.draw(string.Format("0x{0:X}", tn.TreeAssembly.AssemblyId));
            }
            if (node is TreeNodeImplicitAssembly) {
                TreeNodeImplicitAssembly tn = node as TreeNodeImplicitAssembly;
                this.draw(string.Format("0x{0:X}", tn.TreeAssembly.AssemblyId));
                return;
            }
        }

        private void numByteOffset_ValueChanged(object sender, EventArgs e) {
            this.canMessageCanvas21.setByteOffset((int)this.numByteOffset.Value);
            this.Refresh();
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e) {
            // Shifts the canvas up by the scroll value from its 12-pixel margin; a NewValue of 80
            // puts its top at -68.
            this.canMessageCanvas21.Location = new Point(12, (-1 * e.NewValue)+12);

        }

    
    }


}
