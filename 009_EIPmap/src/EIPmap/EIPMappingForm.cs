/*
 * Shows CAN message definitions in one tree and lets the user build implicit assemblies in a
 * second tree, with the selected assembly or variable shown for editing in a property grid. All
 * data lives in the EIPProjectController.Get() singleton: Messages feeds the CAN tree, Assemblies
 * collects new assemblies, and ActiveProject is what the exports write. The constructor and the
 * import and filter handlers all fill the CAN tree through InitTreeView. An export needs two
 * earlier steps: Check must have set dataValid, and New or Open must have set ActiveProject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using log4net;
using log4net.Config;

using com.callevio.joy.can;
using com.callevio.joy.eip;
using com.callevio.joy.eip.gui;
using com.callevio.joy.eip.project;
using com.callevio.joy.gui;
using com.callevio.joy.project;
using com.callevio.joy.LibJoyEIP;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.LibJoyEIP.eip;

namespace EIPmap
{
	public class EIPMappingForm : Form
	{
		/// <summary>
		/// Gate for both export handlers. It starts false and is set only by the Check menu item,
		/// and no code in this class sets it back to false.
		/// </summary>
		private bool dataValid;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip mnuMainStrip;
		private System.Windows.Forms.TreeView treeCANMessages;
		private System.Windows.Forms.TreeView treeEIPView;
		private System.Windows.Forms.Button btnAddCANVariable;
		private System.Windows.Forms.ContextMenuStrip ctxmAddVarToEIP;
		private System.Windows.Forms.Button btnNewImplicitAssembly;
		private System.Windows.Forms.PropertyGrid propEIP;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tsmiFileNew;
		private System.Windows.Forms.ToolStripMenuItem tsmiFileOpen;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem tsmiSaveProject;
		private System.Windows.Forms.ToolStripMenuItem tsmiProjectSaveAs;
		private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem tmiExportDevice;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem tsmiExit;
		private System.Windows.Forms.ToolStripMenuItem tsmiCheckEIPMapping;
		private System.Windows.Forms.ToolStripMenuItem tsmiImportCANDef;
		private System.Windows.Forms.TextBox txtCANVariableFilter;
		private System.Windows.Forms.ContextMenuStrip ctxCANTree;
		private System.Windows.Forms.ToolStripMenuItem tsmiCANTreeExpand;
		private System.Windows.Forms.ToolStripMenuItem tsmiCANTreeCloseAll;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private NotificationPanel notifyMain;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button button3;
		private OutputPanel outputPanel1;
		private System.Windows.Forms.ToolStripMenuItem tmiExportScanner;
		private System.Windows.Forms.ToolStripMenuItem cANDefinitionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

		#region class implementation
		/// <summary>
		/// InitializeComponent must run first, because InitTreeView uses treeCANMessages.
		/// InitTreeView also clears the designer's placeholder nodes, so only the sample data built
		/// here is shown.
		/// </summary>
		public EIPMappingForm()
		{
			logger.Debug("Starting the form");
			InitializeComponent();
			
			// Sample message 0x200 holds two UInt16 variables, starting at bits 0 and 4.
			CANMessageSingle msgAlpha = new CANMessageSingle();
			msgAlpha.CANMessageId = 0x200;
			CANVariable varTestA = new CANUInt16();
			varTestA.VariableName = "brakeStatus";
			varTestA.VariableDescription = "Brake fluid level indication";
			CANMessageVariable msgvTestA = new CANMessageVariable(msgAlpha, varTestA);
			msgvTestA.VariableStartBit = 0;
			msgAlpha.MessageVariables.Add(msgvTestA);
			varTestA = new CANUInt16();
			varTestA.VariableName = "footPaddle";
			varTestA.VariableDescription = "Foot paddle step count";
			msgvTestA = new CANMessageVariable(msgAlpha, varTestA);
			msgvTestA.VariableStartBit = 4;
			msgAlpha.MessageVariables.Add(msgvTestA);
			EIPProjectController.Get().Messages.Add(msgAlpha);
			
			msgAlpha = new CANMessageSingle();
			msgAlpha.CANMessageId = 0x201;
			// varTestA still refers to the footPaddle variable, so the same CANVariable object now
			// appears in both 0x200 and 0x201, here at start bit 10.
			msgvTestA = new CANMessageVariable(msgAlpha, varTestA);
			msgvTestA.VariableStartBit = 10;
			msgAlpha.MessageVariables.Add(msgvTestA);
			EIPProjectController.Get().Messages.Add(msgAlpha);
			
			InitTreeView(EIPProjectController.Get().Messages);
		}
		
		/// <summary>
		/// Treats two variables as equal when their VariableName strings are equal. The hash comes
		/// from the object's own GetHashCode.
		/// </summary>
		private class EIPVariableComparator : IEqualityComparer<EIPVariable>
		{
			public bool Equals(EIPVariable x, EIPVariable y)
			{
				if (x.VariableName == y.VariableName)
					return true;
				return false;
			}
			
			public int GetHashCode(EIPVariable obj)
			{
				return obj.GetHashCode();
			}
		}
		
		/// <summary>
		/// Orders variables by ascending StartBit. Equal start bits compare as 0, and List.Sort is
		/// not stable, so their relative order may change.
		/// </summary>
		private class SortEIPVariables : IComparer<EIPVariable>
		{
			public int Compare(EIPVariable x, EIPVariable y)
			{
				if (x.StartBit == y.StartBit)
					return 0;
				else if (x.StartBit < y.StartBit)
					return -1;
				else if (x.StartBit > y.StartBit)
					return 1;
				return 0;
			}
		}
		
		#endregion
			
		#region GUI functions
		/// <summary>
		/// Clears the tree and adds one root node per message. CANMessageString and
		/// CANMessageSingle get SingleMessageTreeNode, CANMessageMulti gets MultiMessageTreeNode,
		/// and any other message type is skipped. Each node is given no context menu of its own.
		/// </summary>
		private void InitTreeView(List<CANMessage> messages)
		{
			treeCANMessages.Nodes.Clear();
			foreach (var msg in messages)
			{
				if (msg is CANMessageString)
				{
					var msgNode = new SingleMessageTreeNode(msg as CANMessageString, null);
					msgNode.ContextMenuStrip = null;
					treeCANMessages.Nodes.Add(msgNode);
				}
				else if (msg is CANMessageSingle)
				{
					var msgNode = new SingleMessageTreeNode(msg as CANMessageSingle, null);
					msgNode.ContextMenuStrip = null;
					treeCANMessages.Nodes.Add(msgNode);
				}
				else if (msg is CANMessageMulti)
				{
					var msgNode = new MultiMessageTreeNode(msg as CANMessageMulti, null, null);
					msgNode.ContextMenuStrip = null;
					treeCANMessages.Nodes.Add(msgNode);
				}
			}
		}
		/// <summary>
		/// Finds the lowest free assembly id above 9. The candidate is incremented before each
		/// check, so the first id tried is 10. If the existing ids are 10 and 11, the loop rejects
		/// them and picks 12. With no assemblies, the continue leaves newIsUnique true and the loop
		/// ends at 10.
		/// </summary>
		private void btnNewImplicitAssembly_Click(object sender, EventArgs e)
		{
			ImplicitAssembly iss = new ImplicitAssembly();
			int possiblenewId = 0x9;
			bool newIsUnique = false;
			
			while(!newIsUnique)
			{
				possiblenewId++;
				newIsUnique = true;
				
				if (EIPProjectController.Get().Assemblies.Count == 0) continue;
				
				foreach (var assm in EIPProjectController.Get().Assemblies)
				{
					if (assm.AssemblyId == possiblenewId)
					{
						newIsUnique = false;
						break;
					}
				}
			}
			
			iss.AssemblyId = (ushort)possiblenewId;
			EIPProjectController.Get().Assemblies.Add(iss);
			
			// The node is added at the tree root. The tree is not rebuilt from Assemblies, so the
			// tree and the list stay in step only through this handler.
			treeEIPView.Nodes.Add(new TreeNodeImplicitAssembly(iss));
		}
		/// <summary>
		/// Puts the node's backing object into the property grid, so grid edits change that object
		/// directly. Any other node type leaves the previous object shown.
		/// </summary>
		private void treeEIPView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
			{
				propEIP.SelectedObject = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
			}
			else if (treeEIPView.SelectedNode is EIPVariableTreeNode)
			{
				propEIP.SelectedObject = (treeEIPView.SelectedNode as EIPVariableTreeNode).Variable;
			}
		}

		/// <summary>
		/// Sorts the caller's list in place by StartBit, picks a start bit for newEIPVar, assigns
		/// it and appends the variable, so the list is unsorted again if the variable lands below
		/// an existing one. The result is always true. Sizes are compared in the same units as
		/// StartBit.
		/// </summary>
		private bool PackMessageVariable(List<EIPVariable> variables, EIPVariable newEIPVar)
		{
			bool foundPlace = false;
			variables.Sort(new SortEIPVariables());
			
			int currentHighestPos = 0;
			int i = 0;
			for (i = 0; i < variables.Count; i++)
			{
				var item = variables[i];
				// Gap before the first item: if the first item starts at 4 and the new size is 4
				// or less, the new variable starts at 0.
				if (i == 0 && item.StartBit > 0)
				{
					//Does the first variable fit before the first item?
					if (newEIPVar.VariableSize <= item.StartBit)
					{
						Console.WriteLine("Squezz in here...");
						currentHighestPos = 0;
						break;
					}
				}
				// Because of i-1 > 0, this gap check runs only from the third item on (i ≥ 2) and
				// tests the space between items i-1 and i.
				if (i > 0 && i-1 > 0)
				{
					var lowerItem = variables[i-1];
					//check for I-1!!!
					if (lowerItem.StartBit + lowerItem.VariableSize <= item.StartBit)
					{
						//Yes fits inbetween
						if (newEIPVar.VariableSize <= item.StartBit - lowerItem.StartBit - lowerItem.VariableSize)
						{
							currentHighestPos = lowerItem.StartBit + lowerItem.VariableSize;
							Console.WriteLine("Inbetweener at {0}...", currentHighestPos);
							break;
						}
					}
				}
				
				Console.WriteLine("Variable: {0}, Starts: {1}, Size: {2}, Highest {3}", item.VariableName, item.StartBit, item.VariableSize, currentHighestPos);
				// Otherwise the position moves to the end of each item that starts at or after it.
				// Example: A(start 0, size 8) and B(start 8, size 16) give 8 and then 24, so the
				// new variable starts at 24.
				if (currentHighestPos <= item.StartBit)
				{
					currentHighestPos = item.StartBit + item.VariableSize;
					Console.WriteLine("New variable starts at {0}", currentHighestPos);
				}
			}
			
			newEIPVar.StartBit = currentHighestPos;
			variables.Add(newEIPVar);
			foundPlace = true;
			
			return foundPlace;
		}
		
		private void btnAddCANVariable_Click(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Handler for Export &gt; Device/Target. Without dataValid it shows a message box and
		/// stops. Without an ActiveProject it does nothing. It writes ActiveProject, not the
		/// controller's lists, in Device mode to the chosen file.
		/// </summary>
		private void tmiXmlExport_Click(object sender, EventArgs e)
		{
			if (!this.dataValid)
			{
				MessageBox.Show("Errors listed below need to be fixed first!",
				                "CAN Message data error",
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Hand);
				
				return;
			}
			
			if (EIPProjectController.Get().ActiveProject != null)
			{
				SaveFileDialog saveDialog = new SaveFileDialog();
				saveDialog.Filter = "Joy device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
				
				DialogResult dlgResult = saveDialog.ShowDialog();
				if (dlgResult != DialogResult.OK) return;
				
				var dataMessages = EIPProjectController.Get().Messages;
				var dataAssm = EIPProjectController.Get().Assemblies;
				
				string fout = saveDialog.FileName;
				
				var exporter = new EIPMappingExporter(fout);
				exporter.ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.Device);
			}
		}
		
		/// <summary>
		/// Sets the flag both export handlers test.
		/// </summary>
		void tsmiCheckEIPMapping_Click(object sender, EventArgs e)
		{
			this.dataValid = true;
		}
		
		/// <summary>
		/// If the dialog is cancelled, the fixed name hauler.jproj is still read, relative to the
		/// working directory. Messages are taken from the first MachineVersioning entry and replace
		/// the controller list. They are also copied into ActiveProject, if one exists, so a later
		/// export sees them.
		/// </summary>
		void tsmiImportCANDef_Click(object sender, EventArgs e)
		{
			string fileInput = "hauler.jproj";
			var fileDlg = new OpenFileDialog();
			if (fileDlg.ShowDialog() == DialogResult.OK)
			{
				fileInput = fileDlg.FileName;
			}
			var xmlParser = new ProjectFileXML("candef.xsd");
			var importProject = xmlParser.ReadProjectFile(fileInput);
			EIPProjectController.Get().Messages = importProject.MachineVersioning[0].Messages;
			if (EIPProjectController.Get().ActiveProject != null)
				EIPProjectController.Get().ActiveProject.ProjectCANMessages = EIPProjectController.Get().Messages;
			
			InitTreeView(EIPProjectController.Get().Messages);
		}
		
		void treeCANMessages_NodeMouseDoubleClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
		}
		
		void tsmiCANTreeExpand_Click(object sender, EventArgs e)
		{
			treeCANMessages.ExpandAll();
		}
		
		void tsmiCANTreeCloseAll_Click(object sender, EventArgs e)
		{
			treeCANMessages.CollapseAll();
		}
		
		/// <summary>
		/// Empty text shows the full controller list. Otherwise it builds copies of single-frame
		/// messages holding only the variables whose name contains the text, using String.Contains,
		/// which is case-sensitive. Other message types drop out while a filter is active. Example:
		/// "foot" yields 0x200 and 0x201, each holding footPaddle. The copies share their
		/// CANMessageVariable objects, and the controller list is not changed.
		/// </summary>
		void txtCANVariableFilter_TextChanged(object sender, EventArgs e)
		{
			List<CANMessage> filterMessages = new List<CANMessage>();
			
			if (string.IsNullOrEmpty(txtCANVariableFilter.Text))
			{
				filterMessages = EIPProjectController.Get().Messages;
			}
			else
			{
				foreach(CANMessage canMsg in EIPProjectController.Get().Messages)
				{
					if (canMsg is CANMessageSingle)
					{
						var filtmsg = canMsg as CANMessageSingle;
						CANMessageSingle newFiltMsg = null;
						foreach (CANMessageVariable msgVar in filtmsg.MessageVariables)
						{
							if (msgVar.Variable.VariableName.Contains(txtCANVariableFilter.Text))
							{
								if (newFiltMsg == null)
								{
									newFiltMsg = new CANMessageSingle();
									newFiltMsg.CANMessageId = canMsg.CANMessageId;
									newFiltMsg.MessageName = canMsg.MessageName;
									newFiltMsg.MessageDescription = canMsg.MessageDescription;                                    
									filterMessages.Add(newFiltMsg);
								}
								newFiltMsg.MessageVariables.Add(msgVar);
							}
						}
					}
				}
			}
			
			InitTreeView(filterMessages);
		}
		
		/// <summary>
		/// Sends a sample error to InfoController.Instance.
		/// </summary>
		void button1_Click(object sender, EventArgs e)
		{
			InfoController.Instance.NewErrorOccured(new ErrorMessage("error",null,null));
		}
		
		/// <summary>
		/// Sends a sample warning to InfoController.Instance.
		/// </summary>
		void button2_Click(object sender, EventArgs e)
		{
			InfoController.Instance.NewWarningOccured(new WarningMessage("warn",null,null));
		}
		/// <summary>
		/// Sends a sample output line to InfoController.Instance.
		/// </summary>
		void button3_Click(object sender, EventArgs e)
		{
			InfoController.Instance.AppendOutput("test");
		}
		
		/// <summary>
		/// Reads the fixed relative path data\test_one.jcm. It replaces Messages but, unlike
		/// tsmiImportCANDef_Click, does not copy them into ActiveProject.
		/// </summary>
		void cANDefinitionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string fileInput = @"data\test_one.jcm";
			var canDefImporter = new CANDefinitionImporter();
			var theDefFile = canDefImporter.FromCANDefinitionFile(fileInput);
			
			EIPProjectController.Get().Messages = theDefFile.ProjectCANMessages;
			InitTreeView(theDefFile.ProjectCANMessages);
		}
		
		/// <summary>
		/// Same gates and file filter as the Device export, but writes the mapping in Scanner mode.
		/// </summary>
		void tmiExportScanner_Click(object sender, EventArgs e)
		{
			if (!this.dataValid)
			{
				MessageBox.Show("Errors listed below need to be fixed first!",
				                "CAN Message data error",
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Hand);
				
				return;
			}
			
			if (EIPProjectController.Get().ActiveProject != null)
			{
				SaveFileDialog saveDialog = new SaveFileDialog();
				saveDialog.Filter = "Joy device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
				
				DialogResult dlgResult = saveDialog.ShowDialog();
				if (dlgResult != DialogResult.OK) return;
				
				var dataMessages = EIPProjectController.Get().Messages;
				var dataAssm = EIPProjectController.Get().Assemblies;
				
				string fout = saveDialog.FileName;
				
				var exporter = new EIPMappingExporter(fout);
				exporter.ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.Scanner);
			}
		}

		#endregion
		
		#region Dispose of stuff that I don't need anymore when we close
		/// <summary>
		/// Disposes the designer's component container, which owns the two context menus, and then
		/// the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region logger
		/// <summary>
		/// Static, so it is ready before the constructor's first Debug call.
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(typeof(EIPMappingForm));
		#endregion

		/// <summary>
		/// HandleNodeSelected receives the clicked node before any selection change. On a right
		/// click the node is then made the selected one, which raises AfterSelect and updates the
		/// property grid.
		/// </summary>
		void treeEIPView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			HandleNodeSelected(e.Node);
			
			if (e.Button == MouseButtons.Right)
			{
				(sender as System.Windows.Forms.TreeView).SelectedNode = e.Node;
			}
		}
		
		/// <summary>
		/// Builds a fresh project around the controller's current lists and writes it in Project
		/// mode to the fixed name test.jeproj in the working directory. ActiveProject is not used
		/// or changed.
		/// </summary>
		void tsmiSaveProject_Click(object sender, EventArgs e)
		{
			EIPProject projectSave = new EIPProject();
			projectSave.ProjectFileName = "test.jeproj";
			projectSave.ProjectCANMessages = EIPProjectController.Get().Messages;
			projectSave.ProjectEIPMessages = EIPProjectController.Get().Assemblies;
			
			var exporter = new EIPMappingExporter(projectSave.ProjectFileName);
			exporter.ExportEIPMapping(projectSave, eEIPMapType.Project);
		}
		
		/// <summary>
		/// The new project holds the controller's own Messages and Assemblies lists, so assemblies
		/// added afterwards are in it when it is exported.
		/// </summary>
		void tsmiFileNew_Click(object sender, EventArgs e)
		{
			//New project
			EIPProjectController.Get().ActiveProject = new EIPProject();
			EIPProjectController.Get().ActiveProject.ProjectCANMessages = EIPProjectController.Get().Messages;
			EIPProjectController.Get().ActiveProject.ProjectEIPMessages = EIPProjectController.Get().Assemblies;
		}
		
		/// <summary>
		/// Loads test.jeproj as ActiveProject. The controller's lists and both trees are left
		/// unchanged.
		/// </summary>
		void tsmiFileOpen_Click(object sender, EventArgs e)
		{
			//Open project
			EIPProjectController.Get().ActiveProject = new EIPDefinitionImporter().FromCANDefinitionFile("test.jeproj");
		}
		
		void tsmiProjectSaveAs_Click(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Tells apart a node under an assembly node and an assembly node itself. Neither branch
		/// takes any action.
		/// </summary>
		void HandleNodeSelected(TreeNode node)
		{
			if (node.Parent is TreeNodeImplicitAssembly)
			{
				var issNode = node.Parent as TreeNodeImplicitAssembly;
			}
			else if (node is TreeNodeImplicitAssembly)
			{
			}
		}

		void treeCANMessages_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Designer layout code. The sample "0x201 - Input" node and its sensor children are
		/// replaced when the constructor calls InitTreeView.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("sensorA");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("sensorB");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("sensorC");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("0x201 - Input", new System.Windows.Forms.TreeNode[] {
				treeNode1,
				treeNode2,
				treeNode3});
			this.mnuMainStrip = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileNew = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiFileOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiSaveProject = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiProjectSaveAs = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiImportCANDef = new System.Windows.Forms.ToolStripMenuItem();
			this.cANDefinitionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiExportDevice = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiExportScanner = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCheckEIPMapping = new System.Windows.Forms.ToolStripMenuItem();
			this.treeCANMessages = new System.Windows.Forms.TreeView();
			this.ctxCANTree = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tsmiCANTreeExpand = new System.Windows.Forms.ToolStripMenuItem();
			this.tsmiCANTreeCloseAll = new System.Windows.Forms.ToolStripMenuItem();
			this.treeEIPView = new System.Windows.Forms.TreeView();
			this.btnAddCANVariable = new System.Windows.Forms.Button();
			this.ctxmAddVarToEIP = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.btnNewImplicitAssembly = new System.Windows.Forms.Button();
			this.propEIP = new System.Windows.Forms.PropertyGrid();
			this.txtCANVariableFilter = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.notifyMain = new NotificationPanel();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.outputPanel1 = new OutputPanel();
			this.button3 = new System.Windows.Forms.Button();
			this.mnuMainStrip.SuspendLayout();
			this.ctxCANTree.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMainStrip
			// 
			this.mnuMainStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fileToolStripMenuItem,
				this.tsmiCheckEIPMapping});
			this.mnuMainStrip.Location = new System.Drawing.Point(0, 0);
			this.mnuMainStrip.Name = "mnuMainStrip";
			this.mnuMainStrip.Size = new System.Drawing.Size(768, 24);
			this.mnuMainStrip.TabIndex = 0;
			this.mnuMainStrip.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiFileNew,
				this.tsmiFileOpen,
				this.toolStripSeparator7,
				this.tsmiSaveProject,
				this.tsmiProjectSaveAs,
				this.toolStripSeparator1,
				this.tsmiImportCANDef,
				this.exportToolStripMenuItem,
				this.toolStripSeparator3,
				this.tsmiExit});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// tsmiFileNew
			// 
			this.tsmiFileNew.Name = "tsmiFileNew";
			this.tsmiFileNew.Size = new System.Drawing.Size(162, 22);
			this.tsmiFileNew.Text = "&New EIP project";
			this.tsmiFileNew.Click += new System.EventHandler(this.tsmiFileNew_Click);
			// 
			// tsmiFileOpen
			// 
			this.tsmiFileOpen.Name = "tsmiFileOpen";
			this.tsmiFileOpen.Size = new System.Drawing.Size(162, 22);
			this.tsmiFileOpen.Text = "&Open EIP project";
			this.tsmiFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(159, 6);
			// 
			// tsmiSaveProject
			// 
			this.tsmiSaveProject.Name = "tsmiSaveProject";
			this.tsmiSaveProject.Size = new System.Drawing.Size(162, 22);
			this.tsmiSaveProject.Text = "Save";
			this.tsmiSaveProject.Click += new System.EventHandler(this.tsmiSaveProject_Click);
			// 
			// tsmiProjectSaveAs
			// 
			this.tsmiProjectSaveAs.Name = "tsmiProjectSaveAs";
			this.tsmiProjectSaveAs.Size = new System.Drawing.Size(162, 22);
			this.tsmiProjectSaveAs.Text = "Save As...";
			this.tsmiProjectSaveAs.Click += new System.EventHandler(this.tsmiProjectSaveAs_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(159, 6);
			// 
			// tsmiImportCANDef
			// 
			this.tsmiImportCANDef.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.cANDefinitionsToolStripMenuItem});
			this.tsmiImportCANDef.Name = "tsmiImportCANDef";
			this.tsmiImportCANDef.Size = new System.Drawing.Size(162, 22);
			this.tsmiImportCANDef.Text = "Import";
			this.tsmiImportCANDef.Click += new System.EventHandler(this.tsmiImportCANDef_Click);
			// 
			// cANDefinitionsToolStripMenuItem
			// 
			this.cANDefinitionsToolStripMenuItem.Name = "cANDefinitionsToolStripMenuItem";
			this.cANDefinitionsToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
			this.cANDefinitionsToolStripMenuItem.Text = "CAN definitions";
			this.cANDefinitionsToolStripMenuItem.Click += new System.EventHandler(this.cANDefinitionsToolStripMenuItem_Click);
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tmiExportDevice,
				this.tmiExportScanner});
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			this.exportToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
			this.exportToolStripMenuItem.Text = "Export";
			// 
			// tmiExportDevice
			// 
			this.tmiExportDevice.Name = "tmiExportDevice";
			this.tmiExportDevice.Size = new System.Drawing.Size(169, 22);
			this.tmiExportDevice.Text = "Device/Target";
			this.tmiExportDevice.Click += new System.EventHandler(this.tmiXmlExport_Click);
			// 
			// tmiExportScanner
			// 
			this.tmiExportScanner.Name = "tmiExportScanner";
			this.tmiExportScanner.Size = new System.Drawing.Size(169, 22);
			this.tmiExportScanner.Text = "Scanner/Emulator";
			this.tmiExportScanner.Click += new System.EventHandler(this.tmiExportScanner_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(159, 6);
			// 
			// tsmiExit
			// 
			this.tsmiExit.Name = "tsmiExit";
			this.tsmiExit.Size = new System.Drawing.Size(162, 22);
			this.tsmiExit.Text = "E&xit";
			// 
			// tsmiCheckEIPMapping
			// 
			this.tsmiCheckEIPMapping.Name = "tsmiCheckEIPMapping";
			this.tsmiCheckEIPMapping.Size = new System.Drawing.Size(52, 20);
			this.tsmiCheckEIPMapping.Text = "Check";
			this.tsmiCheckEIPMapping.Click += new System.EventHandler(this.tsmiCheckEIPMapping_Click);
			// 
			// treeCANMessages
			// 
			this.treeCANMessages.ContextMenuStrip = this.ctxCANTree;
			this.treeCANMessages.HideSelection = false;
			this.treeCANMessages.Location = new System.Drawing.Point(12, 58);
			this.treeCANMessages.Name = "treeCANMessages";
			treeNode1.Name = "sensorA";
			treeNode1.Text = "sensorA";
			treeNode2.Name = "sensorB";
			treeNode2.Text = "sensorB";
			treeNode3.Name = "sensorC";
			treeNode3.Text = "sensorC";
			treeNode4.Name = "CANMessage";
			treeNode4.Text = "0x201 - Input";
			this.treeCANMessages.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				treeNode4});
			this.treeCANMessages.Size = new System.Drawing.Size(226, 397);
			this.treeCANMessages.TabIndex = 3;
			this.treeCANMessages.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeCANMessages_NodeMouseClick);
			this.treeCANMessages.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeCANMessages_NodeMouseDoubleClick);
			// 
			// ctxCANTree
			// 
			this.ctxCANTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.tsmiCANTreeExpand,
				this.tsmiCANTreeCloseAll});
			this.ctxCANTree.Name = "ctxCANTree";
			this.ctxCANTree.Size = new System.Drawing.Size(139, 48);
			// 
			// tsmiCANTreeExpand
			// 
			this.tsmiCANTreeExpand.Name = "tsmiCANTreeExpand";
			this.tsmiCANTreeExpand.Size = new System.Drawing.Size(138, 22);
			this.tsmiCANTreeExpand.Text = "Expandl all";
			this.tsmiCANTreeExpand.Click += new System.EventHandler(this.tsmiCANTreeExpand_Click);
			// 
			// tsmiCANTreeCloseAll
			// 
			this.tsmiCANTreeCloseAll.Name = "tsmiCANTreeCloseAll";
			this.tsmiCANTreeCloseAll.Size = new System.Drawing.Size(138, 22);
			this.tsmiCANTreeCloseAll.Text = "Minimize all";
			this.tsmiCANTreeCloseAll.Click += new System.EventHandler(this.tsmiCANTreeCloseAll_Click);
			// 
			// treeEIPView
			// 
			this.treeEIPView.HideSelection = false;
			this.treeEIPView.Location = new System.Drawing.Point(244, 58);
			this.treeEIPView.Name = "treeEIPView";
			this.treeEIPView.Size = new System.Drawing.Size(242, 397);
			this.treeEIPView.TabIndex = 4;
			this.treeEIPView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeEIPView_AfterSelect);
			this.treeEIPView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeEIPView_NodeMouseClick);
			// 
			// btnAddCANVariable
			// 
			this.btnAddCANVariable.Location = new System.Drawing.Point(147, 461);
			this.btnAddCANVariable.Name = "btnAddCANVariable";
			this.btnAddCANVariable.Size = new System.Drawing.Size(91, 23);
			this.btnAddCANVariable.TabIndex = 5;
			this.btnAddCANVariable.Text = ">>";
			this.btnAddCANVariable.UseVisualStyleBackColor = true;
			this.btnAddCANVariable.Click += new System.EventHandler(this.btnAddCANVariable_Click);
			// 
			// ctxmAddVarToEIP
			// 
			this.ctxmAddVarToEIP.Name = "ctxmAddVarToEIP";
			this.ctxmAddVarToEIP.Size = new System.Drawing.Size(61, 4);
			// 
			// btnNewImplicitAssembly
			// 
			this.btnNewImplicitAssembly.Location = new System.Drawing.Point(244, 461);
			this.btnNewImplicitAssembly.Name = "btnNewImplicitAssembly";
			this.btnNewImplicitAssembly.Size = new System.Drawing.Size(121, 23);
			this.btnNewImplicitAssembly.TabIndex = 7;
			this.btnNewImplicitAssembly.Text = "New implicit assembly";
			this.btnNewImplicitAssembly.UseVisualStyleBackColor = true;
			this.btnNewImplicitAssembly.Click += new System.EventHandler(this.btnNewImplicitAssembly_Click);
			// 
			// propEIP
			// 
			this.propEIP.Location = new System.Drawing.Point(492, 58);
			this.propEIP.Name = "propEIP";
			this.propEIP.Size = new System.Drawing.Size(260, 397);
			this.propEIP.TabIndex = 8;
			// 
			// txtCANVariableFilter
			// 
			this.txtCANVariableFilter.Location = new System.Drawing.Point(13, 32);
			this.txtCANVariableFilter.Name = "txtCANVariableFilter";
			this.txtCANVariableFilter.Size = new System.Drawing.Size(225, 20);
			this.txtCANVariableFilter.TabIndex = 9;
			this.txtCANVariableFilter.TextChanged += new System.EventHandler(this.txtCANVariableFilter_TextChanged);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(447, 461);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(105, 23);
			this.button1.TabIndex = 11;
			this.button1.Text = "Add Error";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(558, 461);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(105, 23);
			this.button2.TabIndex = 12;
			this.button2.Text = "Add Warning";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(13, 490);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(739, 206);
			this.tabControl1.TabIndex = 14;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.notifyMain);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(731, 180);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Messages";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// notifyMain
			// 
			this.notifyMain.BackColor = System.Drawing.Color.Transparent;
			this.notifyMain.Location = new System.Drawing.Point(3, 6);
			this.notifyMain.Name = "notifyMain";
			this.notifyMain.Size = new System.Drawing.Size(722, 171);
			this.notifyMain.TabIndex = 13;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.outputPanel1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(731, 180);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Output";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// outputPanel1
			// 
			this.outputPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outputPanel1.Location = new System.Drawing.Point(3, 3);
			this.outputPanel1.Name = "outputPanel1";
			this.outputPanel1.Size = new System.Drawing.Size(725, 174);
			this.outputPanel1.TabIndex = 0;
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(663, 461);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(105, 23);
			this.button3.TabIndex = 15;
			this.button3.Text = "Add Output";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// EIPMappingForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(768, 708);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.txtCANVariableFilter);
			this.Controls.Add(this.btnNewImplicitAssembly);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.propEIP);
			this.Controls.Add(this.treeEIPView);
			this.Controls.Add(this.treeCANMessages);
			this.Controls.Add(this.mnuMainStrip);
			this.Controls.Add(this.btnAddCANVariable);
			this.Controls.Add(this.button2);
			this.MainMenuStrip = this.mnuMainStrip;
			this.Name = "EIPMappingForm";
			this.Text = "EIPmap";
			this.mnuMainStrip.ResumeLayout(false);
			this.mnuMainStrip.PerformLayout();
			this.ctxCANTree.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
