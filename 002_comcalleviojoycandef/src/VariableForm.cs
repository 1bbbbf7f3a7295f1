/*
 * Part of a docking form class: it holds a string constant and a 64-byte buffer, and tears the
 * form down by disposing designer components, detaching five handlers from the object returned by
 * ProjectController.Get(), then running the base disposal.
 */
using Joy.TagDefinition.Client;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using com.callevio.joy.project;
using com.callevio.joy.candef;
using WeifenLuo.WinFormsUI.Docking;
using System.Drawing.Text;

using System.Xml.XPath;
using com.callevio.joy.gui;

namespace com.callevio.joy.candef
{
	public partial class VariableForm : DockContent
	{
		private const string CAN_DEF_EXPORT = "jcm";

		byte[] draw = new byte[64];


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on the explicit path, since managed objects
            // may already be finalized when disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

			// Handlers are detached whatever the disposing flag, so the controller stops holding
			// delegates that reach this form; a new delegate still removes the earlier one because
			// delegate equality compares target and method.
			com.callevio.joy.project.ProjectController.Get().MachineActiveVersionChange -= new com.callevio.joy.project.MachineVersion_Changed(CANEditorForm_MachineActiveVersionChange);
			com.callevio.joy.project.ProjectController.Get().ActiveProjectChange -= new com.callevio.joy.project.ActiveProject_Changed(CANEditorForm_ActiveProjectChange);
			com.callevio.joy.project.ProjectController.Get().MessageChange -= new com.callevio.joy.project.CANMessageChanged(CANEditorForm_MessageChange);
			com.callevio.joy.project.ProjectController.Get().MessageVariableChange -= new com.callevio.joy.project.CANMessageVariableChanged(CANEditorForm_MessageVariableChange);
			com.callevio.joy.project.ProjectController.Get().MessageListCleared -= new com.callevio.joy.project.MessageListChangedHandler(VariableForm_MessageListCleared);

			base.Dispose(disposing);
        }
	}
}
