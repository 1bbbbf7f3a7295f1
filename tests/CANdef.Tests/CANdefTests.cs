/*
 * Exercises the CANdef editor's jobs by calling the private event handlers of MainForm,
 * VariableForm and ImportLookupTable through reflection, then checking the state left on the
 * ProjectController singleton. One MainForm serves the whole fixture and is built only after the
 * temp folder, config root and working folder are set. Each test starts from a fresh empty project
 * whose first machine version supplies the tag list. Background-worker handlers are called
 * synchronously with hand-made DoWorkEventArgs, so their results can be read as soon as the call
 * returns. Message builds frames whose variables sit back to back from bit 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using com.callevio.joy.can;
using com.callevio.joy.candef;
using com.callevio.joy.project;
using com.callevio.joy.tag;
using com.callevio.joy.tag.exporter;
using NUnit.Framework;
using WeifenLuo.WinFormsUI.Docking;

namespace CANdef.Tests
{
    /// <summary>
    /// The CANdef jobs, driven through MainForm's and VariableForm's own handlers.
    /// </summary>
    [TestFixture]
    public class CANdefTests
    {
        /// <summary>
        /// Per-run temp folder that holds the redirected config and every file the tests save or
        /// import.
        /// </summary>
        string dir;
        // One main window, as in the program: it stays subscribed to the project controller.
        MainForm mf;

        [OneTimeSetUp]
        public void SetUpFolders()
        {
            // The "N" format gives 32 hex digits without dashes, so separate runs get separate
            // folders.
            dir = Path.Combine(Path.GetTempPath(), "candef-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Mono takes ApplicationData from here, so MainForm_Load writes its config into dir.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // The project schema (candef.xsd) is looked up relative to the working folder.
            Environment.CurrentDirectory = TestContext.CurrentContext.TestDirectory;
            // Created only after the environment variable and working folder are set, so anything
            // it reads from them sees the test values.
            mf = new MainForm();
        }

        [OneTimeTearDown]
        public void CloseMainForm()
        {
            mf.Dispose();
        }

        [SetUp]
        public void NewProject()
        {
            // A fresh empty project for every test, so messages, tags and lookups never carry over
            // from an earlier test.
            JoyProject project = JoyProject.CreateNewEmptyProject();
            ProjectController.Get().ActiveProject = project;
            // The controller's tag list is pointed at the project's first machine version, so tag
            // edits in a test land in that project.
            ProjectController.Get().Tags = project.MachineVersioning[0].ConversionTags;
            // Cleared so that warning checks see only what this test produced.
            InfoController.Instance.ClearAll();
        }

        /// <summary>
        /// Finds an instance method of any visibility by name. An overloaded name makes GetMethod
        /// throw AmbiguousMatchException, and a missing one leaves m null, so Invoke fails with
        /// NullReferenceException.
        /// </summary>
        static object Call(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return m.Invoke(target, args);
        }

        /// <summary>
        /// Calls a handler as an EventHandler would be called, with a null sender and
        /// EventArgs.Empty, so the handlers under test must not need the sender.
        /// </summary>
        static void Click(object target, string handler)
        {
            Call(target, handler, null, EventArgs.Empty);
        }

        static ConfigData Config
        {
            get
            {
                // The Configuration singleton is resolved by name from MainForm's assembly and
                // read through its static Instance and instance Config properties. Assigning to
                // the returned ConfigData changes the settings the program reads.
                Type t = typeof(MainForm).Assembly.GetType("com.callevio.joy.candef.Configuration");
                object instance = t.GetProperty("Instance").GetValue(null);
                return (ConfigData)t.GetProperty("Config").GetValue(instance);
            }
        }

        static T Field<T>(object target, string name)
        {
            // Non-public instance fields only: a public field is not found, GetField returns null
            // and GetValue throws.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        static CANMessageSingle Message(int id, params CANVariable[] variables)
        {
            // Each variable's start bit is the running sum of the sizes before it. UINT32, UINT32
            // and UINT8 start at 0, 32 and 64 and end at bit 72, past a 64-bit frame, which
            // ValidationRules depends on.
            var msg = new CANMessageSingle();
            msg.CANMessageId = id;
            int start = 0;
            foreach (var v in variables)
            {
                var mv = new CANMessageVariable(msg, v);
                mv.VariableStartBit = start;
                start += v.VariableSize;
                msg.MessageVariables.Add(mv);
            }
            return msg;
        }

        static CANVariable Var(CANVariableType type, string name)
        {
            // Starts from the preset variable for the type and changes only its name.
            CANVariable v = CANVariable.GetFixedVariableForType(type);
            v.VariableName = name;
            return v;
        }

        // Job 1: messages, typed variables, detail panel edit, copy/paste/delete, sort, segmented.
        [Test]
        public void EditMessagesAndVariables()
        {
            using (var vf = new VariableForm())
            {
                // The add handlers place each new variable right after the previous one, so the
                // UINT8 starts at 0 and the UINT16 at 8.
                Click(vf, "btnAddMessage_Click");
                Click(vf, "tsmiAddVarUint8_Click");
                Click(vf, "tsmiAddVarUint16_Click");
                var msg = (CANMessageSingle)ProjectController.Get().Messages.Single();
                CollectionAssert.AreEqual(new[] { 0, 8 }, msg.MessageVariables.Select(v => v.VariableStartBit).ToArray());

                // The UINT16 is the active variable: rename it in the detail panel.
                Field<TextBox>(vf, "txtVariableName").Text = "aaa";
                // An empty scaling text is saved as a conversion factor of 1.
                Field<TextBox>(vf, "txtVariableScaling").Text = "";
                Click(vf, "btnSaveVariable_Click");
                Assert.AreEqual("aaa", msg.MessageVariables[1].Variable.VariableName);
                Assert.AreEqual(1f, msg.MessageVariables[1].Variable.ConversionFactor);

                Click(vf, "tsmiSortByName_Click");
                Assert.AreEqual("aaa", msg.MessageVariables[0].Variable.VariableName);

                // The active variable is copied and pasted into a new message. AreSame shows that
                // pasting shares the same CANVariable object instead of cloning it.
                Click(vf, "tsmiVariableCopy_Click");
                Click(vf, "btnAddMessage_Click");
                Click(vf, "tsmiMessagePaste_Click");
                var second = (CANMessageSingle)ProjectController.Get().Messages[1];
                Assert.AreSame(msg.MessageVariables[0].Variable, second.MessageVariables.Single().Variable);

                var tree = Field<TreeView>(vf, "treeCANMessages");
                // The pasted variable is the first child of the second message node, and the
                // delete handler acts on this selection.
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                Click(vf, "tsmiVariableDelete_Click");
                Assert.IsEmpty(second.MessageVariables);

                // The second message becomes segmented and gets a second segment with a variable.
                Click(vf, "tsmiMessageSegment_Click");
                // Segmenting turns the second message into the only CANMessageMulti in the list.
                var multi = ProjectController.Get().Messages.OfType<CANMessageMulti>().Single();
                // HandleNodeSelected is called directly with the last top-level node, which makes
                // the multi message the form's active item before a segment is added.
                Call(vf, "HandleNodeSelected", tree.Nodes.Cast<TreeNode>().Last());
                Click(vf, "tsmiMultiAddSegment_Click");
                Assert.AreEqual(2, multi.MessageSegments.Count);
                // Nodes[1] is the new second segment, so the BOOLEAN variable is added there and
                // not to the first segment.
                Call(vf, "HandleNodeSelected", tree.Nodes.Cast<TreeNode>().Last().Nodes[1]);
                Click(vf, "tsmiSegMsgAddBool_Click");
                Assert.AreEqual(CANVariableType.BOOLEAN, multi.MessageSegments[1].MessageVariables.Last().Variable.VariableType);

                // A lone variable turned into a string keeps the name and unit saved with it.
                Click(vf, "btnAddMessage_Click");
                // This UINT8 is the new message's lone variable. Changing the type to STRING with
                // a size of 10 and saving replaces the message with a CANMessageString, whose
                // variable at index 1 is then checked.
                Click(vf, "tsmiAddVarUint8_Click");
                Field<TextBox>(vf, "txtVariableName").Text = "label";
                Field<TextBox>(vf, "txtVariableUnit").Text = "txt";
                Field<NumericUpDown>(vf, "txtVariableOtherSize").Value = 10;
                Field<ComboBox>(vf, "comboVariableSize").SelectedItem = CANVariableType.STRING;
                Click(vf, "btnSaveVariable_Click");
                CANVariable text = ProjectController.Get().Messages.OfType<CANMessageString>().Single().MessageVariables[1].Variable;
                // The name and unit typed before the type change survive the change.
                Assert.AreEqual("label txt", text.VariableName + " " + text.DisplayUnit);
            }
        }

        // A variable that would end past bit 63 is refused (only the start bit used to be checked).
        [Test]
        public void VariableBeyond64BitsIsRefused()
        {
            // 32 + 16 = 48 bits fit, but a second UINT32 would end at bit 80. It is refused, so
            // two variables remain and a warning is raised.
            using (var vf = new VariableForm())
            {
                Click(vf, "btnAddMessage_Click");
                Click(vf, "tsmiAddVarUInt32_Click");
                Click(vf, "tsmiAddVarUint16_Click");
                Click(vf, "tsmiAddVarUInt32_Click");
                var msg = (CANMessageSingle)ProjectController.Get().Messages.Single();
                Assert.AreEqual(2, msg.MessageVariables.Count);
                Assert.IsTrue(InfoController.Instance.WarningMessages.Any());
            }
        }

        // Job 2: tags are added, retyped, scripted, removed, and mapped from the CAN variables.
        [Test]
        public void EditTags()
        {
            using (var vf = new VariableForm())
            {
                // Adding a tag selects it in the tag list, so the retype and remove handlers act
                // on it.
                var list = Field<ListBox>(vf, "listTagVariable");
                Click(vf, "tsmiAddTagUint8_Click");
                var tags = ProjectController.Get().Tags;
                Assert.IsInstanceOf<TagConverstionUint8>(tags.Single());
                Assert.AreEqual(1, list.SelectedItems.Count);

                // Retyping swaps the tag's class but keeps its generated name.
                Click(vf, "tsmiChangeTagToFloat32_Click");
                Assert.IsInstanceOf<TagConverstionFloat32>(tags.Single());
                Assert.AreEqual("NewTag_UINT8_0", tags.Single().TagVariableName);

                // Setting the script box's Text is enough for the tag to carry the script; no save
                // click is made.
                Field<RichTextBox>(vf, "txtTagVariableScript").Text = "{speed}*2";
                Assert.AreEqual("{speed}*2", tags.Single().ConversionScript);

                Click(vf, "ctxRemoveTag_Click");
                Assert.IsEmpty(tags);

                ProjectController.Get().Messages.Add(Message(0x10, Var(CANVariableType.UINT16, "speed")));
                // Assigning the active project to itself runs the controller's setter again after
                // the message was added straight to the list, before the map-all click.
                ProjectController.Get().ActiveProject = ProjectController.Get().ActiveProject;
                Click(vf, "btnMapAllCANVariables_Click");
                // Mapping creates a tag named after each variable, whose script is that variable's
                // name in braces.
                Assert.AreEqual("{speed}", ProjectController.Get().Tags.Single(t => t.TagVariableName == "speed").ConversionScript);
            }
        }

        // Job 3: File > Save writes the .jproj, File > Open reads it back into the recent list.
        [Test]
        public void SaveAndOpenProject()
        {
            string file = Path.Combine(dir, "p.jproj");
            var project = ProjectController.Get().ActiveProject;
            project.ProjectName = "roundtrip";
            project.ProjectFileName = file;
            ProjectController.Get().Messages.Add(Message(0x123, Var(CANVariableType.UINT16, "rpm")));
            // The name and file are set on the project first, so SaveProject writes to p.jproj
            // without showing a dialog.
            Call(mf, "SaveProject");

            ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            // Opening is done by running the open worker's DoWork on this thread, with the file
            // path as its argument. The test expects a ResultCode of 0 on the returned result
            // object.
            var args = new DoWorkEventArgs(file);
            Call(mf, "worker_DoWork", null, args);
            Assert.AreEqual(0, args.Result.GetType().GetProperty("ResultCode").GetValue(args.Result));

            var msg = (CANMessageSingle)ProjectController.Get().Messages.Single();
            Assert.AreEqual(0x123, msg.CANMessageId);
            Assert.AreEqual("rpm", msg.MessageVariables.Single().Variable.VariableName);
            // The opened file is placed at the head of the recent-projects list.
            Assert.AreEqual(file, Config.RecentProjects[0].ProjectFile);

            // File > Save As: the name goes into the (Mono) save dialog; the project is then saved, no "*"
            string other = Path.Combine(dir, "q.jproj");
            // Marked as changed, so the title carries "*" until a save succeeds.
            ProjectController.Get().SaveRequired = true;
            // Save As shows a modal dialog and blocks the click call below. This WinForms timer
            // still ticks inside the dialog's message loop, so it can find Mono's DialogForm
            // there.
            var t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "DialogForm" && x.Visible);
                if (f == null)
                    return;
                // Stopped as soon as the dialog is found, so the path is typed and the button
                // clicked only once.
                t.Stop();
                // The dialog form's owner is the FileDialog. Its private file-name combo and Save
                // button are read from FileDialog's own fields.
                object owner = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
                Func<string, object> part = name => typeof(FileDialog).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
                ((ComboBox)part("fileNameComboBox")).Text = other;
                // Posted with BeginInvoke, so the click runs after the tick handler has returned.
                f.BeginInvoke((Action)((Button)part("openSaveButton")).PerformClick);
            };
            t.Start();
            Click(mf, "tsmiProjectSaveAs_Click");
            // Once the dialog closes, the new file exists, the change flag is cleared and the
            // title has no "*".
            Assert.IsTrue(File.Exists(other));
            Assert.IsFalse(ProjectController.Get().SaveRequired);
            Assert.IsFalse(mf.Text.EndsWith("*"));
        }

        static object ImportArg(string file)
        {
            // Builds MainForm's private nested ImportDefinitionArg, filling in only its FileName.
            Type t = typeof(MainForm).GetNestedType("ImportDefinitionArg", BindingFlags.NonPublic);
            object arg = Activator.CreateInstance(t);
            t.GetField("FileName").SetValue(arg, file);
            return arg;
        }

        static void Import(MainForm mf, string worker, string file)
        {
            // Runs DoWork, then RunWorkerCompleted with DoWork's Result (no error, not cancelled),
            // in the order a BackgroundWorker uses, but on this thread.
            var args = new DoWorkEventArgs(ImportArg(file));
            Call(mf, worker + "_DoWork", null, args);
            Call(mf, worker + "_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(args.Result, null, false));
        }

        // Jobs 4 and 6: exported .jcm and .tdf files import back; ADD_MISSING skips known id:port.
        [Test]
        public void ExportAndImportDefinitions()
        {
            string jcm = Path.Combine(dir, "d.jcm");
            string tdf = Path.Combine(dir, "d.tdf");
            var project = ProjectController.Get().ActiveProject;
            var exported = new List<CANMessage> { Message(0x10, Var(CANVariableType.UINT8, "a")), Message(0x20, Var(CANVariableType.UINT8, "b")) };
            // The .jcm holds messages 0x10 (variable a) and 0x20 (variable b). The .tdf holds the
            // same messages plus a tag "b" that depends on variable b.
            new MessageExporterXML().ExportMessages(exported, project.Lookups, project.CANConfiguration, jcm, false);

            var tag = new TagConverstionUint8 { TagVariableName = "b", ConversionScript = "{b}" };
            tag.AddDependentVariable(((CANMessageSingle)exported[1]).MessageVariables[0].Variable);
            new TagDefinitionExporter().ExportToFile(tdf, new TagDefinition
            {
                Messages = exported,
                ConversionVariables = new List<TagConversionVariable> { tag },
                Lookups = project.Lookups,
                CANConfiguration = project.CANConfiguration,
                DefinitionVersion = "1"
            });

            // With ADD_MISSING, the project's own 0x10 message is kept, variable "old" included,
            // and only 0x20 is added.
            Config.ImportCANDefinition = ConfigData.eImportCANDefition.ADD_MISSING;
            ProjectController.Get().Messages.Add(Message(0x10, Var(CANVariableType.UINT8, "old")));
            ProjectController.Get().SaveRequired = false;
            Import(mf, "_BGImportCANDef", jcm);
            CollectionAssert.AreEquivalent(new[] { 0x10, 0x20 }, ProjectController.Get().Messages.Select(m => m.CANMessageId).ToArray());
            Assert.AreEqual("old", ((CANMessageSingle)ProjectController.Get().Messages[0]).MessageVariables[0].Variable.VariableName);
            // something was added, so closing asks to save
            Assert.IsTrue(ProjectController.Get().SaveRequired);
            Assert.IsTrue(mf.Text.EndsWith("*"));

            // In a fresh project the tag definition brings in both messages and the tag.
            ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            Import(mf, "_BGImportTagDef", tdf);
            Assert.AreEqual(2, ProjectController.Get().Messages.Count);
            Assert.AreEqual("{b}", ProjectController.Get().Tags.Single().ConversionScript);

            // nothing new: no save asked; only the tag new: a save asked
            ProjectController.Get().SaveRequired = false;
            // Importing the same file again adds nothing, so SaveRequired stays false. With the
            // tags cleared, only the tag is new, and that alone sets it.
            Import(mf, "_BGImportTagDef", tdf);
            Assert.IsFalse(ProjectController.Get().SaveRequired);
            ProjectController.Get().Tags.Clear();
            Import(mf, "_BGImportTagDef", tdf);
            Assert.IsTrue(ProjectController.Get().SaveRequired);
        }

        // Job 4: event messages from a CSV with hex ids land in the chosen lookup table.
        [Test]
        public void ImportEventMessagesCsv()
        {
            string csv = Path.Combine(dir, "events.csv");
            // Each row is id, severity, text. The second text is quoted because it holds a comma,
            // and it must stay one field.
            File.WriteAllLines(csv, new[] { "1F,2,Oil low", "A0,1,\"Door open, left\"" });
            var table = new LookupTable();
            // Registered under "events", the name the import argument gives as its target table.
            ProjectController.Get().ActiveProject.Lookups.Add("events", table);

            using (var dialog = new ImportLookupTable())
            {
                // The dialog's private ExportArg is filled by reflection. EventIdInHex makes "1F"
                // parse as 31 and "A0" as 160.
                Type t = typeof(ImportLookupTable).GetNestedType("ExportArg", BindingFlags.NonPublic);
                object arg = Activator.CreateInstance(t);
                t.GetField("Filename").SetValue(arg, csv);
                t.GetField("LookupTable").SetValue(arg, "events");
                t.GetField("LanguageIds").SetValue(arg, new List<string> { "en" });
                t.GetField("EventIdInHex").SetValue(arg, true);
                Call(dialog, "_BG_Exporter_DoWork", null, new DoWorkEventArgs(arg));

                CollectionAssert.AreEquivalent(new uint[] { 0x1F, 0xA0 }, table.Keys.ToArray());
                Assert.AreEqual("Oil low", table[0x1F]["en"]);
                Assert.AreEqual(2, table[0x1F].LookupSeverity);
                Assert.AreEqual("Door open, left", table[0xA0]["en"]);

                // An id past 65535 ends the import with the parse error.
                File.WriteAllLines(csv, new[] { "1,1,Ok", "70000,2,Too big" });
                // A fresh DoWorkEventArgs is used so the earlier run's Result cannot be read by
                // mistake.
                var work = new DoWorkEventArgs(arg);
                Call(dialog, "_BG_Exporter_DoWork", null, work);
                Assert.AreEqual("SFC_ERR_EVT_PARSE", work.Result.GetType().GetField("ResultCode").GetValue(work.Result));
            }
        }

        // Job 4: the language picked in a column's combo is stored by its culture id.
        [Test]
        public void EventMessageLanguageIsPickedByCultureId()
        {
            ProjectController.Get().ActiveProject.Lookups.Add("events", new LookupTable());
            using (var dialog = new ImportLookupTable())
            {
                // Shown so the grid has rows and can create its editing control.
                dialog.Show();
                DataGridView grid = Field<DataGridView>(dialog, "dgImportLookupTable");
                grid.CurrentCell = grid.Rows[0].Cells[2];
                grid.BeginEdit(false);
                var combo = (ComboBox)grid.EditingControl;
                // The combo lists languages by display name, while the cell stores the culture id
                // "en".
                combo.SelectedIndex = combo.FindStringExact(new System.Globalization.CultureInfo("en").DisplayName);
                grid.EndEdit();
                Assert.AreEqual("en", grid.Rows[0].Cells[2].Value);
            }
        }

        static List<string> Validate(MainForm mf)
        {
            // Both checks' notifications are joined, and only their descriptions are kept for the
            // asserts.
            var found = ((List<INotify>)Call(mf, "CANLayoutValid")).Concat((List<INotify>)Call(mf, "ValidateVariables"));
            return found.Select(n => n.Description).ToList();
        }

        // Job 5: the layout and script rules each report their fault.
        [Test]
        public void ValidationRules()
        {
            var messages = ProjectController.Get().Messages;
            messages.Add(Message(0x10, Var(CANVariableType.UINT16, "speed"), Var(CANVariableType.UINT8, "gear")));
            // A well-formed message gives no faults, which is the baseline for the faults added
            // below.
            Assert.IsEmpty(Validate(mf));

            var overlap = Message(0x11, Var(CANVariableType.UINT16, "x"), Var(CANVariableType.UINT16, "y"));
            // The second UINT16 is moved to bit 8, inside the first one's bits 0 to 15.
            overlap.MessageVariables[1].VariableStartBit = 8;
            messages.Add(overlap);
            // A second variable named speed, in another message, is expected to give the
            // duplicate-variable fault.
            messages.Add(Message(0x12, Var(CANVariableType.UINT8, "speed")));
            // Two UINT32s and a UINT8 need 72 bits, more than the 64-bit frame allows.
            messages.Add(Message(0x13, Var(CANVariableType.UINT32, "p"), Var(CANVariableType.UINT32, "q"), Var(CANVariableType.UINT8, "r")));
            ProjectController.Get().Tags.Add(new TagConverstionUint16 { TagVariableName = "t", ConversionScript = "{speed}+{nosuch}" });

            List<string> errors = Validate(mf);
            CollectionAssert.Contains(errors, "Message has a variable overlapping another.");
            CollectionAssert.Contains(errors, "Variable already exists in this message.");
            CollectionAssert.Contains(errors, "Message variables size exceed maximum limit.");
            // Only the unknown name in the script is reported; the known {speed} is not flagged.
            Assert.IsTrue(errors.Any(e => e.Contains("nosuch")));
            Assert.IsFalse(errors.Any(e => e.Contains("[speed]")));
        }

        // Job 6: a passing check opens the exports, and any later edit closes them again.
        [Test]
        public void PassingCheckGatesExport()
        {
            ProjectController.Get().Messages.Add(Message(0x10, Var(CANVariableType.UINT8, "a")));
            var args = new DoWorkEventArgs(null);
            // The validate worker is run synchronously, and its completion handler is the step
            // that sets dataValid.
            Call(mf, "_BGValidate_DoWork", null, args);
            Call(mf, "_BGValidate_RunWorkerCompleted", null, new RunWorkerCompletedEventArgs(args.Result, null, false));
            Assert.IsTrue(Field<bool>(mf, "dataValid"));

            // Raising SaveRequired clears dataValid, so any edit that asks for a save closes the
            // exports again.
            ProjectController.Get().SaveRequired = true;
            Assert.IsFalse(Field<bool>(mf, "dataValid"));
        }

        // Job 7: File > New docks the panels; the View items open theirs in the dock panel.
        [Test]
        public void ViewPanelsOpen()
        {
            // Shown so the dock panel can lay out content. DoEvents then handles the layout
            // messages the clicks queued.
            mf.Show();
            Click(mf, "tsmiFileNew_Click");
            Click(mf, "messageLayoutToolStripMenuItem_Click");
            Click(mf, "projectControllerFormToolStripMenuItem_Click");
            Application.DoEvents();

            var panel = Field<DockPanel>(mf, "dPanel");
            // Each of the four content fields must be docked in dPanel and not hidden.
            foreach (string name in new[] { "VF", "NPF", "MLF", "PCF" })
            {
                var content = Field<DockContent>(mf, name);
                Assert.AreSame(panel, content.DockPanel, name);
                Assert.IsFalse(content.IsHidden, name);
            }
            mf.Hide();
        }
    }
}
