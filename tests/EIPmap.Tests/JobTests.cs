/*
 * NUnit tests that open the editor's main window, start a new project, and then drive mapping,
 * validation, save and open, export, layout and the build-number tool. Form fields, handlers and
 * nested types that aren't public are reached by reflection, through Field and Call and through
 * type lookups by name. The project lives on the EIPProjectController singleton, so each test
 * reads and changes the active project there, and Stop resets that state when the window goes.
 * Background work is awaited by pumping the message loop in WaitFor, or, for export, by calling
 * the worker's handler on the test thread.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using com.callevio.joy.can;
using com.callevio.joy.crypt;
using com.callevio.joy.eip;
using com.callevio.joy.eip.gui;
using com.callevio.joy.eip.project;
using com.callevio.joy.gui;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.LibJoyEIP.eip;
using Assembly = com.callevio.joy.eip.Assembly;

namespace EIPmap.tests
{
    /// <summary>
    /// The editor's jobs, driven through its own forms and handlers as a user would (menus,
    /// buttons, keys), with the file dialogs' answers put in place.
    /// </summary>
    // One thread for all: the window toolkit hands background results to the thread that made the first window.
    [TestFixture, SingleThreaded]
    public class JobTests
    {
        /// <summary>
        /// A fresh window for each test, made in Start and disposed in Stop.
        /// </summary>
        private MainForm main;

        [SetUp]
        public void Start()
        {
            main = new MainForm();
            main.Show();
            Application.DoEvents();
            // File ▸ New gives each test an empty active project on the shared controller.
            Click("tsmiFileNew");
        }

        [TearDown]
        public void Stop()
        {
            // The controller is shared by all tests, so the unsaved flag is reset here rather than
            // carried into the next test.
            EIPProjectController.Get().SaveRequired = false;
            main.Dispose();
            // The controller outlives the window, which never unhooks its title update.
            typeof(EIPProjectController).GetField("ProjectSaveRequired", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(EIPProjectController.Get(), null);
        }

        private static T Field<T>(object owner, string name)
        {
            // Reads a non-public instance field by name. A wrong name gives a
            // NullReferenceException, because GetField then returns null.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static object Call(object owner, string name, params object[] args)
        {
            // Invokes a non-public instance method. An exception thrown inside it arrives wrapped
            // in a TargetInvocationException.
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        private void Click(string menuItem)
        {
            // PerformClick runs the item's click handler, and DoEvents then runs whatever that
            // handler posted to the message loop.
            Field<ToolStripMenuItem>(main, menuItem).PerformClick();
            Application.DoEvents();
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Searches the whole control tree; Single fails unless exactly one control has that
            // name.
            return (T)root.Controls.Find(name, true).Single();
        }

        private void WaitFor(string worker)
        {
            BackgroundWorker w = Field<BackgroundWorker>(main, worker);
            // Up to 500 rounds of 10 ms, about 5 s. The DoEvents in each round lets the worker's
            // completion handler run on this thread. Running out of time isn't reported here; the
            // test's asserts show it.
            for (int i = 0; i < 500 && w.IsBusy; i++)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }
            // One more pump for a completion that was posted just as IsBusy turned false.
            Application.DoEvents();
        }

        /// <summary>
        /// Import ▸ CAN definitions after its file dialog answered data/test_one.jcm.
        /// </summary>
        private void ImportCANDefinitions()
        {
            CANDefinition definition = new CANDefinitionImporter().FromCANDefinitionFile("data/test_one.jcm");
            // A copy of the active project, holding the imported messages, is assigned as the new
            // active project instead of the current one being changed in place.
            EIPProject updated = new EIPProject(EIPProjectController.Get().ActiveProject);
            updated.ProjectCANMessages = definition.ProjectCANMessages;
            EIPProjectController.Get().ActiveProject = updated;
            Application.DoEvents();
        }

        private static EIPVariable Variable(EIPVariableType type, string name, int startBit, string script)
        {
            EIPVariable variable = new EIPVariable(type);
            variable.VariableName = name;
            variable.StartBit = startBit;
            variable.ConversionScript = script;
            return variable;
        }

        private static void SendKey(IMessageFilter filter, int msg, int key)
        {
            // The message has no window handle and goes straight to the filter, not through a
            // window's queue.
            Message m = Message.Create(IntPtr.Zero, msg, (IntPtr)key, IntPtr.Zero);
            filter.PreFilterMessage(ref m);
            Application.DoEvents();
        }

        private static void CtrlKey(IMessageFilter filter, char key)
        {
            // 0x100 and 0x101 are the Windows key-down and key-up messages. The modifier 0x11 goes
            // down before the letter and comes up after it, as in a real chord.
            SendKey(filter, 0x100, 0x11);
            SendKey(filter, 0x100, key);
            SendKey(filter, 0x101, key);
            SendKey(filter, 0x101, 0x11);
        }

        [Test]
        public void MapCANVariablesIntoAnAssemblyAndUndo()
        {
            ImportCANDefinitions();
            Click("tsmiViewEIPMapping");
            // The mapping form is created by the menu click and kept in the main form's MF field.
            EIPMapForm map = Field<EIPMapForm>(main, "MF");
            TreeView can = Find<TreeView>(map, "treeCANMessages");
            TreeView eip = Find<TreeView>(map, "treeEIPView");

            Find<Button>(map, "btnAddAssembly").PerformClick();
            // Single also checks that the button added exactly one assembly.
            Assembly assembly = EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Single();

            can.ExpandAll();
            // The children of the first message node are its CAN variables, and each node's text
            // contains the variable's name.
            TreeNode[] canVariables = can.Nodes[0].Nodes.Cast<TreeNode>().ToArray();
            eip.SelectedNode = eip.Nodes[0];
            can.SelectedNode = canVariables.First(n => n.Text.Contains("Speed"));
            Find<Button>(map, "btnAddCANVariable").PerformClick();
            // A new variable takes the CAN variable's name and type (UInt16 gives UINT16), and its
            // script is just {name}.
            EIPVariable speed = assembly.Single();
            Assert.AreEqual("Speed", speed.VariableName);
            Assert.AreEqual("{Speed}", speed.ConversionScript);
            Assert.AreEqual(EIPVariableType.UINT16, speed.VariableType);

            // A CAN variable added onto a mapped variable goes into its script.
            eip.SelectedNode = eip.Nodes[0].Nodes[0];
            can.SelectedNode = canVariables.First(n => n.Text.Contains("Temp"));
            Find<Button>(map, "btnAddCANVariable").PerformClick();
            Assert.AreEqual("{Speed}{Temp}", speed.ConversionScript);
            // Two dependencies, one for each name in the script.
            Assert.AreEqual(2, speed.Dependencies.Count);

            // Ctrl+Z in the CAN tree takes the script back, Ctrl+A in the EIP tree adds an assembly.
            IMessageFilter keys = (IMessageFilter)Activator.CreateInstance(typeof(MainForm).Assembly.GetType("EIPmap.MessageFilter"));
            // The filter type is internal, so it is created by name. The form is activated and a
            // tree focused before each chord.
            map.Activate();
            can.Focus();
            Application.DoEvents();
            CtrlKey(keys, 'Z');
            Assert.AreEqual("{Speed}", speed.ConversionScript);
            eip.Focus();
            Application.DoEvents();
            CtrlKey(keys, 'A');
            // Ctrl+A added a second assembly next to the first.
            Assert.AreEqual(2, EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Count);

            // Convert ▸ UInt32 keeps name and script; Remove takes the variable out, Ctrl+Z in the
            // EIP tree puts it back.
            eip.SelectedNode = eip.Nodes[0].Nodes[0];
            Field<ToolStripMenuItem>(map, "tsmiEIPVarToUInt32").PerformClick();
            // Convert puts a new variable object in place, so the test reads it again from the
            // assembly.
            EIPVariable converted = assembly.Single();
            Assert.AreEqual(EIPVariableType.UINT32, converted.VariableType);
            Assert.AreEqual("{Speed}", converted.ConversionScript);
            eip.SelectedNode = eip.Nodes[0].Nodes[0];
            Field<ToolStripMenuItem>(map, "tsmiEIPVariableRemove").PerformClick();
            Assert.AreEqual(0, assembly.Count);
            eip.Focus();
            CtrlKey(keys, 'Z');
            // AreSame shows that undo restores the removed object itself, not a copy.
            Assert.AreSame(converted, assembly.Single());

            // With a filter typed, a variable added in the filtered tree lands in the project.
            TextBox filter = Find<TextBox>(map, "txtEIPVariableFilter");
            // "Sp" matches Speed but not Temp, so Temp is added while the filtered tree hides it.
            filter.Text = "Sp";
            eip.SelectedNode = eip.Nodes[0];
            can.SelectedNode = canVariables.First(n => n.Text.Contains("Temp"));
            Find<Button>(map, "btnAddCANVariable").PerformClick();
            filter.Text = "";
            Assert.AreEqual(2, assembly.Count);
            // Once the filter is cleared, both the assembly and the tree show two variables.
            Assert.AreEqual(2, eip.Nodes[0].Nodes.Count);
        }

        [Test]
        public void TypedVariableTakesTheGapAfterTheFirstVariable()
        {
            ImplicitAssembly assembly = new ImplicitAssembly();
            assembly.AssemblyId = 10;
            // First covers bits 0–7 and Third covers bits 16–23, which leaves bits 8–15 free.
            assembly.Add(Variable(EIPVariableType.UINT8, "First", 0, "{Speed}"));
            assembly.Add(Variable(EIPVariableType.UINT8, "Third", 16, "{Temp}"));
            EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(assembly);
            Click("tsmiViewEIPMapping");
            EIPMapForm map = Field<EIPMapForm>(main, "MF");
            TreeView eip = Find<TreeView>(map, "treeEIPView");
            eip.SelectedNode = eip.Nodes[0];

            Field<ToolStripMenuItem>(map, "tsmiAddEIPVarUInt8").PerformClick();

            // The new UInt8 takes the free 8 bits starting at bit 8, not the space after Third at
            // bit 24.
            Assert.AreEqual(8, assembly.Single(v => v.VariableName == "NewVar_UInt8_0").StartBit);
        }

        [Test]
        public void SaveAndOpenAProject()
        {
            ImportCANDefinitions();
            EIPProject project = EIPProjectController.Get().ActiveProject;
            ImplicitAssembly assembly = new ImplicitAssembly();
            assembly.AssemblyId = 100;
            assembly.Add(Variable(EIPVariableType.UINT16, "Speed", 0, "{Speed} >> 2"));
            project.ProjectEIPMessages.Add(assembly);
            project.ProjectName = "Hauler";
            project.ProjectCANMessages[0].LogRate = 100;
            project.ProjectCANMessages[0].StreamRate = 50;
            string file = Path.Combine(Data.Home, "hauler.jeproj");
            // Deleted first, so whatever is opened comes from this save alone.
            File.Delete(file);
            project.ProjectFileName = file;

            Click("tsmiSaveProject");
            // LoadProject runs on the _BGWOpenProject worker, and WaitFor lets it finish.
            main.LoadProject(file);
            WaitFor("_BGWOpenProject");

            EIPProject opened = EIPProjectController.Get().ActiveProject;
            // A different object shows that the project was read back from disk.
            Assert.AreNotSame(project, opened);
            Assert.AreEqual("Hauler", opened.ProjectName);
            // Speed and Temp from the imported definition survive the round trip.
            Assert.AreEqual(2, opened.ProjectCANMessages.Cast<CANMessageSingle>().Single().MessageVariables.Count);
            Assert.AreEqual("100/50", opened.ProjectCANMessages[0].LogRate + "/" + opened.ProjectCANMessages[0].StreamRate);
            Assembly reopened = opened.ProjectEIPMessages.Single();
            Assert.AreEqual(100, reopened.AssemblyId);
            Assert.AreEqual("{Speed} >> 2", reopened.Single().ConversionScript);
            // The configuration type is looked up by name and read through reflection; its recent
            // list should start with the file just opened.
            object configuration = typeof(MainForm).Assembly.GetType("com.callevio.joy.eipmap.Configuration").GetProperty("Instance").GetValue(null);
            com.callevio.joy.eipmap.ConfigData config = (com.callevio.joy.eipmap.ConfigData)configuration.GetType().GetProperty("Config").GetValue(configuration);
            Assert.AreEqual(file, config.RecentProjects.First().ProjectFile);
        }

        [Test]
        public void ValidationReportsOverlapsOversizeAndUnknownVariables()
        {
            ImportCANDefinitions();
            ImplicitAssembly assembly = new ImplicitAssembly();
            assembly.AssemblyId = 10;
            // Late starts inside Early and ends beyond it.
            assembly.Add(Variable(EIPVariableType.UINT16, "Late", 8, "{Speed}"));
            // Early covers bits 0–15 and Late covers bits 8–23, so they overlap on bits 8–15.
            assembly.Add(Variable(EIPVariableType.UINT16, "Early", 0, "{Temp}"));
            ImplicitAssembly big = new ImplicitAssembly();
            big.AssemblyId = 11;
            // Start bit 248 × 8 = 1984 is byte 248, so assembly 11 (0xB) needs 249 bytes. {Nope}
            // names no CAN variable.
            big.Add(Variable(EIPVariableType.UINT8, "Far", 248 * 8, "{Nope} | {Speed}"));
            EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(assembly);
            EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(big);

            Click("tsmiRunCheck");
            WaitFor("_BGValidator");

            string[] errors = InfoController.Instance.ErrorMessages.Select(m => m.Description).ToArray();
            // Exactly three errors, one for each problem set up above; the joined list becomes the
            // failure message.
            Assert.AreEqual(3, errors.Length, string.Join("; ", errors));
            Assert.IsTrue(errors.Any(d => d.Contains("Early overlaps Late")), string.Join("; ", errors));
            Assert.IsTrue(errors.Any(d => d.Contains("0xB is 249 bytes")), string.Join("; ", errors));
            Assert.IsTrue(errors.Any(d => d.Contains("{Nope}")), string.Join("; ", errors));
            // The status label sums up the failed check.
            Assert.AreEqual("Assembly validation failed.", Field<ToolStripLabel>(main, "tsinfoNotification").Text);
        }

        [Test]
        public void ExportDeviceWritesScriptsAsLua()
        {
            ImportCANDefinitions();
            ImplicitAssembly assembly = new ImplicitAssembly();
            assembly.AssemblyId = 10;
            EIPVariable word = Variable(EIPVariableType.UINT32, "Word", 0, "{Temp} & 0xFF | {Speed} << 8");
            EIPVariable high = Variable(EIPVariableType.UINT16, "High", 32, "({Speed} | {Temp}) >> 4");
            assembly.Add(word);
            assembly.Add(high);
            EIPProjectController.Get().ActiveProject.ProjectEIPMessages.Add(assembly);
            string file = Path.Combine(Data.Home, "device.jdm");

            // Export ▸ Device after validation and its save dialog answered device.jdm.
            Type exportFile = typeof(MainForm).GetNestedType("ExportFile", BindingFlags.NonPublic);
            // ExportFile is a non-public nested type, built by reflection to carry what the save
            // dialog would have returned.
            object export = Activator.CreateInstance(exportFile);
            exportFile.GetField("FileName").SetValue(export, file);
            exportFile.GetField("MapType").SetValue(export, eEIPMapType.DEVICE);
            DoWorkEventArgs work = new DoWorkEventArgs(export);
            // Calling the DoWork handler directly runs the export on the test thread, so the file
            // is complete when the call returns.
            Call(main, "_BGExporter_DoWork", main, work);

            // & and | become bit32.band and bit32.bor, and << 8 becomes a multiplication by 2^(8).
            Assert.AreEqual("bit32.bor(bit32.band({Temp}, 0xFF), ({Speed}) * 2^(8))", word.ExportScript);
            // >> 4 becomes a division by 2^(4) inside math.floor, and the operand keeps its
            // parentheses.
            Assert.AreEqual("math.floor(((bit32.bor({Speed}, {Temp}))) / 2^(4))", high.ExportScript);
            string device;
            // The device file is encrypted, and SimpleCrypt returns its plain text as a stream.
            using (MemoryStream plain = SimpleCrypt.DecryptFile(file))
                device = new StreamReader(plain).ReadToEnd();
            StringAssert.Contains("bit32.band({Temp}, 0xFF)", device);
        }

        [Test]
        public void LayoutDragMovesTheStartBit()
        {
            EIPProject project = EIPProjectController.Get().ActiveProject;
            ImplicitAssembly assembly = new ImplicitAssembly();
            assembly.AssemblyId = 10;
            EIPVariable speed = Variable(EIPVariableType.UINT8, "Speed", 0, "{Speed}");
            assembly.Add(speed);
            project.ProjectEIPMessages.Add(assembly);
            Click("assemblyLayoutToolStripMenuItem");
            Control layout = Field<Control>(main, "MLF");
            // Selecting the assembly through the controller puts it on the layout canvas.
            EIPProjectController.Get().NotifySelectedTreeNodeChanged(new TreeNodeImplicitAssembly(assembly));
            Control canvas = Find<Control>(layout, "canMessageCanvas21");
            canvas.Refresh();
            Application.DoEvents();

            // Cells are 96 x 24 behind a header row and column: bit 0 is at (96, 24), bit 3 three
            // cells to its right.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
            // OnMouseDown and OnMouseUp are protected, so they are invoked through reflection. The
            // press at (100, 30) falls in the cell spanning x 96–191, which is bit 0.
            down.Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, 30, 0) });
            // The release at x = 4 × 96 + 10 = 394 falls in the range 384–479, three cells right
            // of bit 0, so the start bit becomes 3.
            up.Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 4 * 96 + 10, 30, 0) });
            Assert.AreEqual(3, speed.StartBit);
        }

        [Test]
        public void BuildNumberIncrementRaisesTheRevisionInBothFiles()
        {
            // The tool finds Config.xml in place of the Release folder it runs from.
            string root = Path.Combine(Data.Home, "buildnumber");
            Directory.CreateDirectory(Path.Combine(root, "Release"));
            string exe = Path.Combine(root, "Release", "HelperBuildNumber2.exe");
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "HelperBuildNumber2.exe"), exe, true);
            string info = Path.Combine(root, "AssemblyInfo.cs");
            File.WriteAllText(info, "using System.Reflection;\n// [assembly: AssemblyVersion(\"1.0.*\")]\n[assembly: AssemblyVersion(\"1.3.4.7\")]\n[assembly: AssemblyFileVersion(\"1.3.4.7\")]\n");
            File.WriteAllText(Path.Combine(root, "Config.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Config>\n  <Version>1.3.4.7</Version>\n</Config>\n");

            // A separate domain rooted at Release runs the tool's entry point without starting a
            // process, and the Unload in finally removes it even if the tool throws.
            AppDomain tool = AppDomain.CreateDomain("HelperBuildNumber2", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe) });
            try
            {
                // The /i switch is given the AssemblyInfo path.
                tool.ExecuteAssembly(exe, new[] { "/i", info });
            }
            finally
            {
                AppDomain.Unload(tool);
            }

            // The revision goes from 7 to 8 in both attributes, and the commented-out 1.0.* line
            // stays as it was. The line after AssemblyVersion ends in Environment.NewLine, as the
            // tool writes it; the other lines keep \n.
            Assert.AreEqual("using System.Reflection;\n// [assembly: AssemblyVersion(\"1.0.*\")]\n[assembly: AssemblyVersion(\"1.3.4.8\")]" + Environment.NewLine + "[assembly: AssemblyFileVersion(\"1.3.4.8\")]\n", File.ReadAllText(info));
            // Config.xml gets the same new version.
            StringAssert.Contains("<Version>1.3.4.8</Version>", File.ReadAllText(Path.Combine(root, "Config.xml")));
        }
    }
}

