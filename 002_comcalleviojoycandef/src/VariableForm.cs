using Joy.TagDefinition.Client;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using com.callevio.joy.wcfclient;
using com.callevio.joy.joydriver;
using com.callevio.joy.project;
using com.callevio.joy.candef;
using com.callevio.joy.manager;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.workspace;
using System.Drawing.Text;

using System.Xml.XPath;
using com.callevio.joy.gui;
using com.callevio.joy.project.config;
using com.callevio.joy.splash;

namespace com.callevio.joy.candef
{
	public partial class VariableForm : DockContent
	{
		/// <summary>
		/// This is the file extension used when CAN definitions are exported, written without a
		/// leading dot.
		/// </summary>
		private const string CAN_DEF_EXPORT = "jcm";

		/// <summary>
		/// This buffer always holds 64 bytes.
		/// </summary>
		byte[] draw = new byte[64];

		private System.Windows.Forms.Panel panelCanVariableDetails;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtVariableName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown txtVariableOtherSize;
		private System.Windows.Forms.Label lblVariableOtherSize;
		/// <summary>
		/// The message tree is public so code outside the form can reach it directly.
		/// </summary>
		public System.Windows.Forms.TreeView treeCANMessages;
		private System.Windows.Forms.RichTextBox txtVariableDescription;
		private System.Windows.Forms.Button btnAddCANVariable;
		private System.Windows.Forms.Button btnSaveVariable;
		private DockPanel dPanelMain;
		private System.Windows.Forms.Panel panelCanMessageDetails;
		private System.Windows.Forms.RichTextBox txtCanMessageDescription;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtCanMessageId;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.NumericUpDown stepVariableStartBit;
		private System.Windows.Forms.ComboBox comboVariableSize;
		private System.Windows.Forms.ContextMenuStrip ctxmCANMessage;
		private System.Windows.Forms.ContextMenuStrip ctxmCANVariable;
		private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVariable;
		private System.Windows.Forms.ToolStripMenuItem tsmiVariableCopy;
		private System.Windows.Forms.ToolStripMenuItem tsmiMessagePaste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem tsmiVariableDelete;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem tsmiMessageDelete;
		private System.Windows.Forms.Button btnAddMessage;
		private System.Windows.Forms.Button btnSaveMessage;
		private System.Windows.Forms.ToolStripMenuItem tsmiVariableCut;
		private System.Windows.Forms.ToolStripMenuItem tsmiMessageSegment;
		private System.Windows.Forms.Button btnAddSegment;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox txtVariableOffset;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox txtVariableScaling;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox txtVariableUnit;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txtCanMessageName;
		private System.Windows.Forms.Label label13;
		/// <summary>
		/// The designer adds disposable components to this container so they are released together
		/// when the form is disposed.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip ctxmCANSegMessage;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegDelete;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem tsmiMultiAddSegment;
		private System.Windows.Forms.ContextMenuStrip ctxmCANMsgSegPart;
		private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegAdd;
		private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegRefresh;
		private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegPaste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegDelete;
		private System.Windows.Forms.ToolStripMenuItem stmiAddVarBoolean;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint8;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt8;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint16;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt16;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddDefaultVar;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddVar;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddBool;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUint8;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt8;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUInt16;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt16;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddVarFloat32;
		private System.Windows.Forms.TextBox txtFilterCANMessages;
		private System.Windows.Forms.PictureBox picClear;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// This property grid is public so code outside the form can reach it directly.
		/// </summary>
		public System.Windows.Forms.PropertyGrid propAll;
		/// <summary>
		/// This property grid is public so code outside the form can reach it directly.
		/// </summary>
		public System.Windows.Forms.PropertyGrid propTagVariable;
		private System.Windows.Forms.ListBox listTagVariable;
		private System.Windows.Forms.RichTextBox txtTagVariableScript;
		private System.Windows.Forms.ContextMenuStrip ctxTagList;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTag;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagBoolean;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt8;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt16;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint8;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint16;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagUint32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagString;
		private System.Windows.Forms.ContextMenuStrip ctxTagItem;
		private System.Windows.Forms.ToolStripMenuItem ctxRemoveTag;
		private System.Windows.Forms.ToolStripMenuItem ctxChangeTagTo;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToBoolean;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt8;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt16;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint8;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint16;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToUint32;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToFloat32;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeTagToString;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.TextBox txtFilterTags;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem tsmiSortBy;
		private System.Windows.Forms.ToolStripMenuItem stmiSortByStartBit;
		private System.Windows.Forms.ToolStripMenuItem tsmiSortByName;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegSortBy;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegSortByStartBit;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegSortByName;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddFloat32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddString;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagLookup;
		private System.Windows.Forms.Button btnMapAllCANVariables;
		private System.Windows.Forms.ToolStripMenuItem tsmiTagList;
		private System.Windows.Forms.ToolStripMenuItem tsmiTagListSortByName;
		private System.Windows.Forms.ToolStripMenuItem tagLookupToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagFloat32;
		private System.Windows.Forms.ToolStripMenuItem paramToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip ctxmCANParamMessage;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.ContextMenuStrip ctxmCANMsgParamPart;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
		private System.Windows.Forms.ToolStripMenuItem date32ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem time32ToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamDate;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamTime;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamUInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiAddTagParamFloat32;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamDate;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamTime;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamUInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamInt32;
		private System.Windows.Forms.ToolStripMenuItem tsmiChangeToParamFloat32;
		private System.Windows.Forms.ToolStripMenuItem fragmentedUIntToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mnuEventMessageConvertTo;
		private System.Windows.Forms.ContextMenuStrip ctxCANEvtMsg;
		private System.Windows.Forms.ToolStripMenuItem ctmDeleteEvtMsg;
		private System.Windows.Forms.ToolStripMenuItem mnuWifiLoggingEvent;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is null when no component needed it, so it is
            // checked first; it is only disposed on the managed path, since it holds managed
            // objects.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

			// The form subscribes these five handlers to the ProjectController events; the
			// controller outlives the form, so without unsubscribing it would keep a reference to
			// this disposed form and keep calling its handlers, touching controls that no longer
			// exist.
			com.callevio.joy.project.ProjectController.Get().MachineActiveVersionChange -= new com.callevio.joy.project.MachineVersion_Changed(CANEditorForm_MachineActiveVersionChange);
			com.callevio.joy.project.ProjectController.Get().ActiveProjectChange -= new com.callevio.joy.project.ActiveProject_Changed(CANEditorForm_ActiveProjectChange);
			com.callevio.joy.project.ProjectController.Get().MessageChange -= new com.callevio.joy.project.CANMessageChanged(CANEditorForm_MessageChange);
			com.callevio.joy.project.ProjectController.Get().MessageVariableChange -= new com.callevio.joy.project.CANMessageVariableChanged(CANEditorForm_MessageVariableChange);
			com.callevio.joy.project.ProjectController.Get().MessageListCleared -= new com.callevio.joy.project.MessageListChangedHandler(VariableForm_MessageListCleared);

			// Base disposal is called last so the docking and form cleanup happens after this form
			// has stopped listening for project, version and message changes.
			base.Dispose(disposing);
        }
	}
}
