/*
 * Edits the mapping between CAN message variables and EIP assembly variables of the project held
 * by EIPProjectController. One tree lists the CAN messages and the other lists assemblies with
 * their variables, and two property grids show the selected objects. Adding a CAN variable to an
 * assembly creates an EIP variable whose StartBit comes from PackMessageVariable and whose
 * conversion script refers to the CAN variable as {name}; UpdateEIPScript scans scripts for such
 * names and rebuilds each variable's dependencies. Many structural edits go through UndoManagers,
 * which is keyed by control. Each such action pairs a method that performs the change and returns
 * a record of it with a method that accepts that record. The form subscribes to controller events
 * in the constructor and in Load, unsubscribes in Dispose, and marks the project unsaved through
 * SaveRequired.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.eip;
using com.callevio.joy.eip.project;
using com.callevio.joy.eip.gui;
using com.callevio.joy.can;
using com.callevio.joy.gui;
using com.callevio.joy.eipmap;
using EIPmap.undo;

namespace EIPmap
{
    public partial class EIPMapForm : DockContent
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYUP = 0x0105;
        private const int VK_CONTROL = 0x11; //CTRL key

        private ListBox _IntelliSyncList;

        /// <summary>
        /// These three lookup-type menu items are built in InitEIPLookupComponents, not in
        /// InitializeComponent, and are attached to the Add Variable submenu there.
        /// </summary>
        private ToolStripMenuItem tsmiAddEIPVarLookupString;
        private ToolStripMenuItem tsmiAddEIPVarLookupUInt16;
        private ToolStripMenuItem tsmiAddEIPVarLookupSeverity;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtCANVariableFilter;
        private System.Windows.Forms.PropertyGrid propEIP;
        private System.Windows.Forms.TreeView treeEIPView;
        private System.Windows.Forms.TreeView treeCANMessages;
        private System.Windows.Forms.Button btnAddCANVariable;
        private System.Windows.Forms.ContextMenuStrip ctxCANTree;
        private System.Windows.Forms.ToolStripMenuItem tsmiCANTreeExpand;
        private System.Windows.Forms.ToolStripMenuItem tsmiCANTreeCloseAll;
        private System.Windows.Forms.ContextMenuStrip ctxAssembly;
        private System.Windows.Forms.ContextMenuStrip ctxEIPVariable;
        private System.Windows.Forms.ToolStripMenuItem tsmiAssemblyRemove;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVariableRemove;
        private System.Windows.Forms.ToolStripMenuItem activeGetSingleOnAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deactivateGetSingleToolStripMenuItem;
        private System.Windows.Forms.RichTextBox txtConversionEditor;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVar;
        private EIPmap.editor.EditorControl editorControl1;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarUInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarUInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddEIPVarString;
        private System.Windows.Forms.PropertyGrid propCAN;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSortAssemblyVar;
        private System.Windows.Forms.ToolStripMenuItem tsmiSortAssVarByName;
        private System.Windows.Forms.ToolStripMenuItem tsmiSrtAssVarByStartBit;
        private System.Windows.Forms.PictureBox picEIPClear;
        private System.Windows.Forms.TextBox txtEIPVariableFilter;
        private System.Windows.Forms.PictureBox picCANClear;
        private System.Windows.Forms.Button btnAddAssembly;
        private System.Windows.Forms.ToolTip toolTipAddEIPAssembly;
        private System.Windows.Forms.Button btnRemoveAssembly;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStripMenuItem tsmiConvertEIPVarTypeTo;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarConvertToBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarConvertToInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToUInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToUInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarToFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiAutoLayout;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarUp;
        private System.Windows.Forms.ToolStripMenuItem tsmiEIPVarDown;
        private System.Windows.Forms.Button btnMoveEIPVarUp;
        private System.Windows.Forms.Button btnMoveEIPVarDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiAssVarCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmiGetSingleGenerate;
        private System.Windows.Forms.ToolStripMenuItem tsmiGenAssemblyIdLayout;
        private System.Windows.Forms.ToolStripMenuItem tsmiGenAssemblyIdName;
        private System.Windows.Forms.ToolStripMenuItem tsmiGenAssemblyIdStartBit;
        private System.Windows.Forms.ToolStripMenuItem byGetSingleIdToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddDateTime;

        /// <summary>
        /// New undo/redo controller, to replace all *.Do's *.Undo's
        /// </summary>
        private readonly UndoSupervisor UndoManagers = new UndoSupervisor();

        /// <summary>
        /// Some regex to detect CAN vars
        /// </summary>
        private static readonly Regex varnames = new Regex(@"\{(.*?)\}");

        /// <summary>
        /// Sort implementation for Assembly through Linq
        /// </summary>
        private class SortEIPVariables : IComparer<IStartBit>
        {
            /// <summary>
            /// Orders ascending by StartBit. It is typed on IStartBit, and IComparer is
            /// contravariant, so the same instance also sorts a List&lt;EIPVariable&gt;. List.Sort
            /// is not stable, so two variables with equal start bits may trade places.
            /// </summary>
            public int Compare(IStartBit x, IStartBit y)
            {
                if (x.StartBit == y.StartBit) return 0;
                if (x.StartBit < y.StartBit) return -1;
                if (x.StartBit > y.StartBit) return 1;
                return 0;
            }
        }

        /// <summary>
        /// Orders ascending by GetSingleId; the Sort &gt; By GetSingle Id menu item uses it.
        /// Variables with equal ids may end up in either order.
        /// </summary>
        private class SortEIPVariablesGetSingleId : IComparer<EIPVariable>
        {
            public int Compare(EIPVariable x, EIPVariable y)
            {
                if (x.GetSingleId == y.GetSingleId) return 0;
                if (x.GetSingleId < y.GetSingleId) return -1;
                if (x.GetSingleId > y.GetSingleId) return 1;
                return 0;
            }
        }

        /// <summary>
        /// Sort implementation for Assembly through Linq
        /// </summary>
        private class SortEIPVariablesByName : IComparer<EIPVariable>
        {
            /// <summary>
            /// Uses string.CompareTo, which is culture-sensitive. The name sort and Generate Index
            /// Id By Name both rely on it.
            /// </summary>
            public int Compare(EIPVariable x, EIPVariable y)
            {
                return x.VariableName.CompareTo(y.VariableName);
            }
        }

        /// <summary>
        /// Equals comparison interface for EIPVariable on name.
        /// </summary>
        private class EIPVariableComparator : IEqualityComparer<EIPVariable>
        {
            /// <summary>
            /// Two variables count as equal when their names match exactly, including case; type,
            /// size and start bit are ignored. AddEIPVariable passes this to Enumerable.Contains to
            /// refuse a second variable of the same name in one assembly.
            /// </summary>
            public bool Equals(EIPVariable x, EIPVariable y)
            {
                if (x.VariableName == y.VariableName) return true;
                return false;
            }

            public int GetHashCode(EIPVariable obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Holds the state the remove-variable undo action carries: the removed variable, the
        /// assembly list it came from and that assembly's tree node. UndoRemoveEIPVariable uses it
        /// to put the variable back in both the list and the tree.
        /// </summary>
        public class EIPVariableRemoval
        {
            public EIPVariable Variable { get; set; }
            public Assembly Assembly { get; set; }
            public TreeNode AssemblyTreeNode { get; set; }
        }

        /// <summary>
        /// Holds the state for undoing a script append: the variable and its ConversionScript as it
        /// was before the append.
        /// </summary>
        public class ScriptRevert
        {
            public EIPVariable Variable { get; set; }
            public string Script { get; set; }
        }

        /// <summary>
        /// Holds the state for undoing an assembly removal. Only the assembly object is kept;
        /// UndoRemoveAssembly builds its tree node again.
        /// </summary>
        public class AssemblyRemoved
        {
            public Assembly RemovedAssembly { get; set; }
        }

        /// <summary>
        /// Holds the state for undoing a type conversion. Current is the replacement variable and
        /// Previous is the original object. The record also keeps the assembly, the assembly's tree
        /// node and the replacement's tree node, which UndoEIPVariableConversion removes.
        /// </summary>
        public class EIPVariableConversion
        {
            public EIPVariable Current { get; set; }
            public EIPVariable Previous { get; set; }
            public Assembly Assembly { get; set; }
            public TreeNode AssemblyTreeNode { get; set; }
            public TreeNode EIPVariableNode { get; set; }
        }

        /// <summary>
        /// Constrcutor
        /// </summary>
        public EIPMapForm()
        {
            // InitializeComponent must run first, because InitEIPLookupComponents adds items to
            // the tsmiAddEIPVar submenu that it creates.
            InitializeComponent();
            InitEIPLookupComponents();

            // With no active project, an empty one with empty CAN and EIP lists is installed, so
            // the tree builders below always have two lists to walk.
            if (EIPProjectController.Get().ActiveProject == null)
            {
                EIPProjectController.Get().ActiveProject = new com.callevio.joy.LibJoyEIP.eip.EIPProject();
                EIPProjectController.Get().ActiveProject.ProjectCANMessages = new List<CANMessage>();
                EIPProjectController.Get().ActiveProject.ProjectEIPMessages = new List<Assembly>();
            }

            // Typing in the script box changes no variable until this handler commits the text,
            // which happens when focus leaves the box.
            txtConversionEditor.LostFocus += new EventHandler(txtConversionEditor_LostFocus);
            // Each control gets its own undo manager, and all of them share this UndoSupervisor.
            // Handlers look a manager up by its control, for example UndoManagers[treeEIPView].
            UndoManagers.Add(treeEIPView, new UndoManager(UndoManagers));
            UndoManagers.Add(treeCANMessages, new UndoManager(UndoManagers));
            UndoManagers.Add(propEIP, new UndoManager(UndoManagers));
            UndoManagers.Add(txtConversionEditor, new UndoManager(UndoManagers));

            // Detached again in Dispose, so the controller does not keep calling a disposed form.
            EIPProjectController.Get().ActiveProjectChanged += EIPMapForm_ActiveProjectChanged;

            // Building both trees here also clears the nodes that InitializeComponent put into the
            // CAN tree.
            if (EIPProjectController.Get().ActiveProject != null)
            {
                InitTreeView(EIPProjectController.Get().ActiveProject.ProjectCANMessages);
                InitAssemblyTree(EIPProjectController.Get().ActiveProject.ProjectEIPMessages);
            }
        }

        private void txtConversionEditor_LostFocus(object sender, EventArgs e)
        {
            // Commits the editor text to the variable shown in propEIP and rebuilds its
            // dependencies. Nothing happens while an assembly is shown.
            UpdateEIPScript();
        }

        /// <summary>
        /// Rebuilds both trees from the new project's lists when the controller swaps the active
        /// project. A null project leaves the old trees in place.
        /// </summary>
        private void EIPMapForm_ActiveProjectChanged()
        {
            if (EIPProjectController.Get().ActiveProject != null)
            {
                // The event can arrive on a thread other than the UI thread. BeginInvoke queues
                // the rebuild on the UI thread without blocking the caller. The delegate reads
                // ActiveProject again when it runs, so it uses the project current at that moment.
                if (InvokeRequired)
                {
                    Action method = delegate
                    {
                        InitTreeView(EIPProjectController.Get().ActiveProject.ProjectCANMessages);
                        InitAssemblyTree(EIPProjectController.Get().ActiveProject.ProjectEIPMessages);
                    };
                    BeginInvoke(method);
                }
                else
                {
                    InitTreeView(EIPProjectController.Get().ActiveProject.ProjectCANMessages);
                    InitAssemblyTree(EIPProjectController.Get().ActiveProject.ProjectEIPMessages);
                }
            }
        }

        /// <summary>
        /// Rebuilds the CAN tree from the given list, which is either the project's full list or
        /// the filtered copy made by txtCANVariableFilter_TextChanged. A message of none of the
        /// three checked types gets no node, and each created node has its context menu cleared.
        /// </summary>
        private void InitTreeView(List<CANMessage> messages)
        {
            treeCANMessages.Nodes.Clear();

            foreach (CANMessage var in messages)
            {
                // CANMessageString is tested first and handed on as a CANMessageSingle, so string
                // messages get the same node type as single messages.
                if (var is CANMessageString)
                {
                    SingleMessageTreeNode singleMessageTreeNode = new SingleMessageTreeNode((CANMessageSingle)(var as CANMessageString), null);
                    singleMessageTreeNode.ContextMenuStrip = null;
                    treeCANMessages.Nodes.Add(singleMessageTreeNode);
                }
                else if (var is CANMessageSingle)
                {
                    SingleMessageTreeNode singleMessageTreeNode = new SingleMessageTreeNode(var as CANMessageSingle, null);
                    singleMessageTreeNode.ContextMenuStrip = null;
                    treeCANMessages.Nodes.Add(singleMessageTreeNode);
                }
                else if (var is CANMessageMulti)
                {
                    MultiMessageTreeNode multiMessageTreeNode = new MultiMessageTreeNode(var as CANMessageMulti, null, null);
                    multiMessageTreeNode.ContextMenuStrip = null;
                    treeCANMessages.Nodes.Add(multiMessageTreeNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the EIP tree with one node per assembly and one child per variable, in list
        /// order. Each node carries the context menu that the right-click handlers and menu items
        /// rely on. Every assembly is treated as an ImplicitAssembly.
        /// </summary>
        private void InitAssemblyTree(List<Assembly> assemblies)
        {
            treeEIPView.Nodes.Clear();
            foreach (Assembly assembly in assemblies)
            {
                var imlicitNode = new TreeNodeImplicitAssembly(assembly as ImplicitAssembly);
                imlicitNode.ContextMenuStrip = ctxAssembly;
                treeEIPView.Nodes.Add(imlicitNode);

                foreach (var variable in assembly as ImplicitAssembly)
                {
                    var treenode = new EIPVariableTreeNode(variable);
                    treenode.ContextMenuStrip = ctxEIPVariable;
                    imlicitNode.Nodes.Add(treenode);
                }
            }
        }

        /// <summary>
        /// Chooses a StartBit for newEIPVar inside the assembly, appends the variable to the list,
        /// and returns true on every path. The list is first sorted in place by StartBit, so the
        /// assembly's order changes as a side effect, and the new variable ends up last whatever
        /// its start bit. The first free slot that is large enough wins: before the first variable,
        /// in a gap between neighbours, or after the highest end seen. RestrictOnByteBoundry
        /// chooses the branch that keeps non-Boolean starts on multiples of 8.
        /// </summary>
        private bool PackMessageVariable(Assembly variables, EIPVariable newEIPVar)
        {
            variables.Sort(new SortEIPVariables());
            var maxPos = 0;
            var varLen = newEIPVar.VariableSize;

            if (!Configuration.Instance.Config.RestrictOnByteBoundry)
            {
                // For example, take variables at bit 0 (size 8) and bit 16 (size 16) and a new
                // size of 8. At cv 0 maxPos becomes 8; at cv 1 the gap 16 - 0 - 8 = 8 fits, so the
                // variable starts at 8. A new size of 16 does not fit the gap, so maxPos moves to
                // 16 + 16 = 32 and the variable starts at 32.
                for (var cv = 0; cv < variables.Count; cv++)
                {
                    var currentVar = variables[cv];
                    var currentVarLen = currentVar.VariableSize;
                    // This case only applies when nothing starts at bit 0: the new variable takes
                    // bit 0 if it fits entirely before the first start bit. If it does not fit,
                    // the loop falls through to the maxPos update below.
                    if (cv == 0 && currentVar.StartBit > 0)
                    {
                        // First variable first slot
                        if (varLen <= currentVar.StartBit)
                        {
                            Console.WriteLine("Squezz in here...");
                            maxPos = 0;
                            break;
                        }
                    }
                    else if (cv > 0)
                    {
                        // Between, first check for inbetweeners
                        EIPVariable priorVar = variables[cv - 1];
                        int priorVarLen = priorVar.VariableSize;
                        // A gap exists only when the previous variable ends at or before the
                        // current start, so overlapping neighbours offer no slot. The free width
                        // is the current start minus the previous end.
                        if (priorVar.StartBit + priorVarLen <= currentVar.StartBit)
                        {
                            if (varLen <= (currentVar.StartBit - priorVar.StartBit - priorVarLen))
                            {
                                maxPos = priorVar.StartBit + priorVarLen;
                                Console.WriteLine("Inbetweener at {0}...", maxPos);
                                break;
                            }
                        }
                    }

                    Console.WriteLine("Variable: {0}, Starts: {1}, Size: {2}, Highest {3}", currentVar.VariableName, currentVar.StartBit, currentVarLen, maxPos);

                    // Set properties based on last variable in list
                    if (maxPos <= currentVar.StartBit)
                    {
                        maxPos = currentVar.StartBit + currentVarLen;
                        Console.WriteLine("New variable starts at {0}", maxPos);
                    }
                }

                newEIPVar.StartBit = maxPos;
                variables.Add(newEIPVar);
                return true;
            }
            else
            {
                // For example, take A at bit 0 (size 4), B at bit 8 (size 8) and a new non-Boolean
                // of size 16. At cv 0 maxPos becomes 4 and is rounded up to 8. At cv 1 the gap 8 -
                // 0 - 4 = 4 is too small, so maxPos becomes 16 and the variable starts at 16. A
                // new size of 4 would fit the gap, but its start of 4 is not a multiple of 8, so
                // it also lands at 16.
                for (int cv = 0; cv < variables.Count; cv++)
                {
                    var currentVar = variables[cv];
                    var currentVarLen = currentVar.VariableSize;
                    // At cv 0 maxPos is still 0, so the alignment test holds, and bit 0 is taken
                    // when the new variable fits before the first start bit.
                    if (cv == 0 && currentVar.StartBit > 0 && ((maxPos & 0x07) == 0))
                    {
                        // First variable first slot
                        if (varLen <= currentVar.StartBit)
                        {
                            Console.WriteLine("Squezz in here...");
                            maxPos = 0;
                            break;
                        }
                    }
                    else if (cv > 0)
                    {
                        // Between, first check for inbetweeners
                        EIPVariable priorVar = variables[cv - 1];
                        int priorVarLen = priorVar.VariableSize;
                        if (priorVar.StartBit + priorVarLen <= currentVar.StartBit)
                        {
                            if (varLen <= (currentVar.StartBit - priorVar.StartBit - priorVarLen))
                            {
                                maxPos = priorVar.StartBit + priorVarLen;
                                // A gap whose start is not byte aligned is rejected. maxPos keeps
                                // the gap start only until the end-of-variable update below moves
                                // it past the current variable.
                                if ((maxPos % 8) == 0)
                                {
                                    Console.WriteLine("Inbetweener at {0}...", maxPos);
                                    break;
                                }
                            }
                        }
                    }

                    Console.WriteLine("Variable: {0}, Starts: {1}, Size: {2}, Highest {3}", currentVar.VariableName, currentVar.StartBit, currentVarLen, maxPos);

                    // Set properties based on last variable in list
                    if (maxPos <= currentVar.StartBit)
                    {
                        maxPos = currentVar.StartBit + currentVarLen;
                        // Rounding depends on the new variable's type, not the current one's. An
                        // end of 13 becomes 13 + (8 - 5) = 16, while a new Boolean may start
                        // directly at 13. The mask 0x07 gives the same remainder as % 8 for these
                        // non-negative positions.
                        if (newEIPVar.VariableType != EIPVariableType.BOOLEAN && ((maxPos & 0x07) != 0))
                        {
                            maxPos = maxPos + (8 - (maxPos % 8));
                        }
                        Console.WriteLine("New variable starts at {0}", maxPos);
                    }
                }

                newEIPVar.StartBit = maxPos;
                variables.Add(newEIPVar);
                return true;
            }
        }

        private void AddEIPSelectedVariable()
        {
            if (treeCANMessages.SelectedNode is VariableTreeNode)
            {
                var varTreeNode = treeCANMessages.SelectedNode as VariableTreeNode;
                if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
                {
                    if (varTreeNode.CANMessageVariable.Variable == CANSegment.Segment)
                        return;
                    var eipAssembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                    var tp = EIPVariableType.FromCANVariableType(varTreeNode.CANMessageVariable.Variable.VariableType, varTreeNode.CANMessageVariable.Variable.VariableSize);
                    AddEIPVariable(tp, varTreeNode.CANMessageVariable.Variable);
                }
                else if (treeEIPView.SelectedNode is EIPVariableTreeNode)
                {
                    var varTreeNode2 = treeEIPView.SelectedNode as EIPVariableTreeNode;
                    var variable = varTreeNode2.Variable;
                    variable.ConversionScript += "{" + varTreeNode.CANMessageVariable.Variable.VariableName + "}";
                    txtConversionEditor.Text = variable.ConversionScript;
                    UpdateEIPScript();
                }
            }
        }

        /// <summary>
        /// Creates an EIP variable of the given type in the assembly selected in the EIP tree and
        /// adds it to both the list and the tree. The selected node must be an assembly node. That
        /// holds when the assembly context menu is used, since a right click selects the clicked
        /// node. With basedon null the variable gets a generated name; otherwise it mirrors that
        /// CAN variable.
        /// </summary>
        private EIPVariable AddEIPVariable(EIPVariableType type, CANVariable basedon)
        {
            var selectedAssembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;

            var variable = new EIPVariable(type);

            // Counts existing names that begin with "NewVar_" plus the type's string form, and the
            // count becomes the suffix of the generated name. With two such names present, the new
            // name ends in "_2".
            var cnt = 0;
            var cmp = "NewVar_" + type.ToString();
            foreach (var vLp in selectedAssembly)
            {
                if (vLp.VariableName.StartsWith(cmp))
                    ++cnt;
            }

            // Mirrors the CAN variable: same name, a script that simply reads it as {name}, and a
            // dependency on it. The size is copied only for CAN strings; other types keep the size
            // left by new EIPVariable(type).
            if (basedon != null)
            {
                variable.VariableName = basedon.VariableName;
                variable.ConversionScript = "{" + basedon.VariableName + "}";
                if (basedon.VariableType == CANVariableType.STRING)
                {
                    variable.VariableSize = basedon.VariableSize;
                }
                variable.AddDependentVariable(basedon);
            }
            else
            {
                variable.VariableName = "NewVar_" + type.ToString() + "_" + cnt;
            }

            // Names must be unique within an assembly. On a duplicate only the message box
            // appears, yet the unadded variable is still returned. When that add is later undone,
            // RemoveEIPVariable finds no reference to it and changes nothing.
            if (selectedAssembly.Contains(variable, new EIPVariableComparator()) == false)
            {
                var ok = PackMessageVariable(selectedAssembly, variable);
                if (ok)
                {
                    // The grid switches to the assembly itself, not to the new variable.
                    propEIP.SelectedObject = selectedAssembly;
                }

                // Add entry to tree view
                var tempTreeNode = new EIPVariableTreeNode(variable);
                tempTreeNode.ContextMenuStrip = ctxEIPVariable;
                treeEIPView.SelectedNode.Nodes.Add(tempTreeNode);

                // Expand Tree if needed
                if (treeEIPView.SelectedNode.IsExpanded == false)
                {
                    treeEIPView.SelectedNode.Expand();
                }

                // Tells the controller the selection changed and flags the project as unsaved.
                EIPProjectController.Get().NotifySelectedTreeNodeChanged(treeEIPView.SelectedNode);
                EIPProjectController.Get().SaveRequired = true;
            }
            else
            {
                MessageBox.Show("Variable already present in assembly");
            }

            return variable;
        }

        /// <summary>
        /// This is the undo step for a variable removal. It puts the recorded variable back into
        /// its recorded assembly and under its recorded tree node, not under the current selection.
        /// Because it goes through PackMessageVariable, the variable gets a newly packed StartBit,
        /// which can differ from the one it had before removal. If the name is now taken, it shows
        /// a message box and returns false.
        /// </summary>
        private bool AddEIPVariable(EIPVariableRemoval variable)
        {
            var result = false;
            var selectedAssembly = variable.Assembly as ImplicitAssembly;

            if (selectedAssembly.Contains(variable.Variable, new EIPVariableComparator()) == false)
            {
                PackMessageVariable(selectedAssembly, variable.Variable);

                // Add entry to tree view
                var tempTreeNode = new EIPVariableTreeNode(variable.Variable);
                tempTreeNode.ContextMenuStrip = ctxEIPVariable;
                variable.AssemblyTreeNode.Nodes.Add(tempTreeNode);

                // Expand Tree if needed
                if (variable.AssemblyTreeNode.IsExpanded == false)
                {
                    variable.AssemblyTreeNode.Expand();
                }

                EIPProjectController.Get().NotifySelectedTreeNodeChanged(treeEIPView.SelectedNode);
                EIPProjectController.Get().SaveRequired = true;
                result = true;
            }
            else
            {
                MessageBox.Show("Variable already present in assembly");
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the CAN tree to show only variables whose name contains the filter text;
        /// string.Contains is ordinal and case-sensitive. Empty text shows the project's full list.
        /// Only messages that are CANMessageSingle instances are searched.
        /// </summary>
        private void txtCANVariableFilter_TextChanged(object sender, EventArgs e)
        {
            var srcMessages = EIPProjectController.Get().ActiveProject.ProjectCANMessages;
            var msgs = new List<CANMessage>();
            if (String.IsNullOrEmpty(txtCANVariableFilter.Text))
            {
                msgs = srcMessages;
            }
            else
            {
                foreach (var m in srcMessages)
                {
                    if (m is CANMessageSingle)
                    {
                        var cms = m as CANMessageSingle;
                        CANMessageSingle cms2 = null;
                        foreach (var v in cms.MessageVariables)
                        {
                            if (v.Variable.VariableName.Contains(txtCANVariableFilter.Text))
                            {
                                // Each message with at least one hit gets one new CANMessageSingle
                                // holding its id, name, description and only the matching variable
                                // entries.
                                if (cms2 == null)
                                {
                                    cms2 = new CANMessageSingle();
                                    cms2.CANMessageId = m.CANMessageId;
                                    cms2.MessageName = m.MessageName;
                                    cms2.MessageDescription = m.MessageDescription;
                                    msgs.Add(cms2);
                                }
                                cms2.MessageVariables.Add(v);
                            }
                        }
                    }
                }
            }

            InitTreeView(msgs);
            // BeginUpdate and EndUpdate suspend repainting while ExpandAll opens every node, so
            // the tree is drawn once.
            treeCANMessages.BeginUpdate();
            treeCANMessages.ExpandAll();
            treeCANMessages.EndUpdate();
        }

        private void btnNewImplicitAssembly_Click(object sender, EventArgs e)
        {
            IUndoAction action = new AddEIPAssembly(treeEIPView, ctxAssembly);
            UndoManagers[treeEIPView].Do(action);
        }

        /// <summary>
        /// Shows the selected object in propEIP and loads the script box. Assemblies have no
        /// script, so the box is cleared and disabled for them. For a variable, propEIP is set
        /// first because UpdateEIPScript reads its target from propEIP.SelectedObject. The box then
        /// equals the stored script, so that call only rebuilds dependencies and does not flag a
        /// save.
        /// </summary>
        private void treeEIPView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                propEIP.SelectedObject = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                txtConversionEditor.Text = "";
                txtConversionEditor.Enabled = false;
            }
            else if (treeEIPView.SelectedNode is EIPVariableTreeNode)
            {
                propEIP.SelectedObject = (treeEIPView.SelectedNode as EIPVariableTreeNode).Variable;
                txtConversionEditor.Text = (treeEIPView.SelectedNode as EIPVariableTreeNode).Variable.ConversionScript;
                txtConversionEditor.Enabled = true;
                UpdateEIPScript();
            }
        }

        /// <summary>
        /// This is the undo step for adding a variable. It finds the variable by reference, not by
        /// name, and removes its node from every assembly node and the object from every project
        /// assembly that holds it. Nothing changes when no list holds the reference.
        /// </summary>
        private void RemoveEIPVariable(EIPVariable var)
        {
            foreach (var node in treeEIPView.Nodes)
            {
                var treeNode = node as TreeNode;
                if (treeNode is TreeNodeImplicitAssembly)
                {
                    foreach (var subNode in treeNode.Nodes)
                    {
                        if ((subNode is EIPVariableTreeNode) && ((subNode as EIPVariableTreeNode).Variable == var))
                        {
                            (subNode as TreeNode ).Remove();
                        }
                    }
                }
            }

            // Matching lists are collected first and changed afterwards, because removing from a
            // list inside the foreach over that same list would break the enumeration.
            var removedLists = new List<Assembly>();
            foreach (var eipVar in EIPProjectController.Get().ActiveProject.ProjectEIPMessages)
            {
                var varlist = eipVar as ImplicitAssembly;
                foreach (var listVar in varlist)
                {
                    if (var == listVar)
                    {
                        removedLists.Add(varlist);
                        break;
                    }
                }
            }

            foreach (var varlist in removedLists)
            {
                varlist.Remove(var);
            }
        }

        /// <summary>
        /// This is the Do step for adding the selected CAN variable; it returns null when no CAN
        /// variable node is selected. It expects an assembly node to be selected in the EIP tree,
        /// which HandleRequestAddEIPVariable checks before calling. The EIP type comes from the CAN
        /// variable's type and size through EIPVariableType.FromCANVariableType.
        /// </summary>
        private EIPVariable AddEIPVariable()
        {
            EIPVariable retVar = null;
            VariableTreeNode selectedTreeNode = treeCANMessages.SelectedNode as VariableTreeNode;
            if (selectedTreeNode != null)
            {
                var selectedAssembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                retVar = AddEIPVariable(EIPVariableType.FromCANVariableType(selectedTreeNode.CANMessageVariable.Variable.VariableType, selectedTreeNode.CANMessageVariable.Variable.VariableSize), selectedTreeNode.CANMessageVariable.Variable);
            }

            return retVar;
        }

        /// <summary>
        /// This is the Do step for removing the selected EIP variable. It records the variable, the
        /// parent node and the assembly before detaching, since the parent can no longer be reached
        /// from the node once it is removed. It returns null when the selected node is not a
        /// variable node.
        /// </summary>
        private EIPVariableRemoval RemoveEIPVariable()
        {
            EIPVariableRemoval removeVar = null;
            if (treeEIPView.SelectedNode is EIPVariableTreeNode)
            {
                removeVar = new EIPVariableRemoval();
                EIPVariableTreeNode varTreeNode = treeEIPView.SelectedNode as EIPVariableTreeNode;
                removeVar.Variable = varTreeNode.Variable;
                removeVar.AssemblyTreeNode = varTreeNode.Parent;
                removeVar.Assembly = (varTreeNode.Parent as TreeNodeImplicitAssembly).TreeAssembly;
                (varTreeNode.Parent as TreeNodeImplicitAssembly).TreeAssembly.Remove(removeVar.Variable);
                treeEIPView.SelectedNode.Remove();
            }
            return removeVar;
        }

        /// <summary>
        /// Adapts AddEIPVariable(EIPVariableRemoval) to the Action shape the undo action takes; the
        /// bool result is dropped.
        /// </summary>
        private void UndoRemoveEIPVariable(EIPVariableRemoval var)
        {
            AddEIPVariable(var);
        }

        /// <summary>
        /// This is the Do step for removing the selected assembly from the project list and the
        /// tree. It returns null unless an assembly node is selected.
        /// </summary>
        private EIPMapForm.AssemblyRemoved RemoveAssembly()
        {
            AssemblyRemoved removeAssembly = null;
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                removeAssembly = new AssemblyRemoved();
                removeAssembly.RemovedAssembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                if ((EIPProjectController.Get().ActiveProject != null) &&
                    (EIPProjectController.Get().ActiveProject.ProjectEIPMessages != null))
                {
                    // The project list is changed only when both the project and the list exist;
                    // the tree node is removed either way.
                    EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Remove(removeAssembly.RemovedAssembly);
                }

                (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).Remove();
            }
            return removeAssembly;
        }

        /// <summary>
        /// This is the undo step for an assembly removal. It appends the assembly to the end of the
        /// project list and adds a rebuilt node at the end of the tree, so the assembly can
        /// reappear in a different position. Its variables are the same objects and get fresh child
        /// nodes. A null record, which RemoveAssembly returns when the selection is not an
        /// assembly, does nothing.
        /// </summary>
        private void UndoRemoveAssembly(AssemblyRemoved removed)
        {
            if ((removed != null) && (removed.RemovedAssembly != null))
            {
                EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(removed.RemovedAssembly);
                TreeNode newAssemblyNode = new TreeNodeImplicitAssembly(removed.RemovedAssembly as ImplicitAssembly);
                newAssemblyNode.ContextMenuStrip = ctxAssembly;
                // The cast works because assemblies are lists of EIPVariable; child nodes follow
                // list order.
                foreach (var variable in (List<EIPVariable>)removed.RemovedAssembly)
                {
                    var treenode = new EIPVariableTreeNode(variable);
                    treenode.ContextMenuStrip = ctxEIPVariable;
                    newAssemblyNode.Nodes.Add(treenode);
                }
                treeEIPView.Nodes.Add(newAssemblyNode);

                if (newAssemblyNode.IsExpanded == false)
                {
                    newAssemblyNode.Expand();
                }
                EIPProjectController.Get().NotifySelectedTreeNodeChanged(newAssemblyNode);
            }
        }

        /// <summary>
        /// This is the Do step for the second way of adding a CAN variable: it appends "{name}" to
        /// the selected EIP variable's script and keeps the old script for undo. It returns null
        /// unless each tree has a variable selected. For example, script "{a} * 2" with CAN
        /// variable b selected becomes "{a} * 2{b}", and UpdateEIPScript then adds b as a
        /// dependency.
        /// </summary>
        private ScriptRevert ScriptEIPVariable()
        {
            ScriptRevert scriptRevert = null;
            var selectedTreeNode = treeCANMessages.SelectedNode as VariableTreeNode;
            var selectedEIPVariable = treeEIPView.SelectedNode as EIPVariableTreeNode;
            if ((treeEIPView.SelectedNode is EIPVariableTreeNode) &&
                selectedEIPVariable != null &&
                selectedTreeNode != null)
            {
                scriptRevert = new ScriptRevert();
                scriptRevert.Variable = (treeEIPView.SelectedNode as EIPVariableTreeNode).Variable;
                scriptRevert.Script = scriptRevert.Variable.ConversionScript;
                scriptRevert.Variable.ConversionScript += "{" + selectedTreeNode.CANMessageVariable.Variable.VariableName + "}";
                txtConversionEditor.Text = scriptRevert.Variable.ConversionScript;
                UpdateEIPScript();
            }
            return scriptRevert;
        }

        /// <summary>
        /// This is the undo step for a script append and puts back the saved script. The editor is
        /// refreshed only while this variable is still the one shown in propEIP, so another
        /// variable's text in the box is left alone.
        /// </summary>
        private void RemoveEIPVariableScript(ScriptRevert var)
        {
            var.Variable.ConversionScript = var.Script;
            if (propEIP.SelectedObject == var.Variable)
            {
                txtConversionEditor.Text = var.Variable.ConversionScript;
                UpdateEIPScript();
            }
        }

        /// <summary>
        /// The add button and double clicks on the CAN tree share this handler. With an assembly
        /// selected in the EIP tree, it adds a new EIP variable; with an EIP variable selected, it
        /// appends a reference to that variable's script. A CAN variable equal to
        /// CANSegment.Segment is never added as a variable. Both actions are recorded on the CAN
        /// tree's undo manager, so Ctrl+Z in the CAN tree reverts them.
        /// </summary>
        protected void HandleRequestAddEIPVariable()
        {
            if (treeCANMessages.SelectedNode is VariableTreeNode)
            {
                var varTreeNode = treeCANMessages.SelectedNode as VariableTreeNode;
                if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
                {
                    if (varTreeNode.CANMessageVariable.Variable == CANSegment.Segment)
                        return;
                    UndoManagers[treeCANMessages].Do(new RemoveEIPVariable(new UndoAbleAction(AddEIPVariable), new Action<EIPVariable>(RemoveEIPVariable)));
                } 
                else if (treeEIPView.SelectedNode is EIPVariableTreeNode)
                {
                    UndoManagers[treeCANMessages].Do(new RedoEIPVariableScript(new UndoAbleAction(ScriptEIPVariable), new Action<ScriptRevert>(RemoveEIPVariableScript)));
                }
            }
        }

        private void btnAddCANVariable_Click(object sender, EventArgs e)
        {
            HandleRequestAddEIPVariable();
        }

        private void treeCANMessages_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            HandleRequestAddEIPVariable();
        }

        private void tsmiCANTreeExpand_Click(object sender, EventArgs e)
        {
            treeCANMessages.ExpandAll();
        }

        private void tsmiCANTreeCloseAll_Click(object sender, EventArgs e)
        {
            treeCANMessages.CollapseAll();
        }

        /// <summary>
        /// InitializeComponent wires this overload to the tree's DoubleClick event.
        /// </summary>
        private void treeCANMessages_NodeMouseDoubleClick(object sender, EventArgs e)
        {
            HandleRequestAddEIPVariable();
        }

        private void treeEIPView_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Reports every clicked node to the controller. A right click also selects the node, so
        /// context menu items, which all work on SelectedNode, act on the node under the mouse.
        /// </summary>
        private void treeEIPView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            EIPProjectController.Get().NotifySelectedTreeNodeChanged(e.Node);
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                var tw = sender as TreeView;
                tw.SelectedNode = e.Node;
            }
        }

        private void tsmiEIPVariableRemove_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new UndoRemoveEIPVariable(new UndoAbleAction(RemoveEIPVariable), new Action<EIPVariableRemoval>(UndoRemoveEIPVariable)));
        }

        private void tsmiAssemblyRemove_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new UndoRemoveAssembly(new UndoAbleAction(RemoveAssembly), new Action<AssemblyRemoved>(UndoRemoveAssembly)));
        }

        /// <summary>
        /// Sets GetSingleEnabled on every variable of the selected assembly and ignores other
        /// selections. No undo action is recorded.
        /// </summary>
        private void activeGetSingleOnAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                var impAss = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                foreach (var v in impAss)
                {
                    v.GetSingleEnabled = true;
                }
            }
        }

        private void deactivateGetSingleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                var impAss = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                foreach (var v in impAss)
                {
                    v.GetSingleEnabled = false;
                }
            }
        }

        private void tsmiAddEIPVar_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the clicked CAN object in propCAN, which InitializeComponent creates disabled, so
        /// the grid only displays it. Message nodes show the message, variable nodes show the
        /// variable entry rather than the inner CANVariable, and segment nodes show the segment.
        /// </summary>
        private void HandleNodeSelected(TreeNode node)
        {
            Console.WriteLine("Selected {0}", node.Name);
            if (node is SingleMessageTreeNode)
            {
                Console.WriteLine("SingleMessageTreeNode clicked");
                SingleMessageTreeNode smtn = node as SingleMessageTreeNode;
                propCAN.SelectedObject = smtn.CANMessage;
            }
            else if (node is MultiMessageTreeNode)
            {
                Console.WriteLine("MultiMessageTreeNode clicked");
                MultiMessageTreeNode mmtn = node as MultiMessageTreeNode;
                propCAN.SelectedObject = mmtn.CANMessage;
            }
            else if (node is VariableTreeNode)
            {
                Console.WriteLine("VariableTreeNode clicked");
                VariableTreeNode vtn = node as VariableTreeNode;
                Console.WriteLine("Click variable ref {0}", vtn.CANMessageVariable.Variable);
                propCAN.SelectedObject = vtn.CANMessageVariable;
            }
            else if (node is SegmentTreeNode)
            {
                Console.WriteLine("SegmentTreeNode clicked");
                SegmentTreeNode vtn = node as SegmentTreeNode;
                propCAN.SelectedObject = vtn.CANMessageSegment;
            }
            propCAN.ExpandAllGridItems();
        }

        private void treeCANMessages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            HandleNodeSelected(treeCANMessages.SelectedNode);
        }

        private void EIPMapForm_Load(object sender, EventArgs e)
        {
            // Load comes again when the docking panel re-creates the window; attach only once.
            EIPProjectController.Get().AddAssemblyPressed -= EIPMapForm_AddAssemblyPressed;
            EIPProjectController.Get().UndoAction -= EIPMapForm_UndoAction;
            EIPProjectController.Get().ShortcutKeyPressed -= EIPMapForm_ShortcutKeyPressed;
            EIPProjectController.Get().AddAssemblyPressed += EIPMapForm_AddAssemblyPressed;
            EIPProjectController.Get().UndoAction += EIPMapForm_UndoAction;
            EIPProjectController.Get().ShortcutKeyPressed += EIPMapForm_ShortcutKeyPressed;
        }

        /// <summary>
        /// Shared shortcut handler raised by the project controller. Only the activated form
        /// (the one holding the focus: the docking panel does not track activation under Mono)
        /// reacts, so several open mapping forms do not all act on one key press.
        /// </summary>
        private void EIPMapForm_ShortcutKeyPressed()
        {
            if (!IsActivated && !ContainsFocus)
                return;

            // With the EIP tree focused, Ctrl+A adds an assembly and Ctrl+Z undoes the EIP tree's
            // last action. Key state comes from the controller's KeyBoard object, not from event
            // arguments.
            if (treeEIPView.Focused)
            {
                if (EIPProjectController.Get().KeyBoard.IsCtrlPressed())
                {
                    if (EIPProjectController.Get().KeyBoard.IsKeyPressed(Keys.A))
                    {
                        // CTRL_A
                        if (treeCANMessages.Focused || treeEIPView.Focused)
                        {
                            Console.WriteLine("Ctrl-A Pressed");
                            IUndoAction action = new AddEIPAssembly(treeEIPView, ctxAssembly);
                            UndoManagers[treeEIPView].Do(action);
                        }
                    }
                    else if (EIPProjectController.Get().KeyBoard.IsKeyPressed(Keys.Z))
                    {
                        // CTRL_Z
                        if (treeCANMessages.Focused || treeEIPView.Focused)
                        {
                            UndoManagers[treeEIPView].Undo();
                        }
                    }
                }
            }
            else
            {
                if (propEIP.Focused)
                {
                    // Does nothing right now so other objects can handle their own key press event.
                    return;
                }
                else if (txtConversionEditor.Focused)
                {
                    // Text editing box, nothing to do here
                    return;
                }
                else if (treeCANMessages.Focused && EIPProjectController.Get().KeyBoard.IsCtrlPressed())
                {
                    // In the CAN tree Ctrl+A is ignored. Ctrl+Z undoes the CAN tree's manager,
                    // which holds the variable adds and script appends made by
                    // HandleRequestAddEIPVariable.
                    if (EIPProjectController.Get().KeyBoard.IsKeyPressed(Keys.A))
                    {
                        // NO-OP
                        return;
                    }
                    else if (EIPProjectController.Get().KeyBoard.IsKeyPressed(Keys.Z))
                    {
                        UndoManagers[treeCANMessages].Undo();
                    }
                }
            }
        }

        /// <summary>
        /// Handles an undo raised by the controller. It acts only while one of the trees has focus
        /// and always uses the EIP tree's manager, even when the CAN tree has focus.
        /// </summary>
        private void EIPMapForm_UndoAction()
        {
            if (treeCANMessages.Focused || treeEIPView.Focused)
            {
                UndoManagers[treeEIPView].Undo();
            }
        }

        /// <summary>
        /// Handles an add request raised by the controller and adds an assembly through the EIP
        /// tree's undo manager, whatever has focus.
        /// </summary>
        private void EIPMapForm_AddAssemblyPressed()
        {
            IUndoAction action = new AddEIPAssembly(treeEIPView, ctxAssembly);
            UndoManagers[treeEIPView].Do(action);
        }

        private void txtConversionEditor_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Maps each {name} found in a script to the project's CAN variable of that name, or to
        /// null when none matches. Repeated names produce one entry. The search for a name stops at
        /// the first message holding it, so when a name appears in two messages, the first in
        /// project order wins.
        /// </summary>
        private Dictionary<string, CANVariable> GetScriptedCANVariables(MatchCollection collection)
        {
            var dict = new Dictionary<string, CANVariable>();
            for (var i = 0; i < collection.Count; i++)
            {
                // Trim strips every leading and trailing brace, so "{speed}" gives "speed". The
                // lazy pattern makes "{a}+{b}" two matches rather than one, and '.' does not cross
                // a newline.
                string searchfor = collection[i].Value.Trim(new[] { '{', '}' });

                // The null entry stays when no variable is found, and UpdateEIPScript skips such
                // entries.
                if (!dict.ContainsKey(searchfor))
                    dict.Add(searchfor, null);

                var found = false;
                foreach (var message in EIPProjectController.Get().ActiveProject.ProjectCANMessages)
                {
                    if (message is CANMessageSingle)
                    {
                        var single = message as CANMessageSingle;
                        foreach (var variable in single.MessageVariables)
                        {
                            if (variable.Variable.VariableName == searchfor)
                            {
                                Console.WriteLine("Found matching can variable");
                                dict[searchfor] = variable.Variable;
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (message is CANMessageMulti)
                    {
                        var multi = message as CANMessageMulti;
                        var foundMulti = false;
                        // foundMulti ends the segment loop as well as the variable loop, and found
                        // then ends the message loop below.
                        foreach (var segment in multi.MessageSegments)
                        {
                            foreach (var variable in segment.MessageVariables)
                            {
                                if (variable.Variable.VariableName == searchfor)
                                {
                                    Console.WriteLine("Found matching can variable");
                                    dict[searchfor] = variable.Variable;
                                    found = true;
                                    foundMulti = true;
                                    break;
                                }
                            }
                            if (foundMulti)
                            {
                                break;
                            }
                        }
                    }
                    else if (message is CANMessageString)
                    {
                        var single = message as CANMessageString;
                        foreach (var variable in single.MessageVariables)
                        {
                            if (variable.Variable.VariableName == searchfor)
                            {
                                Console.WriteLine("Found matching can variable");
                                dict[searchfor] = variable.Variable;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (found)
                        break;

                }
            }
            return dict;
        }

        /// <summary>
        /// Takes the editor text as the selected variable's script and makes the CAN variables
        /// the script names ({name}) its dependencies.
        /// </summary>
        private void UpdateEIPScript()
        {
            EIPVariable variable = propEIP.SelectedObject as EIPVariable;
            if (variable == null)
                return;

            // The project is flagged unsaved only when the text actually changed; running again
            // with the same text just rebuilds dependencies.
            if (variable.ConversionScript != txtConversionEditor.Text)
            {
                variable.ConversionScript = txtConversionEditor.Text;
                EIPProjectController.Get().SaveRequired = true;
            }
            // Dependencies are cleared and rebuilt from the script every time. A name removed from
            // the script drops out, and a name with no CAN variable adds nothing. A null script is
            // scanned as empty.
            variable.ClearDepedentVariables();
            foreach (var scripted in GetScriptedCANVariables(varnames.Matches(variable.ConversionScript ?? "")))
            {
                if (scripted.Value != null)
                    variable.AddDependentVariable(scripted.Value);
            }
            // Refresh makes the grid show the new script and dependency list.
            propEIP.Refresh();
        }

        private void txtConversionEditor_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Appends the three lookup-type items to the Add Variable submenu, after the items
        /// InitializeComponent placed there, and wires their Click handlers.
        /// </summary>
        private void InitEIPLookupComponents()
        {
            this.tsmiAddEIPVarLookupString = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarLookupUInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarLookupSeverity = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiAddEIPVarLookupString,
                this.tsmiAddEIPVarLookupUInt16,
                this.tsmiAddEIPVarLookupSeverity});

            // 
            // tsmiAddEIPVarLookupString
            // 
            this.tsmiAddEIPVarLookupString.Name = "tsmiAddEIPVarLookupString";
            this.tsmiAddEIPVarLookupString.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddEIPVarLookupString.Text = "EIPLookupString";
            this.tsmiAddEIPVarLookupString.Click += new System.EventHandler(this.tsmiAddEIPVarLookupString_Click);
            // 
            // tsmiAddEIPVarLookupUInt16
            // 
            this.tsmiAddEIPVarLookupUInt16.Name = "tsmiAddEIPVarLookupUInt16";
            this.tsmiAddEIPVarLookupUInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddEIPVarLookupUInt16.Text = "EIPLookupUInt16";
            this.tsmiAddEIPVarLookupUInt16.Click += new System.EventHandler(this.tsmiAddEIPVarLookupUInt16_Click);
            // 
            // tsmiAddEIPVarLookupSeverity
            // 
            this.tsmiAddEIPVarLookupSeverity.Name = "tsmiAddEIPVarLookupSeverity";
            this.tsmiAddEIPVarLookupSeverity.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddEIPVarLookupSeverity.Text = "EIPLookupSeverity";
            this.tsmiAddEIPVarLookupSeverity.Click += new System.EventHandler(this.tsmiAddEIPVarLookupSeverity_Click);

        }

        /// <summary>
        /// Every add-variable menu handler calls AddEIPVariable with no CAN basis. These adds
        /// bypass the undo managers and require an assembly node to be selected.
        /// </summary>
        private void tsmiAddEIPVarLookupSeverity_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.LOOKUPSEVERITY, null);
        }

        private void tsmiAddEIPVarLookupUInt16_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.LOOKUPUINT16, null);
        }

        private void tsmiAddEIPVarLookupString_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.LOOKUPSTRING, null);
        }

        private void tsmiAddEIPVarUInt8_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.UINT8, null);
        }

        private void tsmiAddEIPVarInt8_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.INT8, null);
        }

        private void tsmiAddEIPVarUInt16_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.UINT16, null);
        }

        private void tsmiAddEIPVarInt16_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.INT16, null);
        }

        private void tsmiAddEIPVarUInt32_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.UINT32, null);
        }

        private void tsmiAddEIPVarInt32_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.INT32, null);
        }

        private void tsmiAddEIPVarFloat32_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.FLOAT32, null);
        }

        private void tsmiAddEIPVarString_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.STRING, null);
        }

        /// <summary>
        /// A right click selects the node, which raises AfterSelect and so updates propCAN.
        /// </summary>
        private void treeCANMessages_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                var treeView = sender as TreeView;
                treeView.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// At form level, Ctrl+A adds an assembly and Ctrl+Z undoes the EIP tree's manager, with no
        /// focus check.
        /// </summary>
        private void EIPMapForm_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key pressed on form");
            if (e.Control)
            {
                if (e.KeyCode == Keys.A)
                {
                    // Add new EIP Assembly
                    IUndoAction action = new AddEIPAssembly(treeEIPView, ctxAssembly);
                    UndoManagers[treeEIPView].Do(action);
                }
                else if (e.KeyCode == Keys.Z)
                {
                    UndoManagers[treeEIPView].Undo();
                }
            }
        }

        private void EIPMapForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("Key pressed");
        }

        /// <summary>
        /// Returning false without calling the base skips the base class's command-key processing
        /// for this form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            return false;
        }

        /// <summary>
        /// Sorts the selected assembly by name in place and rebuilds its child nodes to match. The
        /// selected node must be an assembly node. BeginUpdate and EndUpdate keep the tree from
        /// repainting once per node.
        /// </summary>
        private void tsmiSortAssVarByName_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode != null)
            {

                var assembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                ((List<EIPVariable>)assembly).Sort(new SortEIPVariablesByName());
                treeEIPView.BeginUpdate();
                treeEIPView.SelectedNode.Nodes.Clear();
                foreach (var variable in assembly as ImplicitAssembly)
                {
                    var treenode = new EIPVariableTreeNode(variable);
                    treenode.ContextMenuStrip = ctxEIPVariable;
                    treeEIPView.SelectedNode.Nodes.Add(treenode);
                }
                if (!treeEIPView.SelectedNode.IsExpanded)
                {
                    treeEIPView.SelectedNode.Expand();
                }
                treeEIPView.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the nodes in the same way after sorting by StartBit; variables with equal start
        /// bits can come out in either order.
        /// </summary>
        private void tsmiSrtAssVarByStartBit_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode != null)
            {
                var assembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                ((List<EIPVariable>)assembly).Sort(new SortEIPVariables());
                treeEIPView.BeginUpdate();
                treeEIPView.SelectedNode.Nodes.Clear();
                foreach (var variable in assembly as ImplicitAssembly)
                {
                    var treenode = new EIPVariableTreeNode(variable);
                    treenode.ContextMenuStrip = ctxEIPVariable;
                    treeEIPView.SelectedNode.Nodes.Add(treenode);
                }
                if (!treeEIPView.SelectedNode.IsExpanded)
                {
                    treeEIPView.SelectedNode.Expand();
                }
                treeEIPView.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the nodes in the same way after sorting by GetSingleId.
        /// </summary>
        private void byGetSingleIdToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode != null)
            {
                var assembly = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                ((List<EIPVariable>)assembly).Sort(new SortEIPVariablesGetSingleId());
                treeEIPView.BeginUpdate();
                treeEIPView.SelectedNode.Nodes.Clear();
                foreach (var variable in assembly as ImplicitAssembly)
                {
                    var treenode = new EIPVariableTreeNode(variable);
                    treenode.ContextMenuStrip = ctxEIPVariable;
                    treeEIPView.SelectedNode.Nodes.Add(treenode);
                }
                if (!treeEIPView.SelectedNode.IsExpanded)
                {
                    treeEIPView.SelectedNode.Expand();
                }
                treeEIPView.EndUpdate();
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which then shows the full CAN list.
        /// </summary>
        private void picCANClear_Click(object sender, EventArgs e)
        {
            txtCANVariableFilter.Text = "";
        }

        /// <summary>
        /// Rebuilds the EIP tree showing only variables whose name starts with the filter. The
        /// comparison is case-sensitive. Assemblies without a match are left out. Nodes refer to
        /// the project's own assemblies and variables, so edits in the filtered view change the
        /// project.
        /// </summary>
        private void txtFilterCANMessages_TextChanged(object sender, EventArgs e)
        {
            if ((EIPProjectController.Get().ActiveProject != null) &&
                (EIPProjectController.Get().ActiveProject.ProjectEIPMessages != null))
            {
                var filter = txtEIPVariableFilter.Text;

                var srcMessages = EIPProjectController.Get().ActiveProject.ProjectEIPMessages;
                // An empty filter rebuilds the whole tree through InitAssemblyTree.
                if (String.IsNullOrEmpty(filter))
                {
                    InitAssemblyTree(srcMessages);
                }
                else
                {
                    treeEIPView.Nodes.Clear();
                    foreach (var m in srcMessages)
                    {
                        ImplicitAssembly imp = m as ImplicitAssembly;
                        TreeNodeImplicitAssembly addassembly = null;
                        // An assembly node is created on the first match only, so matching
                        // assemblies keep their project order and variables without a match get no
                        // node.
                        foreach (var v in imp)
                        {
                            if (v.VariableName.StartsWith(filter))
                            {
                                if (addassembly == null)
                                {
                                    addassembly = new TreeNodeImplicitAssembly(imp);
                                    addassembly.ContextMenuStrip = ctxAssembly;
                                    treeEIPView.Nodes.Add(addassembly);
                                }
                                var treenode = new EIPVariableTreeNode(v);
                                treenode.ContextMenuStrip = ctxEIPVariable;
                                addassembly.Nodes.Add(treenode);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which rebuilds the full assembly tree.
        /// </summary>
        private void picEIPClear_Click(object sender, EventArgs e)
        {
            txtEIPVariableFilter.Text = "";
        }

        /// <summary>
        /// Both clear icons share these two handlers: a border appears while the pointer is over
        /// either icon and is removed on leave.
        /// </summary>
        private void picCANClear_MouseEnter(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                (sender as PictureBox).BorderStyle = BorderStyle.FixedSingle;
            }
        }

        private void picCANClear_MouseLeave(object sender, EventArgs e)
        {
            if (sender is PictureBox)
            {
                (sender as PictureBox).BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// Adds an assembly through the EIP tree's undo manager; Ctrl+A and the controller's add
        /// request build the same action.
        /// </summary>
        private void btnAddAssembly_Click(object sender, EventArgs e)
        {
            IUndoAction action = new AddEIPAssembly(treeEIPView, ctxAssembly);
            UndoManagers[treeEIPView].Do(action);
        }

        /// <summary>
        /// Records the removal on the same undo path as the assembly context menu's Remove item.
        /// </summary>
        private void btnRemoveAssembly_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new UndoRemoveAssembly(new UndoAbleAction(RemoveAssembly), new Action<AssemblyRemoved>(UndoRemoveAssembly)));
        }

        /// <summary>
        /// This is the undo step for a conversion. It swaps the original object back in for the
        /// replacement and replaces the replacement's node with a fresh node for the original. The
        /// original is appended last in both the list and the tree. A null record does nothing.
        /// </summary>
        private void UndoEIPVariableConversion(EIPVariableConversion variable)
        {
            if (variable != null)
            {
                variable.Assembly.Remove(variable.Current);
                variable.Assembly.Add(variable.Previous);
                variable.EIPVariableNode.Remove();
                var newEIPVariableNode = new EIPVariableTreeNode(variable.Previous);
                newEIPVariableNode.ContextMenuStrip = ctxEIPVariable;
                variable.AssemblyTreeNode.Nodes.Add(newEIPVariableNode);
                if (!treeEIPView.SelectedNode.IsExpanded)
                {
                    treeEIPView.SelectedNode.Expand();
                }
                EIPProjectController.Get().NotifySelectedTreeNodeChanged(treeEIPView.SelectedNode);
            }
        }

        /// <summary>
        /// Replaces the selected EIP variable, which must be a variable node under an assembly
        /// node, with a new variable of the given type. Name, description, StartBit, the GetSingle
        /// settings, both scripts and the dependency list are copied. VariableSize is not copied
        /// and stays as new EIPVariable(type) set it. The original object is kept in the record for
        /// undo, and the replacement goes to the end of both the list and the tree.
        /// </summary>
        private EIPVariableConversion ConvertEIPVariableTo(EIPVariableType type)
        {
            EIPVariableConversion varConversion = null;
            if (treeEIPView.SelectedNode != null)
            {
                var currentVar = (treeEIPView.SelectedNode as EIPVariableTreeNode).Variable;
                var selectedAssembly = (treeEIPView.SelectedNode.Parent as TreeNodeImplicitAssembly).TreeAssembly;
                varConversion = new EIPVariableConversion();
                varConversion.AssemblyTreeNode = treeEIPView.SelectedNode.Parent;
                varConversion.Assembly = selectedAssembly;
                var newVar = new EIPVariable(type);
                newVar.VariableName = currentVar.VariableName;
                newVar.VariableDescription = currentVar.VariableDescription;
                newVar.StartBit = currentVar.StartBit;
                newVar.GetSingleEnabled = currentVar.GetSingleEnabled;
                newVar.GetSingleId = currentVar.GetSingleId;
                newVar.ConversionScript = currentVar.ConversionScript;
                newVar.ExportScript = currentVar.ExportScript;
                newVar.ClearDepedentVariables();
                foreach (var dependent in currentVar.Dependencies)
                {
                    newVar.AddDependentVariable(dependent);
                }
                varConversion.Current = newVar;
                varConversion.Previous = currentVar;

                selectedAssembly.Remove(currentVar);
                selectedAssembly.Add(newVar);

                treeEIPView.SelectedNode.Remove();
                var newEIPVariableNode = new EIPVariableTreeNode(newVar);
                varConversion.EIPVariableNode = newEIPVariableNode;
                newEIPVariableNode.ContextMenuStrip = ctxEIPVariable;
                varConversion.AssemblyTreeNode.Nodes.Add(newEIPVariableNode);

                if (!treeEIPView.SelectedNode.IsExpanded)
                {
                    treeEIPView.SelectedNode.Expand();
                }
                EIPProjectController.Get().NotifySelectedTreeNodeChanged(treeEIPView.SelectedNode);
            }
            return varConversion;
        }

        /// <summary>
        /// Each wrapper fixes the target type so that a menu item can hand a parameterless lambda
        /// to UndoAbleAction.
        /// </summary>
        private EIPVariableConversion ConvertEIPVarToBoolean()
        {
            return ConvertEIPVariableTo(EIPVariableType.BOOLEAN);
        }

        private EIPVariableConversion ConvertEIPVarToInt8()
        {
            return ConvertEIPVariableTo(EIPVariableType.INT8);
        }

        private EIPVariableConversion ConvertEIPVarToUInt8()
        {
            return ConvertEIPVariableTo(EIPVariableType.UINT8);
        }

        private EIPVariableConversion ConvertEIPVarToInt16()
        {
            return ConvertEIPVariableTo(EIPVariableType.INT16);
        }

        private EIPVariableConversion ConvertEIPVarToUInt16()
        {
            return ConvertEIPVariableTo(EIPVariableType.UINT16);
        }

        private EIPVariableConversion ConvertEIPVarToInt32()
        {
            return ConvertEIPVariableTo(EIPVariableType.INT32);
        }

        private EIPVariableConversion ConvertEIPVarToUInt32()
        {
            return ConvertEIPVariableTo(EIPVariableType.UINT32);
        }

        private EIPVariableConversion ConvertEIPVarToFloat32()
        {
            return ConvertEIPVariableTo(EIPVariableType.FLOAT32);
        }

        /// <summary>
        /// Each conversion item records its conversion on the EIP tree's undo manager, with
        /// UndoEIPVariableConversion as the undo step.
        /// </summary>
        private void tsmiEIPVarConvertToBoolean_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToBoolean()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarConvertToInt8_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToInt8()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToUInt8_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToUInt8()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToInt16_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToInt16()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToUInt16_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToUInt16()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToInt32_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToInt32()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToUInt32_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToUInt32()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiEIPVarToFloat32_Click(object sender, EventArgs e)
        {
            UndoManagers[treeEIPView].Do(new ConvertEIPVariable(new UndoAbleAction(() => ConvertEIPVarToFloat32()), new Action<EIPVariableConversion>(UndoEIPVariableConversion)));
        }

        private void tsmiAddVarBoolean_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.BOOLEAN, null);
        }

        /// <summary>
        /// After a Yes answer, reassigns StartBit for every variable of the selected assembly so
        /// that they follow each other in list order, starting at bit 0. The order itself does not
        /// change, and nothing is recorded for undo.
        /// </summary>
        private void tsmiAutoLayout_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Auto layout the selected EIP Assembly?", "Autolayout Assembly", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                var node = treeEIPView.SelectedNode;
                if (node is TreeNodeImplicitAssembly)
                {
                    var assembly = (node as TreeNodeImplicitAssembly).TreeAssembly;
                    var nPos = 0;
                    for (var i = 0; i < assembly.Count; i++)
                    {

                        if (i == 0)
                        {
                            assembly[i].StartBit = nPos;
                        }
                        else
                        {
                            // nPos is the previous variable's end, computed from its already
                            // adjusted start. For example, sizes 3, 2 (Boolean) and 8 give starts
                            // 0, 3 and 8 under the byte restriction, because the third variable
                            // sees an end of 5 and is rounded up. Without the restriction the
                            // starts are 0, 3 and 5.
                            nPos = assembly[i - 1].VariableSize + assembly[i - 1].StartBit;
                            if (!Configuration.Instance.Config.RestrictOnByteBoundry)
                            {
                                assembly[i].StartBit = nPos;
                            }
                            else 
                            {
                                if ((assembly[i].VariableType != EIPVariableType.BOOLEAN) &&
                                    ((nPos & 0x07) != 0))
                                {
                                    assembly[i].StartBit = nPos + (8 - (nPos & 0x07));
                                }
                                else
                                {
                                    assembly[i].StartBit = nPos;
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the selected variable with its predecessor in the assembly list, then replaces
        /// both tree nodes with fresh ones at the same indexes and selects the node of the moved
        /// variable. It assumes the tree's child order matches the list order. StartBit values are
        /// untouched; only the order changes. For example, [a, b, c] with b selected becomes [b, a,
        /// c]: the node at index 0 is replaced by a node for b, and the node at index 1 by a node
        /// for a.
        /// </summary>
        private void MoveEIPVariableUp()
        {
            var selectedNode = treeEIPView.SelectedNode;
            if (selectedNode is EIPVariableTreeNode)
            {
                var varTreeNode = selectedNode as EIPVariableTreeNode;
                var var = varTreeNode.Variable;
                var selectedAssemblyNode = selectedNode.Parent;
                var assembly = (selectedAssemblyNode as TreeNodeImplicitAssembly).TreeAssembly;
                // The index is found by reference. An index of 0 means the variable is already
                // first, so nothing moves.
                var idx = 0; 
                foreach (var tmpVar in assembly)
                {
                    if (tmpVar == var)
                        break;
                    ++idx;
                }

                if (idx > 0)
                {
                    var tmpVar = assembly[idx - 1];
                    assembly[idx - 1] = var;
                    assembly[idx] = tmpVar;

                    var update = selectedNode.PrevNode;
                    var nNdx = update.Index;
                    TreeNode node2 = null;
                    var tmpNode = new EIPVariableTreeNode(assembly[idx - 1]);
                    tmpNode.ContextMenuStrip = ctxEIPVariable;
                    node2 = tmpNode;
                    update.Remove();
                    selectedAssemblyNode.Nodes.Insert(nNdx, tmpNode);
                    nNdx = selectedNode.Index;
                    tmpNode = new EIPVariableTreeNode(assembly[idx]);
                    tmpNode.ContextMenuStrip = ctxEIPVariable;
                    selectedNode.Remove();
                    selectedAssemblyNode.Nodes.Insert(nNdx, tmpNode);
                    treeEIPView.SelectedNode = node2;
                }
            }
        }

        /// <summary>
        /// Works as the mirror image of MoveEIPVariableUp: the variable swaps with its successor,
        /// and the last variable does not move.
        /// </summary>
        private void MoveEIPVariableDown()
        {
            var selectedNode = treeEIPView.SelectedNode;
            if (selectedNode is EIPVariableTreeNode)
            {
                var varTreeNode = selectedNode as EIPVariableTreeNode;
                var var = varTreeNode.Variable;
                var selectedAssemblyNode = selectedNode.Parent;
                var assembly = (selectedAssemblyNode as TreeNodeImplicitAssembly).TreeAssembly;
                int idx = 0; 
                foreach (var tmpVar in assembly)
                {
                    if (tmpVar == var)
                        break;
                    ++idx;
                }

                if (idx < assembly.Count - 1)
                {
                    var tmpVar = assembly[idx + 1];
                    assembly[idx + 1] = var;
                    assembly[idx] = tmpVar;

                    var updateNode = selectedNode.NextNode;
                    var updateNodeIdx = updateNode.Index;
                    TreeNode vNode = null;
                    var tmpNode = new EIPVariableTreeNode(assembly[idx + 1]);
                    tmpNode.ContextMenuStrip = ctxEIPVariable;
                    vNode = tmpNode;
                    updateNode.Remove();
                    selectedAssemblyNode.Nodes.Insert(updateNodeIdx, tmpNode);
                    updateNodeIdx = selectedNode.Index;
                    tmpNode = new EIPVariableTreeNode(assembly[idx]);
                    tmpNode.ContextMenuStrip = ctxEIPVariable;
                    selectedNode.Remove();
                    selectedAssemblyNode.Nodes.Insert(updateNodeIdx, tmpNode);
                    treeEIPView.SelectedNode = vNode;
                }
            }
        }

        private void tsmiEIPVarUp_Click(object sender, EventArgs e)
        {
            MoveEIPVariableUp();
        }

        private void tsmiEIPVarDown_Click(object sender, EventArgs e)
        {
            MoveEIPVariableDown();
        }

        /// <summary>
        /// InitializeComponent wires this handler to btnMoveEIPVarUp.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            MoveEIPVariableUp();
        }

        private void btnMoveEIPVarDown_Click(object sender, EventArgs e)
        {
            MoveEIPVariableDown();
        }

        /// <summary>
        /// Duplicates the selected assembly with TreeAssembly.Clone(), then appends the copy to the
        /// project list and a node for it to the tree. The duplication is not recorded for undo.
        /// </summary>
        private void tsmiAssVarCopy_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode != null)
            {
                if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
                {
                    var imass = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly);
                    var newimass = imass.TreeAssembly.Clone();
                    EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(newimass);
                    var newtn = new TreeNodeImplicitAssembly(newimass);
                    newtn.ContextMenuStrip = ctxAssembly;
                    treeEIPView.Nodes.Add(newtn);
                    foreach (var variable in newimass as ImplicitAssembly)
                    {
                        var treenode = new EIPVariableTreeNode(variable);
                        treenode.ContextMenuStrip = ctxEIPVariable;
                        newtn.Nodes.Add(treenode);
                    }

                }
            }
        }

        /// <summary>
        /// Any edit made in the property grid flags the project as unsaved.
        /// </summary>
        private void propEIP_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            EIPProjectController.Get().SaveRequired = true;
        }

        /// <summary>
        /// Numbers GetSingleId from 1 in the assembly's current list order, so three variables get
        /// 1, 2 and 3. Ids in other assemblies are not touched.
        /// </summary>
        private void tsmiGenAssemblyIdLayout_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                var impAss = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly;
                var cg = 1;
                foreach (var v in impAss)
                {
                    v.GetSingleId = cg++;
                }
            }
        }

        /// <summary>
        /// The list is sorted by name in place first, so ids follow alphabetical order and the
        /// assembly keeps the sorted order afterwards.
        /// </summary>
        private void tsmiGenAssemblyIdName_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                var impAss = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly as ImplicitAssembly;
                var cg = 1;
                ((List<EIPVariable>)impAss).Sort(new SortEIPVariablesByName());
                foreach (var v in impAss)
                {
                    v.GetSingleId = cg++;
                }
            }
        }

        /// <summary>
        /// Works like the by-name variant, but sorts by StartBit first, so ids rise with start bit.
        /// </summary>
        private void tsmiGenAssemblyIdStartBit_Click(object sender, EventArgs e)
        {
            if (treeEIPView.SelectedNode is TreeNodeImplicitAssembly)
            {
                var impAss = (treeEIPView.SelectedNode as TreeNodeImplicitAssembly).TreeAssembly as ImplicitAssembly;
                var cg = 1;
                ((List<EIPVariable>)impAss).Sort(new SortEIPVariables());
                foreach (var v in impAss)
                {
                    v.GetSingleId = cg++;
                }
            }
        }

        private void tsmiAddDateTime_Click(object sender, EventArgs e)
        {
            AddEIPVariable(EIPVariableType.DATETIME, null);
        }

        /// <summary>
        /// Detaches all four controller events after disposing the components. The controller
        /// returned by Get() is shared, and handlers left attached would keep this form referenced
        /// and keep being called after it closes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            EIPProjectController.Get().ActiveProjectChanged -= EIPMapForm_ActiveProjectChanged;
            EIPProjectController.Get().AddAssemblyPressed -= EIPMapForm_AddAssemblyPressed;
            EIPProjectController.Get().UndoAction -= EIPMapForm_UndoAction;
            EIPProjectController.Get().ShortcutKeyPressed -= EIPMapForm_ShortcutKeyPressed;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and menus and wires their handlers. The CAN tree gets a few fixed
        /// nodes here, and InitTreeView clears them once a project is loaded. propCAN and
        /// editorControl1 start disabled, and editorControl1 also starts hidden.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EIPMapForm));
            this.txtCANVariableFilter = new System.Windows.Forms.TextBox();
            this.propEIP = new System.Windows.Forms.PropertyGrid();
            this.treeEIPView = new System.Windows.Forms.TreeView();
            this.treeCANMessages = new System.Windows.Forms.TreeView();
            this.ctxCANTree = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCANTreeExpand = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCANTreeCloseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxAssembly = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddEIPVar = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarUInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarUInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddEIPVarString = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAssVarCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAssemblyRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.activeGetSingleOnAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deactivateGetSingleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGetSingleGenerate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGenAssemblyIdLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGenAssemblyIdName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiGenAssemblyIdStartBit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSortAssemblyVar = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSortAssVarByName = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSrtAssVarByStartBit = new System.Windows.Forms.ToolStripMenuItem();
            this.byGetSingleIdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAutoLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxEIPVariable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiEIPVariableRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiConvertEIPVarTypeTo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarConvertToBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarConvertToInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToUInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToUInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarToFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiEIPVarUp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEIPVarDown = new System.Windows.Forms.ToolStripMenuItem();
            this.txtConversionEditor = new System.Windows.Forms.RichTextBox();
            this.propCAN = new System.Windows.Forms.PropertyGrid();
            this.txtEIPVariableFilter = new System.Windows.Forms.TextBox();
            this.toolTipAddEIPAssembly = new System.Windows.Forms.ToolTip(this.components);
            this.btnAddCANVariable = new System.Windows.Forms.Button();
            this.btnMoveEIPVarUp = new System.Windows.Forms.Button();
            this.btnAddAssembly = new System.Windows.Forms.Button();
            this.btnRemoveAssembly = new System.Windows.Forms.Button();
            this.btnMoveEIPVarDown = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.picEIPClear = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.picCANClear = new System.Windows.Forms.PictureBox();
            this.editorControl1 = new EIPmap.editor.EditorControl();
            this.tsmiAddDateTime = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCANTree.SuspendLayout();
            this.ctxAssembly.SuspendLayout();
            this.ctxEIPVariable.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEIPClear)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCANClear)).BeginInit();
            this.SuspendLayout();
            // 
            // txtCANVariableFilter
            // 
            this.txtCANVariableFilter.Location = new System.Drawing.Point(251, 23);
            this.txtCANVariableFilter.Name = "txtCANVariableFilter";
            this.txtCANVariableFilter.Size = new System.Drawing.Size(226, 20);
            this.txtCANVariableFilter.TabIndex = 32;
            this.txtCANVariableFilter.TextChanged += new System.EventHandler(this.txtCANVariableFilter_TextChanged);
            // 
            // propEIP
            // 
            this.propEIP.Location = new System.Drawing.Point(252, 23);
            this.propEIP.Name = "propEIP";
            this.propEIP.Size = new System.Drawing.Size(260, 254);
            this.propEIP.TabIndex = 31;
            this.propEIP.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propEIP_PropertyValueChanged);
            // 
            // treeEIPView
            // 
            this.treeEIPView.HideSelection = false;
            this.treeEIPView.Location = new System.Drawing.Point(6, 49);
            this.treeEIPView.Name = "treeEIPView";
            this.treeEIPView.Size = new System.Drawing.Size(242, 462);
            this.treeEIPView.TabIndex = 28;
            this.treeEIPView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeEIPView_AfterSelect);
            this.treeEIPView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeEIPView_NodeMouseClick);
            this.treeEIPView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeEIPView_MouseClick);
            // 
            // treeCANMessages
            // 
            this.treeCANMessages.HideSelection = false;
            this.treeCANMessages.Location = new System.Drawing.Point(251, 49);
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
            this.treeCANMessages.Size = new System.Drawing.Size(226, 462);
            this.treeCANMessages.TabIndex = 27;
            this.treeCANMessages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeCANMessages_AfterSelect);
            this.treeCANMessages.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeCANMessages_NodeMouseClick);
            this.treeCANMessages.DoubleClick += new System.EventHandler(this.treeCANMessages_NodeMouseDoubleClick);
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
            // ctxAssembly
            // 
            this.ctxAssembly.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiAddEIPVar,
                this.tsmiAssVarCopy,
                this.tsmiAssemblyRemove,
                this.toolStripSeparator3,
                this.activeGetSingleOnAllToolStripMenuItem,
                this.deactivateGetSingleToolStripMenuItem,
                this.tsmiGetSingleGenerate,
                this.toolStripSeparator1,
                this.tsmiSortAssemblyVar,
                this.tsmiAutoLayout});
            this.ctxAssembly.Name = "ctxAssembly";
            this.ctxAssembly.Size = new System.Drawing.Size(194, 214);
            // 
            // tsmiAddEIPVar
            // 
            this.tsmiAddEIPVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiAddEIPVarUInt8,
                this.tsmiAddEIPVarInt8,
                this.tsmiAddEIPVarUInt16,
                this.tsmiAddEIPVarInt16,
                this.tsmiAddEIPVarUInt32,
                this.tsmiAddEIPVarInt32,
                this.tsmiAddEIPVarFloat32,
                this.tsmiAddEIPVarString,
                this.tsmiAddVarBoolean,
                this.tsmiAddDateTime});
            this.tsmiAddEIPVar.Name = "tsmiAddEIPVar";
            this.tsmiAddEIPVar.Size = new System.Drawing.Size(193, 22);
            this.tsmiAddEIPVar.Text = "Add Variable";
            this.tsmiAddEIPVar.Click += new System.EventHandler(this.tsmiAddEIPVar_Click);
            // 
            // tsmiAddEIPVarUInt8
            // 
            this.tsmiAddEIPVarUInt8.Name = "tsmiAddEIPVarUInt8";
            this.tsmiAddEIPVarUInt8.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarUInt8.Text = "UInt8";
            this.tsmiAddEIPVarUInt8.Click += new System.EventHandler(this.tsmiAddEIPVarUInt8_Click);
            // 
            // tsmiAddEIPVarInt8
            // 
            this.tsmiAddEIPVarInt8.Name = "tsmiAddEIPVarInt8";
            this.tsmiAddEIPVarInt8.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarInt8.Text = "Int8";
            this.tsmiAddEIPVarInt8.Click += new System.EventHandler(this.tsmiAddEIPVarInt8_Click);
            // 
            // tsmiAddEIPVarUInt16
            // 
            this.tsmiAddEIPVarUInt16.Name = "tsmiAddEIPVarUInt16";
            this.tsmiAddEIPVarUInt16.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarUInt16.Text = "UInt16";
            this.tsmiAddEIPVarUInt16.Click += new System.EventHandler(this.tsmiAddEIPVarUInt16_Click);
            // 
            // tsmiAddEIPVarInt16
            // 
            this.tsmiAddEIPVarInt16.Name = "tsmiAddEIPVarInt16";
            this.tsmiAddEIPVarInt16.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarInt16.Text = "Int16";
            this.tsmiAddEIPVarInt16.Click += new System.EventHandler(this.tsmiAddEIPVarInt16_Click);
            // 
            // tsmiAddEIPVarUInt32
            // 
            this.tsmiAddEIPVarUInt32.Name = "tsmiAddEIPVarUInt32";
            this.tsmiAddEIPVarUInt32.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarUInt32.Text = "UInt32";
            this.tsmiAddEIPVarUInt32.Click += new System.EventHandler(this.tsmiAddEIPVarUInt32_Click);
            // 
            // tsmiAddEIPVarInt32
            // 
            this.tsmiAddEIPVarInt32.Name = "tsmiAddEIPVarInt32";
            this.tsmiAddEIPVarInt32.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarInt32.Text = "Int32";
            this.tsmiAddEIPVarInt32.Click += new System.EventHandler(this.tsmiAddEIPVarInt32_Click);
            // 
            // tsmiAddEIPVarFloat32
            // 
            this.tsmiAddEIPVarFloat32.Name = "tsmiAddEIPVarFloat32";
            this.tsmiAddEIPVarFloat32.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarFloat32.Text = "Float32";
            this.tsmiAddEIPVarFloat32.Click += new System.EventHandler(this.tsmiAddEIPVarFloat32_Click);
            // 
            // tsmiAddEIPVarString
            // 
            this.tsmiAddEIPVarString.Name = "tsmiAddEIPVarString";
            this.tsmiAddEIPVarString.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddEIPVarString.Text = "String";
            this.tsmiAddEIPVarString.Click += new System.EventHandler(this.tsmiAddEIPVarString_Click);
            // 
            // tsmiAddVarBoolean
            // 
            this.tsmiAddVarBoolean.Name = "tsmiAddVarBoolean";
            this.tsmiAddVarBoolean.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddVarBoolean.Text = "Boolean";
            this.tsmiAddVarBoolean.Click += new System.EventHandler(this.tsmiAddVarBoolean_Click);
            // 
            // tsmiAssVarCopy
            // 
            this.tsmiAssVarCopy.Name = "tsmiAssVarCopy";
            this.tsmiAssVarCopy.Size = new System.Drawing.Size(193, 22);
            this.tsmiAssVarCopy.Text = "Duplicate";
            this.tsmiAssVarCopy.Click += new System.EventHandler(this.tsmiAssVarCopy_Click);
            // 
            // tsmiAssemblyRemove
            // 
            this.tsmiAssemblyRemove.Name = "tsmiAssemblyRemove";
            this.tsmiAssemblyRemove.Size = new System.Drawing.Size(193, 22);
            this.tsmiAssemblyRemove.Text = "Remove";
            this.tsmiAssemblyRemove.Click += new System.EventHandler(this.tsmiAssemblyRemove_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(190, 6);
            // 
            // activeGetSingleOnAllToolStripMenuItem
            // 
            this.activeGetSingleOnAllToolStripMenuItem.Name = "activeGetSingleOnAllToolStripMenuItem";
            this.activeGetSingleOnAllToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.activeGetSingleOnAllToolStripMenuItem.Text = "Active GetSingle";
            this.activeGetSingleOnAllToolStripMenuItem.Click += new System.EventHandler(this.activeGetSingleOnAllToolStripMenuItem_Click);
            // 
            // deactivateGetSingleToolStripMenuItem
            // 
            this.deactivateGetSingleToolStripMenuItem.Name = "deactivateGetSingleToolStripMenuItem";
            this.deactivateGetSingleToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.deactivateGetSingleToolStripMenuItem.Text = "Deactivate GetSingle";
            this.deactivateGetSingleToolStripMenuItem.Click += new System.EventHandler(this.deactivateGetSingleToolStripMenuItem_Click);
            // 
            // tsmiGetSingleGenerate
            // 
            this.tsmiGetSingleGenerate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiGenAssemblyIdLayout,
                this.tsmiGenAssemblyIdName,
                this.tsmiGenAssemblyIdStartBit});
            this.tsmiGetSingleGenerate.Name = "tsmiGetSingleGenerate";
            this.tsmiGetSingleGenerate.Size = new System.Drawing.Size(193, 22);
            this.tsmiGetSingleGenerate.Text = "Generate Index Id On...";
            // 
            // tsmiGenAssemblyIdLayout
            // 
            this.tsmiGenAssemblyIdLayout.Name = "tsmiGenAssemblyIdLayout";
            this.tsmiGenAssemblyIdLayout.Size = new System.Drawing.Size(150, 22);
            this.tsmiGenAssemblyIdLayout.Text = "Current layout";
            this.tsmiGenAssemblyIdLayout.Click += new System.EventHandler(this.tsmiGenAssemblyIdLayout_Click);
            // 
            // tsmiGenAssemblyIdName
            // 
            this.tsmiGenAssemblyIdName.Name = "tsmiGenAssemblyIdName";
            this.tsmiGenAssemblyIdName.Size = new System.Drawing.Size(150, 22);
            this.tsmiGenAssemblyIdName.Text = "By Name";
            this.tsmiGenAssemblyIdName.Click += new System.EventHandler(this.tsmiGenAssemblyIdName_Click);
            // 
            // tsmiGenAssemblyIdStartBit
            // 
            this.tsmiGenAssemblyIdStartBit.Name = "tsmiGenAssemblyIdStartBit";
            this.tsmiGenAssemblyIdStartBit.Size = new System.Drawing.Size(150, 22);
            this.tsmiGenAssemblyIdStartBit.Text = "By Startbit";
            this.tsmiGenAssemblyIdStartBit.Click += new System.EventHandler(this.tsmiGenAssemblyIdStartBit_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(190, 6);
            // 
            // tsmiSortAssemblyVar
            // 
            this.tsmiSortAssemblyVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiSortAssVarByName,
                this.tsmiSrtAssVarByStartBit,
                this.byGetSingleIdToolStripMenuItem});
            this.tsmiSortAssemblyVar.Name = "tsmiSortAssemblyVar";
            this.tsmiSortAssemblyVar.Size = new System.Drawing.Size(193, 22);
            this.tsmiSortAssemblyVar.Text = "Sort";
            // 
            // tsmiSortAssVarByName
            // 
            this.tsmiSortAssVarByName.Name = "tsmiSortAssVarByName";
            this.tsmiSortAssVarByName.Size = new System.Drawing.Size(153, 22);
            this.tsmiSortAssVarByName.Text = "By Name";
            this.tsmiSortAssVarByName.Click += new System.EventHandler(this.tsmiSortAssVarByName_Click);
            // 
            // tsmiSrtAssVarByStartBit
            // 
            this.tsmiSrtAssVarByStartBit.Name = "tsmiSrtAssVarByStartBit";
            this.tsmiSrtAssVarByStartBit.Size = new System.Drawing.Size(153, 22);
            this.tsmiSrtAssVarByStartBit.Text = "By Start Bit";
            this.tsmiSrtAssVarByStartBit.Click += new System.EventHandler(this.tsmiSrtAssVarByStartBit_Click);
            // 
            // byGetSingleIdToolStripMenuItem
            // 
            this.byGetSingleIdToolStripMenuItem.Name = "byGetSingleIdToolStripMenuItem";
            this.byGetSingleIdToolStripMenuItem.Size = new System.Drawing.Size(153, 22);
            this.byGetSingleIdToolStripMenuItem.Text = "By GetSingle Id";
            this.byGetSingleIdToolStripMenuItem.Click += new System.EventHandler(this.byGetSingleIdToolStripMenuItem_Click);
            // 
            // tsmiAutoLayout
            // 
            this.tsmiAutoLayout.Name = "tsmiAutoLayout";
            this.tsmiAutoLayout.Size = new System.Drawing.Size(193, 22);
            this.tsmiAutoLayout.Text = "Auto Layout";
            this.tsmiAutoLayout.Click += new System.EventHandler(this.tsmiAutoLayout_Click);
            // 
            // ctxEIPVariable
            // 
            this.ctxEIPVariable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiEIPVariableRemove,
                this.tsmiConvertEIPVarTypeTo,
                this.toolStripSeparator2,
                this.tsmiEIPVarUp,
                this.tsmiEIPVarDown});
            this.ctxEIPVariable.Name = "ctxEIPVariable";
            this.ctxEIPVariable.Size = new System.Drawing.Size(163, 98);
            // 
            // tsmiEIPVariableRemove
            // 
            this.tsmiEIPVariableRemove.Name = "tsmiEIPVariableRemove";
            this.tsmiEIPVariableRemove.Size = new System.Drawing.Size(162, 22);
            this.tsmiEIPVariableRemove.Text = "Remove";
            this.tsmiEIPVariableRemove.Click += new System.EventHandler(this.tsmiEIPVariableRemove_Click);
            // 
            // tsmiConvertEIPVarTypeTo
            // 
            this.tsmiConvertEIPVarTypeTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsmiEIPVarConvertToBoolean,
                this.tsmiEIPVarConvertToInt8,
                this.tsmiEIPVarToUInt8,
                this.tsmiEIPVarToInt16,
                this.tsmiEIPVarToUInt16,
                this.tsmiEIPVarToInt32,
                this.tsmiEIPVarToUInt32,
                this.tsmiEIPVarToFloat32});
            this.tsmiConvertEIPVarTypeTo.Name = "tsmiConvertEIPVarTypeTo";
            this.tsmiConvertEIPVarTypeTo.Size = new System.Drawing.Size(162, 22);
            this.tsmiConvertEIPVarTypeTo.Text = "Convert Type To";
            // 
            // tsmiEIPVarConvertToBoolean
            // 
            this.tsmiEIPVarConvertToBoolean.Name = "tsmiEIPVarConvertToBoolean";
            this.tsmiEIPVarConvertToBoolean.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarConvertToBoolean.Text = "Boolean";
            this.tsmiEIPVarConvertToBoolean.Click += new System.EventHandler(this.tsmiEIPVarConvertToBoolean_Click);
            // 
            // tsmiEIPVarConvertToInt8
            // 
            this.tsmiEIPVarConvertToInt8.Name = "tsmiEIPVarConvertToInt8";
            this.tsmiEIPVarConvertToInt8.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarConvertToInt8.Text = "Int8";
            this.tsmiEIPVarConvertToInt8.Click += new System.EventHandler(this.tsmiEIPVarConvertToInt8_Click);
            // 
            // tsmiEIPVarToUInt8
            // 
            this.tsmiEIPVarToUInt8.Name = "tsmiEIPVarToUInt8";
            this.tsmiEIPVarToUInt8.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToUInt8.Text = "UInt8";
            this.tsmiEIPVarToUInt8.Click += new System.EventHandler(this.tsmiEIPVarToUInt8_Click);
            // 
            // tsmiEIPVarToInt16
            // 
            this.tsmiEIPVarToInt16.Name = "tsmiEIPVarToInt16";
            this.tsmiEIPVarToInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToInt16.Text = "Int16";
            this.tsmiEIPVarToInt16.Click += new System.EventHandler(this.tsmiEIPVarToInt16_Click);
            // 
            // tsmiEIPVarToUInt16
            // 
            this.tsmiEIPVarToUInt16.Name = "tsmiEIPVarToUInt16";
            this.tsmiEIPVarToUInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToUInt16.Text = "UInt16";
            this.tsmiEIPVarToUInt16.Click += new System.EventHandler(this.tsmiEIPVarToUInt16_Click);
            // 
            // tsmiEIPVarToInt32
            // 
            this.tsmiEIPVarToInt32.Name = "tsmiEIPVarToInt32";
            this.tsmiEIPVarToInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToInt32.Text = "Int32";
            this.tsmiEIPVarToInt32.Click += new System.EventHandler(this.tsmiEIPVarToInt32_Click);
            // 
            // tsmiEIPVarToUInt32
            // 
            this.tsmiEIPVarToUInt32.Name = "tsmiEIPVarToUInt32";
            this.tsmiEIPVarToUInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToUInt32.Text = "UInt32";
            this.tsmiEIPVarToUInt32.Click += new System.EventHandler(this.tsmiEIPVarToUInt32_Click);
            // 
            // tsmiEIPVarToFloat32
            // 
            this.tsmiEIPVarToFloat32.Name = "tsmiEIPVarToFloat32";
            this.tsmiEIPVarToFloat32.Size = new System.Drawing.Size(117, 22);
            this.tsmiEIPVarToFloat32.Text = "Float32";
            this.tsmiEIPVarToFloat32.Click += new System.EventHandler(this.tsmiEIPVarToFloat32_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(159, 6);
            // 
            // tsmiEIPVarUp
            // 
            this.tsmiEIPVarUp.Name = "tsmiEIPVarUp";
            this.tsmiEIPVarUp.Size = new System.Drawing.Size(162, 22);
            this.tsmiEIPVarUp.Text = "Up";
            this.tsmiEIPVarUp.Click += new System.EventHandler(this.tsmiEIPVarUp_Click);
            // 
            // tsmiEIPVarDown
            // 
            this.tsmiEIPVarDown.Name = "tsmiEIPVarDown";
            this.tsmiEIPVarDown.Size = new System.Drawing.Size(162, 22);
            this.tsmiEIPVarDown.Text = "Down";
            this.tsmiEIPVarDown.Click += new System.EventHandler(this.tsmiEIPVarDown_Click);
            // 
            // txtConversionEditor
            // 
            this.txtConversionEditor.Location = new System.Drawing.Point(252, 283);
            this.txtConversionEditor.Name = "txtConversionEditor";
            this.txtConversionEditor.Size = new System.Drawing.Size(259, 201);
            this.txtConversionEditor.TabIndex = 33;
            this.txtConversionEditor.Text = "";
            this.txtConversionEditor.TextChanged += new System.EventHandler(this.txtConversionEditor_TextChanged);
            this.txtConversionEditor.Leave += new System.EventHandler(this.txtConversionEditor_Leave);
            // 
            // propCAN
            // 
            this.propCAN.Enabled = false;
            this.propCAN.Location = new System.Drawing.Point(6, 23);
            this.propCAN.Name = "propCAN";
            this.propCAN.Size = new System.Drawing.Size(239, 462);
            this.propCAN.TabIndex = 35;
            // 
            // txtEIPVariableFilter
            // 
            this.txtEIPVariableFilter.Location = new System.Drawing.Point(6, 23);
            this.txtEIPVariableFilter.Name = "txtEIPVariableFilter";
            this.txtEIPVariableFilter.Size = new System.Drawing.Size(242, 20);
            this.txtEIPVariableFilter.TabIndex = 36;
            this.txtEIPVariableFilter.TextChanged += new System.EventHandler(this.txtFilterCANMessages_TextChanged);
            // 
            // btnAddCANVariable
            // 
            this.btnAddCANVariable.Image = global::EIPmap.Properties.Resources.go_next;
            this.btnAddCANVariable.Location = new System.Drawing.Point(426, 517);
            this.btnAddCANVariable.Name = "btnAddCANVariable";
            this.btnAddCANVariable.Size = new System.Drawing.Size(51, 23);
            this.btnAddCANVariable.TabIndex = 29;
            this.toolTipAddEIPAssembly.SetToolTip(this.btnAddCANVariable, "Add CAN variable to assembly.");
            this.btnAddCANVariable.UseVisualStyleBackColor = true;
            this.btnAddCANVariable.Click += new System.EventHandler(this.btnAddCANVariable_Click);
            // 
            // btnMoveEIPVarUp
            // 
            this.btnMoveEIPVarUp.Image = global::EIPmap.Properties.Resources.go_up;
            this.btnMoveEIPVarUp.Location = new System.Drawing.Point(120, 513);
            this.btnMoveEIPVarUp.Name = "btnMoveEIPVarUp";
            this.btnMoveEIPVarUp.Size = new System.Drawing.Size(51, 30);
            this.btnMoveEIPVarUp.TabIndex = 41;
            this.toolTipAddEIPAssembly.SetToolTip(this.btnMoveEIPVarUp, "Adds a new Assembly");
            this.btnMoveEIPVarUp.UseVisualStyleBackColor = true;
            this.btnMoveEIPVarUp.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnAddAssembly
            // 
            this.btnAddAssembly.Image = global::EIPmap.Properties.Resources.list_add;
            this.btnAddAssembly.Location = new System.Drawing.Point(6, 513);
            this.btnAddAssembly.Name = "btnAddAssembly";
            this.btnAddAssembly.Size = new System.Drawing.Size(51, 30);
            this.btnAddAssembly.TabIndex = 39;
            this.toolTipAddEIPAssembly.SetToolTip(this.btnAddAssembly, "Adds a new Assembly");
            this.btnAddAssembly.UseVisualStyleBackColor = true;
            this.btnAddAssembly.Click += new System.EventHandler(this.btnAddAssembly_Click);
            // 
            // btnRemoveAssembly
            // 
            this.btnRemoveAssembly.Image = global::EIPmap.Properties.Resources.list_remove;
            this.btnRemoveAssembly.Location = new System.Drawing.Point(63, 513);
            this.btnRemoveAssembly.Name = "btnRemoveAssembly";
            this.btnRemoveAssembly.Size = new System.Drawing.Size(51, 30);
            this.btnRemoveAssembly.TabIndex = 40;
            this.toolTipAddEIPAssembly.SetToolTip(this.btnRemoveAssembly, "Removes selected assembly");
            this.btnRemoveAssembly.UseVisualStyleBackColor = true;
            this.btnRemoveAssembly.Click += new System.EventHandler(this.btnRemoveAssembly_Click);
            // 
            // btnMoveEIPVarDown
            // 
            this.btnMoveEIPVarDown.Image = global::EIPmap.Properties.Resources.go_down;
            this.btnMoveEIPVarDown.Location = new System.Drawing.Point(177, 513);
            this.btnMoveEIPVarDown.Name = "btnMoveEIPVarDown";
            this.btnMoveEIPVarDown.Size = new System.Drawing.Size(51, 30);
            this.btnMoveEIPVarDown.TabIndex = 43;
            this.toolTipAddEIPAssembly.SetToolTip(this.btnMoveEIPVarDown, "Adds a new Assembly");
            this.btnMoveEIPVarDown.UseVisualStyleBackColor = true;
            this.btnMoveEIPVarDown.Click += new System.EventHandler(this.btnMoveEIPVarDown_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnMoveEIPVarDown);
            this.groupBox1.Controls.Add(this.btnMoveEIPVarUp);
            this.groupBox1.Controls.Add(this.picEIPClear);
            this.groupBox1.Controls.Add(this.treeEIPView);
            this.groupBox1.Controls.Add(this.btnAddAssembly);
            this.groupBox1.Controls.Add(this.txtEIPVariableFilter);
            this.groupBox1.Controls.Add(this.btnRemoveAssembly);
            this.groupBox1.Controls.Add(this.txtConversionEditor);
            this.groupBox1.Controls.Add(this.propEIP);
            this.groupBox1.Location = new System.Drawing.Point(501, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(515, 546);
            this.groupBox1.TabIndex = 41;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "EIP";
            // 
            // picEIPClear
            // 
            this.picEIPClear.BackColor = System.Drawing.SystemColors.Control;
            this.picEIPClear.Image = global::EIPmap.Properties.Resources.edit_clear;
            this.picEIPClear.Location = new System.Drawing.Point(225, 25);
            this.picEIPClear.Name = "picEIPClear";
            this.picEIPClear.Size = new System.Drawing.Size(21, 16);
            this.picEIPClear.TabIndex = 37;
            this.picEIPClear.TabStop = false;
            this.picEIPClear.Click += new System.EventHandler(this.picEIPClear_Click);
            this.picEIPClear.MouseEnter += new System.EventHandler(this.picCANClear_MouseEnter);
            this.picEIPClear.MouseLeave += new System.EventHandler(this.picCANClear_MouseLeave);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.picCANClear);
            this.groupBox2.Controls.Add(this.treeCANMessages);
            this.groupBox2.Controls.Add(this.txtCANVariableFilter);
            this.groupBox2.Controls.Add(this.propCAN);
            this.groupBox2.Controls.Add(this.btnAddCANVariable);
            this.groupBox2.Location = new System.Drawing.Point(12, 8);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(483, 546);
            this.groupBox2.TabIndex = 42;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "CAN";
            // 
            // picCANClear
            // 
            this.picCANClear.BackColor = System.Drawing.SystemColors.Control;
            this.picCANClear.Image = global::EIPmap.Properties.Resources.edit_clear;
            this.picCANClear.Location = new System.Drawing.Point(453, 25);
            this.picCANClear.Name = "picCANClear";
            this.picCANClear.Size = new System.Drawing.Size(22, 16);
            this.picCANClear.TabIndex = 38;
            this.picCANClear.TabStop = false;
            this.picCANClear.Click += new System.EventHandler(this.picCANClear_Click);
            this.picCANClear.MouseEnter += new System.EventHandler(this.picCANClear_MouseEnter);
            this.picCANClear.MouseLeave += new System.EventHandler(this.picCANClear_MouseLeave);
            // 
            // editorControl1
            // 
            this.editorControl1.Enabled = false;
            this.editorControl1.Location = new System.Drawing.Point(1022, 57);
            this.editorControl1.Name = "editorControl1";
            this.editorControl1.Size = new System.Drawing.Size(316, 405);
            this.editorControl1.TabIndex = 34;
            this.editorControl1.Visible = false;
            // 
            // tsmiAddDateTime
            // 
            this.tsmiAddDateTime.Name = "tsmiAddDateTime";
            this.tsmiAddDateTime.Size = new System.Drawing.Size(152, 22);
            this.tsmiAddDateTime.Text = "DateTime";
            this.tsmiAddDateTime.Click += new System.EventHandler(this.tsmiAddDateTime_Click);
            // 
            // EIPMapForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1027, 660);
            this.Controls.Add(this.editorControl1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EIPMapForm";
            this.Text = "CAN-EIP Mapping";
            this.toolTipAddEIPAssembly.SetToolTip(this, "Removes selected assembly.");
            this.Load += new System.EventHandler(this.EIPMapForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EIPMapForm_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.EIPMapForm_KeyUp);
            this.ctxCANTree.ResumeLayout(false);
            this.ctxAssembly.ResumeLayout(false);
            this.ctxEIPVariable.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picEIPClear)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picCANClear)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
