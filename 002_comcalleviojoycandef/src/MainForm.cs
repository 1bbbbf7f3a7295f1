/*
 * Hosts the main window of a CAN message definition editor: it creates, opens, saves and imports
 * project data held by the ProjectController singleton, shows that data in dockable tool windows,
 * validates message layouts and datalogger entries, and exports definitions. Project loading,
 * validation, CAN definition import and tag definition import run on four BackgroundWorkers. Each
 * DoWork handler returns a small result object, and the matching RunWorkerCompleted handler
 * applies it on the UI thread; menus and tool windows stay disabled in between. The dataValid flag
 * links validation to export: a successful validation run sets it, while a new project, a load or
 * any save-required signal clears it, so the CAN and tag export handlers refuse until validation
 * passes again. MainForm_Load creates or reads the application-data configuration and the log4net
 * setup, and FormClosing writes the window layout and configuration back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Collections;

using System.IO;

using System.Threading;

using com.callevio.joy.can;
using com.callevio.joy.misc;
using com.callevio.joy.exception;
using com.callevio.joy.tag;
using com.callevio.joy.tag.importer;
using com.callevio.joy.tag.exporter;
using com.callevio.joy.project;

using System.Text.RegularExpressions;

using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy.datalogger.DataloggerConfig;
using com.callevio.joy.LibJoyEIP;
using com.callevio.joy.LibJoyEIP.can;
using System.Xml;

namespace com.callevio.joy.candef
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// One logger for the whole class; what it writes depends on the log4net configuration that
        /// MainForm_Load loads, or on the basic fallback it installs.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainForm));
        /// <summary>
        /// Lazily matches each brace-wrapped token, so the text "{a}+{b}" yields the two matches
        /// "{a}" and "{b}" rather than one long match; GetScriptedCANVariables takes such a
        /// MatchCollection and strips the braces.
        /// </summary>
        private static readonly Regex varnames = new Regex(@"\{(.*?)\}");

        /// <summary>
        /// Single instances of the docked tool windows and the start-up panel. The
        /// CreateOrView/CreateOrShow methods create a new window only when its field is null or the
        /// form was disposed, and the load and import paths toggle Enabled on whichever of these
        /// are non-null.
        /// </summary>
        NotificationPanelForm NPF;
        ProjectControllerForm PCF;
        VariableForm VF;
        StartUp SU;
        MessageLayoutForm MLF;


        /// <summary>
        /// One worker per long task. Each start is guarded by an IsBusy check so a task never runs
        /// twice at once, and the handlers are wired once in the constructor.
        /// </summary>
        private readonly BackgroundWorker _BGWOpenProject = new BackgroundWorker();
        private readonly BackgroundWorker _BGValidate = new BackgroundWorker();
        private readonly BackgroundWorker _BGImportCANDef = new BackgroundWorker();
        private readonly BackgroundWorker _BGImportTagDef = new BackgroundWorker();

        /// <summary>
        /// Title captured right after InitializeComponent; the save-required handler always
        /// rebuilds the title from this value, so the asterisk is appended at most once.
        /// </summary>
        private string _OriginalText;

        /// <summary>
        /// Names of the two nested folders under the user's application-data folder that hold the
        /// configuration file, the log4net file and the logs directory.
        /// </summary>
        static readonly string OVERHEAD_FOLDER = "Joy";
        static readonly string PRODUCT_FOLDER = "CANdef";
        /// <summary>
        /// Full path of the configuration file; MainForm_Load sets it and FormClosing saves the
        /// settings back to the same place.
        /// </summary>
        static string PROJECT_CONFIG_FILE = "";

        #region Nested type: ValidateArgs

        /// <summary>
        /// Carries no data; validation reads everything it needs from ProjectController, and
        /// RunWorkerAsync is called without an argument.
        /// </summary>
        class ValidateArgs
        {
        }

        #endregion

        #region Nested type: ValidateResult

        /// <summary>
        /// Result of a validation run, built on the worker thread. Success is true only when all
        /// three checks return empty lists, and ErrMsgs is filled only on failure, staying null on
        /// success.
        /// </summary>
        class ValidateResult
        {
            public bool Success;
            public int ResultCode;
            public string ResultMessage;
            public List<INotify> ErrMsgs;
        }

        #endregion

        #region Nested type: LoadProjectResult

        /// <summary>
        /// Outcome of a project load: ResultCode is 0 on success and -1 to -4 for the four caught
        /// load exceptions. ActiveProject is set only when reading the file succeeded.
        /// </summary>
        class LoadProjectResult
        {
            public int ResultCode { get; set; }

            public JoyProject ActiveProject { get; set; }
        }

        #endregion

        #region Nested type: SortMessageVariables

        /// <summary>
        /// Orders message variables by ascending start bit, so CANLayoutValid can check overlap by
        /// comparing each variable only with its predecessor. Equal start bits compare as 0, so
        /// List.Sort may leave such variables in any relative order.
        /// </summary>
        class SortMessageVariables : IComparer<CANMessageVariable>
        {
            public int Compare(CANMessageVariable x, CANMessageVariable y)
            {
                if (x.VariableStartBit == y.VariableStartBit)
                    return 0;
                else if (x.VariableStartBit < y.VariableStartBit)
                    return -1;
                else if (x.VariableStartBit > y.VariableStartBit)
                    return 1;

                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Splash form run by RunSplash on its own message loop and torn down by CloseSplash, which
        /// nulls the field so a second call returns at once.
        /// </summary>
        static JoySplash splash;
        /// <summary>
        /// Becomes true only in the validation completion handler after a run with no errors;
        /// creating a project, starting a load and any save-required signal set it back to false.
        /// </summary>
        private bool dataValid = false;    // This variable will hold the result of the validation test 
                                           // for messages reported under Validation menu.

        public MainForm()
        {
            // Must run first: it creates the menu, the status strip and the dock panel used by the
            // rest of the class, and it sets the title that is captured next.
            InitializeComponent();

            this._OriginalText = this.Text;

            // Register pn project save event notification
            ProjectController.Get().ProjectSaveRequired += MainForm_ProjectSaveRequired;

            // Project loading: DoWork reads the file and RunWorkerCompleted restores the UI
            // according to the result code; the ProgressChanged handler only writes to the
            // console.
            _BGWOpenProject.DoWork += worker_DoWork;
            _BGWOpenProject.ProgressChanged += worker_ProgressChanged;
            _BGWOpenProject.RunWorkerCompleted += worker_RunWorkerCompleted;


            // Validation: DoWork runs the three checks off the UI thread, and the completion
            // handler sets dataValid and forwards the errors.
            _BGValidate.DoWork += _BGValidate_DoWork;
            _BGValidate.ProgressChanged += _BGValidate_ProgressChanged;
            _BGValidate.RunWorkerCompleted += _BGValidate_RunWorkerCompleted;

            // The import workers have no progress handler; their completion handlers merge the
            // parsed lists into the project on the UI thread.
            _BGImportCANDef.DoWork += _BGImportCANDef_DoWork;
            _BGImportCANDef.RunWorkerCompleted += _BGImportCANDef_RunWorkerCompleted;

            _BGImportTagDef.DoWork += _BGImportTagDef_DoWork;
            _BGImportTagDef.RunWorkerCompleted += _BGImportTagDef_RunWorkerCompleted;





        }

        #region Import

        /// <summary>
        /// Merges imported messages into the active project. With the ADD_ALL setting every message
        /// is appended as it is; otherwise a message is skipped when one with the same CANMessageId
        /// and PortNumber is already in the project. Null input or no active project leaves
        /// everything untouched.
        /// </summary>
        void ImportCANMessages(List<CANMessage> messages)
        {
            if (messages != null)
            {
                if (ProjectController.Get().ActiveProject != null)
                {
                    // Count taken before merging; SaveRequired is raised only if the merge
                    // actually added something. For example, importing three messages that all
                    // exist already leaves the count equal and the project unmarked.
                    int before = ProjectController.Get().Messages.Count;
                    if (Configuration.Instance.Config.ImportCANDefinition == ConfigData.eImportCANDefition.ADD_ALL)
                    {
                        ProjectController.Get().Messages.AddRange(messages);
                    }
                    else
                    {
                        // Linear scan for each imported message, so the check costs imported ×
                        // existing comparisons. A match needs both id and port, so a message with
                        // the same id on another port is still added.
                        foreach (CANMessage m in messages)
                        {
                            var exists = false;

                            foreach (var msg in ProjectController.Get().Messages)
                            {
                                if (msg.CANMessageId == m.CANMessageId && msg.PortNumber == m.PortNumber)
                                {
                                    exists = true;
                                }
                            } // end for 


                            if (!exists)
                                ProjectController.Get().Messages.Add(m);
                        } // end for
                    } // end if 

                    if (ProjectController.Get().Messages.Count > before)
                        ProjectController.Get().SaveRequired = true;



                    // Reassigned last, after both the list merge and the SaveRequired update, so
                    // whatever the setter triggers sees the merged content.
                    ProjectController.Get().ActiveProject = ProjectController.Get().ActiveProject; // Raise event ... 

                } // End getting active project  
            } // end if definitions available 
        }

        /// <summary>
        /// Same merge as ImportCANMessages, but for tag conversion variables; the duplicate policy
        /// is read from the same ImportCANDefinition setting. A tag counts as existing only when
        /// name, id and type all match, so a tag that differs in type alone is added.
        /// </summary>
        void ImportTags(List<TagConversionVariable> tags)
        {
            if (tags != null)
            {
                if (ProjectController.Get().ActiveProject != null)
                {
                    int before = ProjectController.Get().Tags.Count;
                    if (Configuration.Instance.Config.ImportCANDefinition == ConfigData.eImportCANDefition.ADD_ALL)
                    {
                        ProjectController.Get().Tags.AddRange(tags);
                    }
                    else
                    {
                        foreach (var tag in tags)
                        {
                            var exists = false;

                            foreach (var t in ProjectController.Get().Tags)
                            {
                                if (t.TagVariableName == tag.TagVariableName
                                    && t.TagVariableId == tag.TagVariableId
                                    && t.TagVariableType == tag.TagVariableType)
                                {
                                    exists = true;
                                }
                            }

                            if (!exists)
                                ProjectController.Get().Tags.Add(tag);
                        }
                    }

                    if (ProjectController.Get().Tags.Count > before)
                        ProjectController.Get().SaveRequired = true;

                    ProjectController.Get().ActiveProject = ProjectController.Get().ActiveProject; // Raise event ... 
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after a tag definition import. A tag definition carries both
        /// messages and tags, so both merges run, messages first. On a worker exception only a log
        /// entry is written, and the controls are re-enabled on every path so the UI never stays
        /// locked.
        /// </summary>
        private void _BGImportTagDef_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                logger.Error("Tag definition import failed. " + e.Error.Message);
                ImportEnableControls();
                return;
            }
            // ImportDefinitionResult is a struct, so e.Result holds a boxed copy that is unboxed
            // here. With an empty file name both lists are null and the merges do nothing.
            var r = (ImportDefinitionResult)e.Result;
            ImportCANMessages(r.ImportedMessages);
            ImportTags(r.Tags);

            ImportEnableControls();
        }

        /// <summary>
        /// Worker thread: parses the file with TagDefinitionImporter and returns its messages and
        /// conversion variables. Any exception from the importer surfaces as e.Error in the
        /// completion handler, not here.
        /// </summary>
        private void _BGImportTagDef_DoWork(object sender, DoWorkEventArgs e)
        {
            var a = (ImportDefinitionArg)e.Argument;
            var r = new ImportDefinitionResult();
            if (!string.IsNullOrEmpty(a.FileName))
            {
                TagDefinitionImporter importer = new TagDefinitionImporter();
                TagDefinition tagFile = importer.ImportFromFile(a.FileName);
                r.ImportedMessages = tagFile.Messages;
                r.Tags = tagFile.ConversionVariables;

            }
            e.Result = r;
        }

        /// <summary>
        /// UI-thread completion for a CAN definition import. Only messages are merged, and the
        /// error path matches the tag import, so the controls are re-enabled in every case.
        /// </summary>
        private void _BGImportCANDef_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                logger.Error("CAN definition import failed. " + e.Error.Message);
                ImportEnableControls();
                return;
            }
            var r = (ImportDefinitionResult)e.Result;
            ImportCANMessages(r.ImportedMessages);

            ImportEnableControls();
        }

        /// <summary>
        /// Worker thread: reads a CAN definition file and returns only its project messages,
        /// leaving Tags null.
        /// </summary>
        private void _BGImportCANDef_DoWork(object sender, DoWorkEventArgs e)
        {
            var a = (ImportDefinitionArg)e.Argument;
            var r = new ImportDefinitionResult();
            if (!string.IsNullOrEmpty(a.FileName))
            {
                CANDefinitionImporter importer = new CANDefinitionImporter();
                CANDefinition canFile = importer.FromCANDefinitionFile(a.FileName);
                r.ImportedMessages = canFile.ProjectCANMessages;

            }
            e.Result = r;
        }
        #endregion

        #region Window / document handling

        /// <summary>
        /// Handler for the project controller's save-required event, subscribed in the constructor:
        /// true adds an asterisk to the title, false restores the title captured at construction.
        /// </summary>
        void MainForm_ProjectSaveRequired(bool save)
        {
            if (save)
            {
                // Any edit invalidates the last check, so exports need a new one.
                dataValid = false;
                this.Text = this._OriginalText + "*";
            }
            else
            {
                this.Text = this._OriginalText;
            }
        }

        #endregion

        #region Background validation checks



        /// <summary>
        /// UI-thread end of a validation run. It stops the marquee, re-enables the View menu that
        /// tsmiCheckDataValid_Click disabled, and stores the outcome in dataValid, which both
        /// export handlers check.
        /// </summary>
        void _BGValidate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var result = (ValidateResult)e.Result;

            tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            tsinfoProgressBar.Visible = false;
            tsmiView.Enabled = true;

            if (result.Success)
            {
                tsinfoNotification.Text = string.Format("Assembly validation success!");
                dataValid = true;
            }
            else
            {
                tsinfoNotification.Text = string.Format("Assembly validation failed.");
                dataValid = false;

                // Only ErrorMessage entries reach the notification controller; other INotify kinds
                // in the list are dropped here. The controller was cleared when the run started,
                // so it shows only this run's errors.
                foreach (INotify notify in result.ErrMsgs)
                {
                    if (notify is ErrorMessage)
                        InfoController.Instance.NewErrorOccured(notify as ErrorMessage);
                }
            }
        }

        void _BGValidate_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Worker thread: runs the layout, variable and datalogger checks in that order, each
        /// returning a list that is empty when it found nothing. All three always run, so a single
        /// run reports every problem at once.
        /// </summary>
        void _BGValidate_DoWork(object sender, DoWorkEventArgs e)
        {
            var result = new ValidateResult();

            List<INotify> canLayoutErrMsgs = CANLayoutValid();
            List<INotify> variableErrMsgs = ValidateVariables();
            List<INotify> dataloggerConfigErrMsgs = ValidateDataloggerConfigEntries();

            if (canLayoutErrMsgs.Count == 0
                && variableErrMsgs.Count == 0
                && dataloggerConfigErrMsgs.Count == 0)
            {
                result.Success = true;
            }
            else
            {
                result.Success = false;
                // The layout list becomes the combined list and the other two are appended to it,
                // so errors appear grouped: layout first, then variables, then datalogger entries.
                result.ErrMsgs = canLayoutErrMsgs;
                result.ErrMsgs.AddRange(variableErrMsgs);
                result.ErrMsgs.AddRange(dataloggerConfigErrMsgs);
            } // end if valid check

            e.Result = result;
        }

        #endregion

        #region Various meny clicks

        /// <summary>
        /// View menu entries each open a docked window, or show it again if it already exists.
        /// </summary>
        private void variableFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateOrView_DefinitionForm();
        }

        private void projectControllerFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateOrView_ProjectForm();
        }

        private void notificationPanelFormToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateOrView_InfoForm();
        }

        private void toolStripBottom_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        #endregion

        #region Window / form handling



        /// <summary>
        /// Creates the definition window on first use or after it was closed and disposed.
        /// Show(dPanel) comes first so the content is attached to the panel when the saved width
        /// and dock state are applied. An existing window that is not activated is shown again; an
        /// activated one is brought to the front.
        /// </summary>
        protected void CreateOrView_DefinitionForm()
        {
            if (VF == null || VF.IsDisposed)
            {
                VF = new VariableForm();

                VF.Show(dPanel);

                if (Configuration.Instance.Config.WindowCANDefinition != null)
                {
                    VF.Width = Configuration.Instance.Config.WindowCANDefinition.DockedWidth;
                    VF.DockState = Configuration.Instance.Config.WindowCANDefinition.DockStyle;
                }
                VF.Show();
            }
            else
            {
                if (!VF.IsActivated)
                {
                    VF.Show(dPanel);
                }
                else
                    VF.BringToFront();
            }
        }

        /// <summary>
        /// Same pattern as the definition window; with no saved settings the project window docks
        /// on the left. An already activated project window is left as it is.
        /// </summary>
        protected void CreateOrView_ProjectForm()
        {
            if (PCF == null || PCF.IsDisposed)
            {
                PCF = new ProjectControllerForm();

                PCF.Show(dPanel);

                if (Configuration.Instance.Config.WindowProject != null)
                {
                    PCF.Width = Configuration.Instance.Config.WindowProject.DockedWidth;
                    PCF.DockState = Configuration.Instance.Config.WindowProject.DockStyle;
                }
                else
                    PCF.DockState = DockState.DockLeft;

                PCF.Show();
            }
            else
            {
                if (!PCF.IsActivated)
                {
                    PCF.Show(dPanel);
                }
            }
        }

        /// <summary>
        /// Same pattern again; with no saved settings the notification window docks at the bottom.
        /// </summary>
        protected void CreateOrView_InfoForm()
        {
            if (NPF == null || NPF.IsDisposed)
            {
                NPF = new NotificationPanelForm();

                NPF.Show(dPanel);

                if (Configuration.Instance.Config.WindowNotification != null)
                {
                    NPF.Width = Configuration.Instance.Config.WindowNotification.DockedWidth;
                    NPF.DockState = Configuration.Instance.Config.WindowNotification.DockStyle;
                }
                else
                {
                    NPF.DockState = DockState.DockBottom;
                }

                NPF.Show();
            }
            else
            {
                if (!NPF.IsActivated)
                {
                    NPF.Show(dPanel);
                }
            }
        }

        #endregion

        #region File menu handling

        /// <summary>
        /// Turns on the menus that need a project: validation, view and both definition imports.
        /// The designer leaves these disabled until a project is created or a load starts.
        /// </summary>
        void EnableOpenOrNewProjectMenus()
        {
            // Validation menu
            tsmiMainValidation.Enabled = true;

            // View menu
            tsmiView.Enabled = true;

            // Import 
            tsmiImportCANDefinition.Enabled = true;
            tsmiImportTagDefinition.Enabled = true;
        }

        /// <summary>
        /// Turns the validation and view menus off again; the import items keep their current
        /// state.
        /// </summary>
        void DisableOpenOrNewProjectMenus()
        {
            // Validation menu
            tsmiMainValidation.Enabled = false;

            // View menu
            tsmiView.Enabled = false;
        }

        /// <summary>
        /// Starts a new empty project: enables the project menus, reopens the tool windows recorded
        /// as visible, clears dataValid, and then assigns a fresh empty project as the active one.
        /// </summary>
        private void tsmiFileNew_Click(object sender, EventArgs e)
        {
            EnableOpenOrNewProjectMenus();

            // Each window is reopened only when a saved layout exists (WindowLayout non-null) and
            // its own record says it was visible; SaveWindowStates writes those flags at close.
            if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowCANDefinition.Visible)
                CreateOrView_DefinitionForm();

            if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowProject.Visible)
                CreateOrView_ProjectForm();

            if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowNotification.Visible)
                CreateOrView_InfoForm();

            if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowLayout.Visible)
                CreateOrShow_MessageLayoutForm();

            dataValid = false;
            ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
        }

        /// <summary>
        /// Close raises FormClosing, which may prompt to save and writes the configuration, before
        /// the form is disposed and the message loop ends.
        /// </summary>
        private void tsmiExit_Click(object sender, EventArgs e)
        {
            Close();
            Dispose();
            Application.Exit();
        }

        /// <summary>
        /// Entry point for opening a project file, also callable from outside the form. It does
        /// nothing while a load is already running. Otherwise it locks the main menu and the tool
        /// windows, starts the worker with the path and shows a running marquee; the worker's
        /// completion handler undoes each of these steps.
        /// </summary>
        public void LoadProject(string project)
        {
            if (!_BGWOpenProject.IsBusy)
            {
                mainMenu.Enabled = false;
                dataValid = false;

                EnableOpenOrNewProjectMenus();

                // The UI is locked after the worker has started. RunWorkerCompleted is raised on
                // the UI thread, so it cannot run before this method returns.
                _BGWOpenProject.RunWorkerAsync(project);

                tsinfoProgressBar.MarqueeAnimationSpeed = 10;
                tsinfoProgressBar.Visible = true;

                tsinfoNotification.Text = string.Format("Loading project file: {0}", project);

                if (VF != null)
                    VF.Enabled = false;

                if (PCF != null)
                    PCF.Enabled = false;

                if (NPF != null)
                    NPF.Enabled = false;

                if (SU != null)
                    SU.Enabled = false;
            }
        }

        /// <summary>
        /// Asks for a project file; cancelling the dialog leaves the current project untouched.
        /// </summary>
        private void tsmiFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            dialog.Filter = "Joy project (*.jproj)|*.jproj|All files (*.*)|*.*";
            DialogResult fileResult = dialog.ShowDialog();

            if (fileResult != DialogResult.OK)
            {
                return;
            }

            LoadProject(dialog.FileName);
        }

        /// <summary>
        /// Worker thread: reads the project file against the configured schema, replaces the
        /// current messages, makes the result the active project and adds it to the recent-project
        /// list. Each of the four known load exceptions maps to a negative code and a message box
        /// posted to the UI thread; any other exception escapes into e.Error.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The path passed by LoadProject through RunWorkerAsync.
            string projectFile = e.Argument as string;

            int result = 0;
            var loadResult = new LoadProjectResult();

            // report message / chagne activeproject
            try
            {
                // Fixed two-second pause before reading, so every load takes at least that long.
                Thread.Sleep(2000);
                var activeProject = new ProjectFileXML(Properties.Settings.Default.CANdefSchema).ReadProjectFile(projectFile);
                // Current messages are cleared only once the file has been read, so a failed load
                // leaves them in place.
                if (ProjectController.Get().Messages != null)
                {
                    ProjectController.Get().ClearMessages();
                }
                // The active project is set here on the worker thread, and set again from
                // loadResult by the completion handler when the code is 0.
                ProjectController.Get().ActiveProject = activeProject;
                loadResult.ActiveProject = activeProject;
                var project = new ProjectDetails();
                project.ProjectName = activeProject.ProjectName;
                project.ProjectFile = activeProject.ProjectFileName;
                // Records the name and file in the configuration's recent-project list;
                // FormClosing later looks that entry up by file name.
                Configuration.Instance.AddRecentProject(project);
            }
            catch (ProjectFileUnknownException)
            {
                // On this worker thread InvokeRequired is true once the form's handle exists, so
                // BeginInvoke queues the message box on the UI thread without waiting for the user
                // to dismiss it.
                if (InvokeRequired)
                {
                    BeginInvoke((Action)(() =>
                    {
                        MessageBox.Show("File format not know");
                    }));
                }
                result = -1;
            }
            catch (PropertyFileFormatException)
            {
                if (InvokeRequired)
                {
                    BeginInvoke((Action)(() =>
                    {
                        MessageBox.Show("Project file has an invalid format.");
                    }));
                }
                result = -2;
            }
            catch (ProjectFileNotFoundException)
            {
                if (InvokeRequired)
                {
                    BeginInvoke((Action)(() =>
                    {
                        MessageBox.Show("Project file could not be found.");
                    }));
                }
                result = -3;
            }
            catch (SchemaNotFoundException)
            {
                if (InvokeRequired)
                {
                    BeginInvoke((Action)(() =>
                    {
                        MessageBox.Show("Project schema file could not be found. This is needed to validate project files.");
                    }));
                }
                result = -4;
            }


            // Stays 0 unless one of the catch blocks replaced it.
            loadResult.ResultCode = result;

            e.Result = loadResult;
        }

        /// <summary>
        /// UI thread: turns the load outcome into status text and restores everything LoadProject
        /// disabled. Code 0 also reopens the tool windows saved as visible and assigns the loaded
        /// project again; -4 gets a schema-specific message; -1, -2 and -3 share the generic one.
        /// Every branch re-enables the main menu, stops the marquee and re-enables the windows.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                logger.Error("Could not load project. " + e.Error.Message);
            // BackgroundWorker throws if e.Result is read while e.Error is set, so a substitute
            // result with code -1 routes a worker exception to the default branch.
            var loadResult = e.Error == null ? (LoadProjectResult)e.Result : new LoadProjectResult { ResultCode = -1 };
            int result = loadResult.ResultCode;
            switch (result)
            {
                case 0:
                    Console.WriteLine("Done loading project file...");

                    mainMenu.Enabled = true;
                    tsinfoProgressBar.MarqueeAnimationSpeed = 0;
                    tsinfoProgressBar.Visible = false;

                    tsinfoNotification.Text = string.Format("Loaded project successfully");

                    if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowCANDefinition.Visible)
                        CreateOrView_DefinitionForm();

                    if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowProject.Visible)
                        CreateOrView_ProjectForm();

                    if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowNotification.Visible)
                        CreateOrView_InfoForm();

                    if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowLayout.Visible)
                        CreateOrShow_MessageLayoutForm();

                    if (VF != null)
                        VF.Enabled = true;

                    if (PCF != null)
                        PCF.Enabled = true;

                    if (NPF != null)
                        NPF.Enabled = true;

                    if (SU != null)
                        SU.Enabled = true;

                    // Assigned again from the UI thread, after the windows above have been opened
                    // or shown again.
                    if (loadResult.ActiveProject != null)
                    {
                        ProjectController.Get().ActiveProject = loadResult.ActiveProject;
                    }
                    break;
                case -4:
                    tsinfoNotification.Text = string.Format("Schema not located. This might be because of a non-complete install.");

                    mainMenu.Enabled = true;
                    tsinfoProgressBar.MarqueeAnimationSpeed = 0;
                    tsinfoProgressBar.Visible = false;

                    if (VF != null)
                        VF.Enabled = true;

                    if (PCF != null)
                        PCF.Enabled = true;

                    if (NPF != null)
                        NPF.Enabled = true;

                    if (SU != null)
                        SU.Enabled = true;
                    break;
                default:
                    tsinfoNotification.Text = string.Format("Could not load project.");

                    mainMenu.Enabled = true;
                    tsinfoProgressBar.MarqueeAnimationSpeed = 0;
                    tsinfoProgressBar.Visible = false;

                    if (VF != null)
                        VF.Enabled = true;

                    if (PCF != null)
                        PCF.Enabled = true;

                    if (NPF != null)
                        NPF.Enabled = true;

                    if (SU != null)
                        SU.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Only writes to the console; the load worker makes no ReportProgress call.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Console.WriteLine("Progress update " + e.ProgressPercentage);
        }

        #endregion

        #region CAN Layout Validation


        /// <summary>
        /// Resolves brace-wrapped names from a regex match collection to CAN variables in the
        /// project. Each name is first entered with a null value; the messages are then searched in
        /// list order and the first variable with exactly that name wins, and names never found
        /// stay mapped to null. For example, matches "{rpm}" and "{temp}" with only rpm defined
        /// give rpm → its variable and temp → null.
        /// </summary>
        private Dictionary<string, CANVariable> GetScriptedCANVariables(MatchCollection collection)
        {
            var dict = new Dictionary<string, CANVariable>();

            for (var i = 0; i < collection.Count; i++)
            {
                // Trim removes every leading and trailing brace character, so "{rpm}" becomes
                // "rpm".
                var variablename = collection[i].Value.Trim(new[] { '{', '}' });

                dict.Add(variablename, null);

                var found = false;

                // Each message kind keeps its variables differently: single and string messages in
                // one list, multi messages per segment, param messages per parameter. The nested
                // kinds use exitouter to leave both inner loops after a hit.
                foreach (var msg in ProjectController.Get().Messages)
                {
                    if (msg is CANMessageSingle)
                    {
                        var @singlemessage = msg as CANMessageSingle;
                        foreach (var vvar in @singlemessage.MessageVariables)
                        {
                            CANMessageVariable message = vvar;

                            if (message.Variable.VariableName == variablename)
                            {
                                Console.WriteLine(@"Found matching can variable");
                                dict[variablename] = message.Variable;
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (msg is CANMessageMulti)
                    {
                        var multimessage = msg as CANMessageMulti;

                        var exitouter = false;

                        foreach (var segment in multimessage.MessageSegments)
                        {
                            foreach (var vvar in segment.MessageVariables)
                            {
                                CANMessageVariable message = vvar;

                                if (message.Variable.VariableName == variablename)
                                {
                                    Console.WriteLine(@"Found matching can variable");
                                    dict[variablename] = message.Variable;
                                    found = true;
                                    exitouter = true;
                                    break;
                                }
                            }

                            if (exitouter)
                            {
                                break;
                            }
                        }
                    }
                    else if (msg is CANMessageString)
                    {
                        var stringmessage = msg as CANMessageString;
                        foreach (var vvar in stringmessage.MessageVariables)
                        {
                            CANMessageVariable message = vvar;

                            if (message.Variable.VariableName == variablename)
                            {
                                Console.WriteLine(@"Found matching can variable");
                                dict[variablename] = message.Variable;
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (msg is CANMessageParam)
                    {
                        var parammessage = msg as CANMessageParam;

                        var exitouter = false;

                        foreach (var param in parammessage.MessageParams)
                        {
                            foreach (var vvar in param.MessageVariables)
                            {
                                CANMessageVariable message = vvar;

                                if (message.Variable.VariableName == variablename)
                                {
                                    Console.WriteLine(@"Found matching can variable");
                                    dict[variablename] = message.Variable;
                                    found = true;
                                    exitouter = true;
                                    break;
                                }
                            }

                            if (exitouter)
                            {
                                break;
                            }
                        }
                    }

                    // found ends the scan over messages as soon as any message supplies the name.
                    if (found)
                    {
                        break;
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Checks every message for negative ids, duplicate id/port pairs, variable names reused by
        /// a different variable object, overlapping variables, more than 64 bits of variables, and
        /// a last variable running past bit 64. It returns the error list, empty when all checks
        /// pass or when the message list is null. The limits apply per message for single messages,
        /// per segment for multi messages and per parameter for param messages; string messages are
        /// not checked. The variable lists are sorted in place along the way.
        /// </summary>
        List<INotify> CANLayoutValid()
        {
            //          Layout validation requirements
            //
            //           1 - CAN Message ID must be unique for each message
            //
            //           2 - Defined CAN Message Variables must be unique for each CAN Message
            //
            //           3 - CAN Message Variables must not overlap
            //

            List<INotify> notify = new List<INotify>();

            bool success = true;

            Console.WriteLine("Checking if data is valid");

            if (ProjectController.Get().Messages != null)
            {
                int messageSize = 0;
                int tmpMessageSize;

                // Keys are "id:port" strings; for example, id 256 on port 1 gives "256:1". The
                // same id on two ports is therefore allowed, but a repeat on one port is reported.
                HashSet<string> messageUniqueIdCheck = new HashSet<string>();

                // Holds every variable object seen in any message so far. Meeting the same object
                // again is accepted as a shared copy; a different object with a name already seen
                // is reported.
                HashSet<CANVariable> variables = new HashSet<CANVariable>();

                foreach (var message in ProjectController.Get().Messages)
                {
                    // String messages pass through without any check.
                    if (message is CANMessageString)
                    {
                        var stringmsg = message as CANMessageString;
                    }
                    else if (message is CANMessageSingle)
                    {
                        #region CANMessageSingle

                        var singlemsg = message as CANMessageSingle;

                        if (message.CANMessageId < 0)
                        {
                            notify.Add(new ErrorMessage("Message Id cannot be negative.", message));
                            success = false;
                        }

                        tmpMessageSize = 0;
                        CANMessageVariable lastmsgVar = null;
                        CANMessageVariable msgVar;

                        int vStart = 0;
                        int vEnd = 0;


                        // Sorting by start bit first lets the overlap test below look only at the
                        // previous variable; it also reorders the message's own variable list.
                        singlemsg.MessageVariables.Sort(new SortMessageVariables());
                        foreach (CANMessageVariable vvar in singlemsg.MessageVariables)
                        {
                            msgVar = vvar;

                            // Sizes are summed and compared with 64, the bit size of a classic CAN
                            // data field. For example, four 16-bit variables give 64 and pass,
                            // while one more 1-bit variable makes 65 and is reported.
                            tmpMessageSize += msgVar.Variable.VariableSize;
                            lastmsgVar = msgVar;

                            // Contains uses the variable's equality, so only a variable not yet
                            // recorded is compared by name against all recorded ones.
                            if (!variables.Contains(msgVar.Variable))
                            {
                                var found = false;

                                foreach (CANVariable cvar in variables)
                                {
                                    CANVariable cvariable = cvar;

                                    if (msgVar.Variable.VariableName == cvariable.VariableName)
                                    {
                                        notify.Add(new ErrorMessage("Variable already exists in this message.", message, msgVar.Variable));
                                        success = false;
                                        found = true;
                                        break;

                                    }
                                }

                                if (!found)
                                    variables.Add(msgVar.Variable);
                            }

                            // Both bounds at zero mark the first variable of the message; after
                            // that, each variable is tested against the span [start, start+size)
                            // of the variable before it. For example, a variable at bit 0 with
                            // size 8 sets the span to [0,8); a next variable at bit 4 falls inside
                            // and is reported, while one at bit 8 does not.
                            if (vStart == 0 && vEnd == 0)
                            {
                                vStart = msgVar.VariableStartBit;
                                vEnd = msgVar.Variable.VariableSize + vStart;
                            }
                            else
                            {
                                if (msgVar.VariableStartBit >= vStart && msgVar.VariableStartBit < vEnd)
                                {
                                    notify.Add(new ErrorMessage("Message has a variable overlapping another.", message, msgVar.Variable));

                                    success = false;
                                }

                                vStart = msgVar.VariableStartBit;
                                vEnd = msgVar.Variable.VariableSize + vStart;
                            }
                        }

                        Console.WriteLine("Size is {0}", tmpMessageSize);

                        if (tmpMessageSize > 64)
                        {
                            notify.Add(new ErrorMessage("Message variables size exceed maximum limit.", message));
                            success = false;
                        }


                        // After sorting, the last variable has the highest start bit, so its end
                        // is checked against 64. A variable starting at bit 56 with size 16 ends
                        // at 72 and is reported even when the total size is within the limit.
                        if (lastmsgVar != null)
                        {
                            if (lastmsgVar.VariableStartBit + lastmsgVar.Variable.VariableSize > 64)
                            {
                                notify.Add(new ErrorMessage("Message variables out of bounds with maximum CAN data size.", message));
                                success = false;
                            }
                        }

                        // The id/port key is checked after the variable checks, so a duplicate
                        // message still has its own layout problems reported.
                        if (messageUniqueIdCheck.Contains(message.CANMessageId + ":" + message.PortNumber))
                        {
                            notify.Add(new ErrorMessage("Message name already exists.", message));
                            success = false;
                        }
                        else
                        {
                            messageUniqueIdCheck.Add(message.CANMessageId + ":" + message.PortNumber);
                        }

                        #endregion
                    }
                    else if (message is CANMessageMulti)
                    {
                        #region CANMessageMulti

                        // A multi message has one id, so the id and key checks run once per
                        // message, while size and overlap tracking start again for every segment.
                        var multimsg = message as CANMessageMulti;

                        if (message.CANMessageId < 0)
                        {
                            notify.Add(new ErrorMessage("Message Id cannot be negative.", message));
                            success = false;
                        }

                        tmpMessageSize = 0;
                        CANMessageVariable lastmsgVar = null;

                        foreach (var segment in multimsg.MessageSegments)
                        {
                            // Reset for each segment, so the 64-bit total applies to each segment
                            // on its own and sizes do not add up across segments.
                            tmpMessageSize = 0;
                            int vStart = 0;
                            int vEnd = 0;


                            segment.MessageVariables.Sort(new SortMessageVariables());
                            foreach (CANMessageVariable vvar in segment.MessageVariables)
                            {
                                CANMessageVariable msgVar = vvar;

                                tmpMessageSize += msgVar.Variable.VariableSize;
                                lastmsgVar = msgVar;

                                if (!variables.Contains(msgVar.Variable))
                                {
                                    var found = false;

                                    foreach (CANVariable cvar in variables)
                                    {
                                        CANVariable cvariable = cvar;

                                        if (msgVar.Variable.VariableName == cvariable.VariableName)
                                        {
                                            notify.Add(new ErrorMessage("Message segment " + segment.SegmentId + " has variable that already exists and is not a copy of other variable.", multimsg, msgVar.Variable));
                                            success = false;

                                            found = true;
                                            break;

                                        }
                                    }

                                    if (!found)
                                        variables.Add(msgVar.Variable);
                                }

                                if (vStart == 0 && vEnd == 0)
                                {
                                    vStart = msgVar.VariableStartBit;
                                    vEnd = msgVar.Variable.VariableSize + vStart;
                                }
                                else
                                {
                                    if (msgVar.VariableStartBit >= vStart && msgVar.VariableStartBit < vEnd)
                                    {
                                        notify.Add(new ErrorMessage("Message has a variable overlapping another.", multimsg, msgVar.Variable));

                                        success = false;
                                    }

                                    vStart = msgVar.VariableStartBit;
                                    vEnd = msgVar.Variable.VariableSize + vStart;
                                }
                            }

                            Console.WriteLine("Size is {0}", tmpMessageSize);

                            if (tmpMessageSize > 64)
                            {
                                notify.Add(new ErrorMessage("Message segment " + segment.SegmentId.ToString("X") + " variables size exceed maximum limit.", multimsg));
                                success = false;
                            }

                            if (lastmsgVar != null)
                            {
                                if (lastmsgVar.VariableStartBit + lastmsgVar.Variable.VariableSize > 64)
                                {
                                    notify.Add(new ErrorMessage("Message variables out of bounds with maximum CAN data size.", message));
                                    success = false;
                                }
                            }
                        }

                        if (messageUniqueIdCheck.Contains(message.CANMessageId + ":" + message.PortNumber))
                        {
                            notify.Add(new ErrorMessage("Message " + message.CANMessageId.ToString("X") + " name already exists.", message));
                            success = false;
                        }
                        else
                        {
                            messageUniqueIdCheck.Add(message.CANMessageId + ":" + message.PortNumber);
                        }

                        #endregion
                    }
                    else if (message is CANMessageParam)
                    {
                        #region CANMessageParam

                        // Param messages get the same checks for each parameter, plus tracking of
                        // parameter headers; msgParamId lists the ParamIds whose header variable
                        // has been seen in this message.
                        var paramsmsg = message as CANMessageParam;

                        List<int> msgParamId = new List<int>();

                        if (message.CANMessageId < 0)
                        {
                            notify.Add(new ErrorMessage("Message Id cannot be negative.", message));
                            success = false;
                        }

                        tmpMessageSize = 0;
                        CANMessageVariable lastmsgVar = null;

                        foreach (var param in paramsmsg.MessageParams)
                        {
                            tmpMessageSize = 0;
                            int vStart = 0;
                            int vEnd = 0;


                            param.MessageVariables.Sort(new SortMessageVariables());
                            foreach (CANMessageVariable vvar in param.MessageVariables)
                            {
                                CANMessageVariable msgVar = vvar;
                                tmpMessageSize += msgVar.Variable.VariableSize;
                                lastmsgVar = msgVar;

                                if (!variables.Contains(msgVar.Variable))
                                {
                                    var found = false;

                                    foreach (CANVariable cvar in variables)
                                    {
                                        CANVariable cvariable = cvar;

                                        // Variables named "Parameter Header" are exempt from the
                                        // name check, since each parameter carries one under that
                                        // same name.
                                        if (msgVar.Variable.VariableName == cvariable.VariableName && msgVar.Variable.VariableName != "Parameter Header")
                                        {
                                            notify.Add(new ErrorMessage("Message Param " + param.ParamId + " has variable that already exists and is not a copy of other variable.", paramsmsg, msgVar.Variable));
                                            success = false;

                                            found = true;
                                            break;

                                        }
                                    }

                                    if (!found)
                                        variables.Add(msgVar.Variable);
                                }

                                // A header whose ParamId is not listed yet records that id; a
                                // header whose id is already listed adds an error. For example,
                                // two parameters that both use ParamId 3 give one error, at the
                                // second header.
                                if (msgVar.Variable.VariableName == "Parameter Header")
                                {
                                    if (!msgParamId.Contains(param.ParamId))
                                    {
                                        var found = false;

                                        foreach (int pId in msgParamId)
                                        {
                                            uint paramId = (uint)pId;

                                            if (paramId == param.ParamId) 
                                            {
                                                notify.Add(new ErrorMessage("Message Param " + param.ParamId + " has variable With this ParameterID that already exists and is not a copy of other variable.", paramsmsg, msgVar.Variable));
                                                success = false;

                                                found = true;
                                                break;
                                            }
                                        }

                                        if (!found) msgParamId.Add(param.ParamId);
                                    }
                                    else
                                    {
                                        notify.Add(new ErrorMessage("Message Param " + param.ParamId + " has variable With this ParameterID that already exists and is not a copy of other variable.", paramsmsg, msgVar.Variable));
                                    }
                                }
                                

                                if (vStart == 0 && vEnd == 0)
                                {
                                    vStart = msgVar.VariableStartBit;
                                    vEnd = msgVar.Variable.VariableSize + vStart;
                                }
                                else
                                {
                                    if (msgVar.VariableStartBit >= vStart && msgVar.VariableStartBit < vEnd)
                                    {
                                        notify.Add(new ErrorMessage("Message has a variable overlapping another.", paramsmsg, msgVar.Variable));

                                        success = false;
                                    }

                                    vStart = msgVar.VariableStartBit;
                                    vEnd = msgVar.Variable.VariableSize + vStart;
                                }
                            }

                            Console.WriteLine("Size is {0}", tmpMessageSize);

                            if (tmpMessageSize > 64)
                            {
                                notify.Add(new ErrorMessage("Message Param " + param.ParamId.ToString("X") + " variables size exceed maximum limit.", paramsmsg));
                                success = false;
                            }

                            if (lastmsgVar != null)
                            {
                                if (lastmsgVar.VariableStartBit + lastmsgVar.Variable.VariableSize > 64)
                                {
                                    notify.Add(new ErrorMessage("Message variables out of bounds with maximum CAN data size.", message));
                                    success = false;
                                }
                            }
                        }

                        if (messageUniqueIdCheck.Contains(message.CANMessageId + ":" + message.PortNumber))
                        {
                            notify.Add(new ErrorMessage("Message " + message.CANMessageId.ToString("X") + " name already exists.", message));
                            success = false;
                        }
                        else
                        {
                            messageUniqueIdCheck.Add(message.CANMessageId + ":" + message.PortNumber);
                        }

                        #endregion

                    }

                } // End loop

            } // End message count



            return notify;
        }

        /// <summary>
        /// Checks the datalogger configuration entries of the active project. Only entries whose
        /// runtime type is exactly CANConfigEntry are checked, since GetType equality skips
        /// subclasses. A message id of 0 is reported; otherwise, when the datalogger name has
        /// restrictions in SampleLogRestrictions, the log rate and then the sample rate must lie
        /// within the inclusive min/max. Returns an empty list when there is no project, no
        /// configuration or no entries.
        /// </summary>
        List<INotify> ValidateDataloggerConfigEntries()
        {
            var notifyList = new List<INotify>();

            if (ProjectController.Get().ActiveProject != null
                && ProjectController.Get().ActiveProject.CANConfiguration != null)
            {
                var can = ProjectController.Get().ActiveProject.CANConfiguration;

                if (can.ConfigEntries != null)
                {
                    foreach (BaseConfigEntry que in can.ConfigEntries)
                    {
                        if (que.GetType() == typeof(CANConfigEntry))
                        {
                            var config = que as CANConfigEntry;

                            if (config.MessageId == 0)
                            {
                                notifyList.Add(new ErrorMessage(string.Format("Config entry [{0}] does NOT have a valid message ID.", que.Name)));
                            }
                            else
                            {
                                if (DataloggerConfig.SampleLogRestrictions.ContainsKey(que.DLName))
                                {
                                    var r = DataloggerConfig.SampleLogRestrictions[que.DLName];

                                    // The log rate is checked first and the sample rate only when
                                    // the log rate passes, so an entry gets at most one range
                                    // error per run. For example, with limits 1–100, a log rate of
                                    // 0 is reported even if the sample rate is also out of range;
                                    // values equal to a limit pass.
                                    if (config.LogRate < r.MinLogRate || config.LogRate > r.MaxLogRate)
                                    {
                                        notifyList.Add(new ErrorMessage(string.Format("Config entry [{0}] not within min/max log rate of {1}-{2} {3}",
                                            que.Name, r.MinLogRate, r.MaxLogRate, config.LogRateUnit.ToString().ToLower())));
                                    }
                                    else if (config.SampleRate < r.MinSampleRate || config.SampleRate > r.MaxSampleRate)
                                    {
                                        notifyList.Add(new ErrorMessage(string.Format("Config entry [{0}] not within min/max sample rate of {1}-{2} {3}",
                                            que.Name, r.MinSampleRate, r.MaxSampleRate, config.SampleRateUnit.ToString().ToLower())));
                                    }
                                }
                            } // end msg check
                        }
                    }
                }

            }


            return notifyList;
        }


        /// <summary>
        /// Starts validation when both lists exist and no run is in progress. The View menu stays
        /// disabled until the completion handler re-enables it, and the notification controller is
        /// cleared so old errors do not mix with the new run's; the designer binds this item to F5.
        /// </summary>
        private void tsmiCheckDataValid_Click(object sender, EventArgs e)
        {
            if (ProjectController.Get().Tags != null && ProjectController.Get().Messages != null)
            {
                if (!_BGValidate.IsBusy)
                {
                    _BGValidate.RunWorkerAsync();

                    tsinfoProgressBar.MarqueeAnimationSpeed = 10;
                    this.tsmiView.Enabled = false;
                    tsinfoProgressBar.Visible = true;
                    tsinfoNotification.Text = string.Format("Validating message layout.");

                    InfoController.Instance.ClearAll();


                }
            } // End 
        }

        #endregion

        #region About / help

        private void tsmiHelpAbout_Click(object sender, EventArgs e)
        {
            CANdefAbout about = new CANdefAbout();
            about.ShowDialog();
        }

        #endregion

        #region File => Save

        /// <summary>
        /// Writes the active project, creating an empty one first if none exists. A project without
        /// a file name asks for one, and cancelling returns with nothing written and SaveRequired
        /// unchanged. SaveRequired is cleared only after WriteProjectFile returns, so an exception
        /// from the writer leaves the project marked unsaved.
        /// </summary>
        void SaveProject()
        {
            if (ProjectController.Get().ActiveProject == null)
            {
                ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            }

            if (ProjectController.Get().ActiveProject.ProjectFileName == null)
            {
                SaveFileDialog dialog = new SaveFileDialog();

                dialog.Filter = "Joy project (*.jproj)|*.jproj|All files (*.*)|*.*";
                DialogResult fileResult = dialog.ShowDialog();

                if (fileResult != DialogResult.OK)
                {
                    return;
                }

                ProjectController.Get().ActiveProject.ProjectFileName = dialog.FileName;
                new ProjectFileXML(Properties.Settings.Default.CANdefSchema).WriteProjectFile(ProjectController.Get().ActiveProject);
                ProjectController.Get().SaveRequired = false;
            }
            else
            {
                new ProjectFileXML(Properties.Settings.Default.CANdefSchema).WriteProjectFile(ProjectController.Get().ActiveProject);
                ProjectController.Get().SaveRequired = false;
            }
        }

        private void tsmiSaveProject_Click(object sender, EventArgs e)
        {
            SaveProject();
        }

        /// <summary>
        /// Always asks for a path, even when the project already has one, then writes there and
        /// clears SaveRequired; the chosen path becomes the project's file name for later plain
        /// saves.
        /// </summary>
        private void tsmiProjectSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.Filter = "Joy project (*.jproj)|*.jproj|All files (*.*)|*.*";
            DialogResult fileResult = dialog.ShowDialog();

            if (fileResult != DialogResult.OK)
            {
                return;
            }

            if (ProjectController.Get().ActiveProject == null)
            {
                ProjectController.Get().ActiveProject = JoyProject.CreateNewEmptyProject();
            }

            ProjectController.Get().ActiveProject.ProjectFileName = dialog.FileName;
            new ProjectFileXML(Properties.Settings.Default.CANdefSchema).WriteProjectFile(ProjectController.Get().ActiveProject);
            ProjectController.Get().SaveRequired = false;
        }
        #endregion

        #region CANdef EXE Startup

        /// <summary>
        /// Create the log4net configuration file
        /// </summary>
        /// <param name="log4netfile"></param>
        /// <param name="logdir"></param>
        protected void CreateLog4Net(string log4netfile, string logdir)
        {
            // Indented output with one-space indents, with attributes kept on the element's own
            // line.
            var settings = new XmlWriterSettings()
            {
                Indent = true,
                IndentChars = " ",
                NewLineOnAttributes = false
            };

            // The using block disposes the writer, which flushes and closes the file. The
            // WriteStartElement/WriteEndElement pairs must stay balanced, since their nesting
            // mirrors the log4net element tree.
            using (XmlWriter xmlWriter = XmlWriter.Create(log4netfile, settings))
            {
                xmlWriter.WriteStartElement("log4net");

                #region Console Logger
                xmlWriter.WriteStartElement("appender");
                xmlWriter.WriteAttributeString("name", "Console");
                xmlWriter.WriteAttributeString("type", "log4net.Appender.ConsoleAppender");
                xmlWriter.WriteStartElement("layout");
                xmlWriter.WriteAttributeString("type", "log4net.Layout.PatternLayout");
                xmlWriter.WriteStartElement("conversionPattern");
                xmlWriter.WriteAttributeString("value", "%d [%t] %-5p %c - %m%n");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                #endregion

                #region Rolling File Logger
                // Rolling file appender: it appends to the file path passed in as logdir, rolls
                // over at 1000KB and keeps 7 backups, so there are at most 8 files of about 1000KB
                // each.
                xmlWriter.WriteStartElement("appender");
                xmlWriter.WriteAttributeString("name", "RollingFile");
                xmlWriter.WriteAttributeString("type", "log4net.Appender.RollingFileAppender");
                xmlWriter.WriteStartElement("file");
                xmlWriter.WriteAttributeString("value", logdir);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("appendToFile");
                xmlWriter.WriteAttributeString("value", "true");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("maximumFileSize");
                xmlWriter.WriteAttributeString("value", "1000KB");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("maxSizeRollBackups");
                xmlWriter.WriteAttributeString("value", "7");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement("layout");
                xmlWriter.WriteAttributeString("type", "log4net.Layout.PatternLayout");
                xmlWriter.WriteStartElement("conversionPattern");
                xmlWriter.WriteAttributeString("value", "%d [%t] %-5p %c - %m%n");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
                #endregion

                #region ROOT
                // Root logger at DEBUG level that refers to both appenders by the names written
                // above; renaming an appender needs the matching ref changed as well.
                xmlWriter.WriteStartElement("root");
                xmlWriter.WriteStartElement("level");
                xmlWriter.WriteAttributeString("value", "DEBUG");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("appender-ref");
                xmlWriter.WriteAttributeString("ref", "Console");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("appender-ref");
                xmlWriter.WriteAttributeString("ref", "RollingFile");
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
                #endregion

                xmlWriter.WriteEndElement();
            }

        }

        /// <summary>
        /// Creates the folder tree under the given application-data path, writes a fresh log4net
        /// file that points at a logs subfolder, records its path in the configuration and saves
        /// the configuration file. CreateDirectory does nothing for folders that already exist, so
        /// calling this over an existing tree only overwrites the log4net file and the
        /// configuration.
        /// </summary>
        protected void GenerateAppData(string _AppData)
        {

            // generate the Joy folder
            Directory.CreateDirectory(Path.Combine(_AppData, OVERHEAD_FOLDER));

            // generate the CANdef folder
            Directory.CreateDirectory(Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER));

            // generate log4net file, and point it to the logs directory
            string log4netconfigfile = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, "log4net.xml");
            // The directory must exist before log4net writes to it; logdir is then turned into the
            // log file path that the appender receives.
            string logdir = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, "logs");
            Directory.CreateDirectory(logdir);
            logdir = Path.Combine(logdir, "candef.logs");

            CreateLog4Net(log4netconfigfile, logdir);

            // save configuration program file
            var configfile = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, Properties.Settings.Default.config);

            // Set before saving, so the written configuration points at the new log4net file.
            Configuration.Instance.Config.log4net = log4netconfigfile;

            #region First Save

            bool saved = false;
            bool retry = true;


            // Repeats until the save succeeds or the user picks anything other than Retry; Abort
            // and Ignore both end the loop and leave the configuration unsaved. Only IOException
            // is caught.
            do
            {
                try
                {
                    Configuration.SaveToFile(configfile);
                    saved = true;
                }
                catch (System.IO.IOException ex)
                {
                    logger.Error("Could not save the application settings." + ex.Message);
                    if (MessageBox.Show("Could not save project settings. Would you like to retry?", "Saving project settings failed", MessageBoxButtons.AbortRetryIgnore) != DialogResult.Retry)
                    {
                        retry = false;
                    }
                }

            } while (!saved && retry);

            #endregion
        }


        /// <summary>
        /// Startup: finds the configuration file under application data, creating it on first run
        /// or re-creating it when it cannot be read, then configures log4net from the configured
        /// file or falls back to BasicConfigurator. It then restores the main window bounds,
        /// subscribes to repository changes and shows the start-up panel if that is enabled.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var filename = Path.Combine(appdata, OVERHEAD_FOLDER, PRODUCT_FOLDER, Properties.Settings.Default.config);


            // check if configuration doesn't exist, or log4net doesn't exist in the location pointed to by the config file ( or no config file in the first place )
            if (!File.Exists(filename))
            {
                // file does not exist, so create it, and autoconfigure logger
                GenerateAppData(appdata);

                // The configured log4net path is still checked after GenerateAppData; if it is
                // empty or absent, logging falls back to the basic console setup.
                if (string.IsNullOrEmpty(Configuration.Instance.Config.log4net) || !File.Exists(Configuration.Instance.Config.log4net))
                {
                    log4net.Config.BasicConfigurator.Configure();
                    logger.Warn("Could not locate valid log4net configuratio file");
                }
                else
                {
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(Configuration.Instance.Config.log4net));
                }
            }
            else
            {
                // config exists
                try
                {
                    // A configuration that cannot be read raises InvalidOperationException here.
                    // The catch rebuilds the application data and reads the new file once more; an
                    // exception on that second read is not caught in this method.
                    Configuration.InitializeFromFile(filename);
                }
                catch (InvalidOperationException ex)
                {
                    // config format error ...
                    logger.Error("Configuration file format was incorrect!. Creating new configuration file. " + ex.Message);


                    GenerateAppData(appdata);

                    Configuration.InitializeFromFile(filename);
                }

                // load log4net configuration file ...
                if (string.IsNullOrEmpty(Configuration.Instance.Config.log4net) || !File.Exists(Configuration.Instance.Config.log4net))
                {
                    log4net.Config.BasicConfigurator.Configure();
                    logger.Warn("Could not locate valid log4net configuratio file");
                }
                else
                {
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(Configuration.Instance.Config.log4net));
                }

            }

            // set globals
            PROJECT_CONFIG_FILE = filename;

            // try logging ...
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Starting CANdef");
                logger.Debug("AppData located @ " + appdata);
            }


            // Restores the position and size that FormClosing saved.
            if (Configuration.Instance.Config.MainWindow != null)
            {
                this.Location = new Point(Configuration.Instance.Config.MainWindow.X, Configuration.Instance.Config.MainWindow.Y);
                this.Size = new Size(Configuration.Instance.Config.MainWindow.Width, Configuration.Instance.Config.MainWindow.Height);
            }

            Configuration.Instance.Config.RepositoryChanged += RepositoryChanged;

            // The start-up panel is docked into dPanel and is among the windows that loading and
            // importing disable and re-enable.
            if (Configuration.Instance.Config.ShowStartup)
            {
                SU = new StartUp();
                SU.Show(dPanel);
            }
        }

        private void RepositoryChanged(string repository)
        {
            if (logger.IsDebugEnabled)
                logger.Debug("Repository changed to: " + repository);
        }

        /// <summary>
        /// Copies each tool window's visibility, dock state and geometry into its WindowDetails
        /// record in the configuration, which FormClosing then saves. Windows never created are
        /// skipped, so their records keep their old values. Floating windows record the float
        /// window's position (or the content's own when there is none) and their size; docked
        /// windows record only their width.
        /// </summary>
        void SaveWindowStates()
        {
            // The array may hold nulls; the dictionary holds only created windows, and the loop
            // skips anything not in it.
            Form[] forms = new Form[] { VF, PCF, NPF, MLF };
            var wconfigs = new Dictionary<Form, WindowDetails>();

            if (VF != null)
                wconfigs.Add(VF, Configuration.Instance.Config.WindowCANDefinition);

            if (PCF != null)
                wconfigs.Add(PCF, Configuration.Instance.Config.WindowProject);

            if (NPF != null)
                wconfigs.Add(NPF, Configuration.Instance.Config.WindowNotification);

            if (MLF != null)
                wconfigs.Add(MLF, Configuration.Instance.Config.WindowLayout);



            foreach (Form form in forms)
            {
                if (form == null || !wconfigs.ContainsKey(form))
                    continue;

                if ((form != null && form is DockContent))
                {
                    WindowDetails w = wconfigs[form];
                    var fc = form as DockContent;

                    if (form.Visible)
                    {
                        w.Visible = true;
                        w.DockStyle = fc.DockState;

                        if (fc.DockState == DockState.Float)
                        {
                            w.WindowState = WindowDetails.eWindowState.FLOATING;
                            if (fc.FloatPane.FloatWindow != null)
                            {
                                w.X = fc.FloatPane.FloatWindow.Location.X;
                                w.Y = fc.FloatPane.FloatWindow.Location.Y;
                            }
                            else
                            {
                                w.X = fc.Location.X;
                                w.Y = fc.Location.Y;
                            }

                            w.WindowWidth = fc.Size.Width;
                            w.WindowHeight = fc.Size.Height;
                        }
                        else
                        {
                            w.WindowState = WindowDetails.eWindowState.DOCKED;
                            w.DockedWidth = fc.Width;
                        }
                    }
                    else
                    {
                        w.Visible = false;
                    }

                }
                else
                {
                    // Forms that are not docking content are recorded as hidden.
                    WindowDetails w = wconfigs[form];
                    w.Visible = false;
                }
            }
        }

        /// <summary>
        /// On close: offers to save a modified project, updates the recent-project entry's name,
        /// stores the window states and main window bounds, then saves the configuration with a
        /// retry prompt. Answering No discards unsaved project changes, and closing is never
        /// cancelled here.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Check if any data needs to be saved.
            if (ProjectController.Get().SaveRequired)
            {
                // Display dialog, with save message (prompt for YES/NO)
                if (MessageBox.Show("Would you like to save the project?", "Save project", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Save required bools
                    SaveProject();

                }
            }

            // Update configuration
            var project = ProjectController.Get().ActiveProject;
            if (project != null)
            {
                var pname = project.ProjectName;
                var pfile = project.ProjectFileName;

                // Finds the recent-project entry by file name and copies the current name into it,
                // so a project renamed during the session is listed under its new name next time.
                var p = Configuration.Instance.FindProjectFor(pfile);
                if (p != null)
                {
                    p.ProjectName = project.ProjectName; // just update the name in a changed case
                }
            }

            SaveWindowStates();

            Configuration.Instance.Config.MainWindow.X = this.Location.X;
            Configuration.Instance.Config.MainWindow.Y = this.Location.Y;

            Configuration.Instance.Config.MainWindow.Width = this.Size.Width;
            Configuration.Instance.Config.MainWindow.Height = this.Size.Height;

            #region Save

            bool saved = false;
            bool retry = true;


            // Same retry loop as GenerateAppData, but with Retry/Cancel; Cancel lets the form
            // close without saving settings.
            do
            {
                try
                {
                    Configuration.SaveToFile(PROJECT_CONFIG_FILE);
                    saved = true;
                }
                catch (System.IO.IOException ex)
                {
                    logger.Error("Could not save the application settings." + ex.Message);
                    if (MessageBox.Show("Could not save project settings. Would you like to retry?", "Saving project settings failed", MessageBoxButtons.RetryCancel) != DialogResult.Retry)
                    {
                        retry = false;
                    }
                }

            } while (!saved && retry);

            #endregion

        }

        #endregion

        #region CAN Definition Export

        /// <summary>
        /// Exports messages, lookups and CAN configuration as an XML mapping file, but only after a
        /// successful validation since the last change; otherwise it shows the error prompt and
        /// exports nothing.
        /// </summary>
        private void tmiXmlExport_Click(object sender, EventArgs e)
        {
            if (!dataValid)
            {
                MessageBox.Show("Errors listed below need to be fixed first!", "CAN Message data error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else
            {
                if (ProjectController.Get().Messages != null)
                {
                    SaveFileDialog dialog = new SaveFileDialog();

                    dialog.Filter = "Joy CAN mapping (*.jcm)|*.jcm|All files (*.*)|*.*";
                    DialogResult fileResult = dialog.ShowDialog();

                    if (fileResult != DialogResult.OK)
                    {
                        return;
                    }
                    var exporter = new MessageExporterXML();
                    exporter.ExportMessages(ProjectController.Get().Messages,
                        ProjectController.Get().ActiveProject.Lookups,
                        ProjectController.Get().ActiveProject.CANConfiguration,
                        dialog.FileName,
                        false);
                }
            }
        }

        #endregion

        private void MainForm_KeyUp(object sender, KeyEventArgs e)
        {
            System.Console.WriteLine("Key pressed");
        }

        /// <summary>
        /// Unlike the other windows, this one toggles: a call on an activated layout window hides
        /// it. A new window gets a default 800×400 size. A saved floating layout also moves and
        /// resizes the float window, a saved docked layout gets only the saved width, and with no
        /// saved layout the window docks at the bottom.
        /// </summary>
        private void CreateOrShow_MessageLayoutForm()
        {
            if (MLF == null || MLF.IsDisposed)
            {
                MLF = new MessageLayoutForm();
                MLF.Size = new Size(800, 400);
                MLF.Show(dPanel);

                if (Configuration.Instance.Config.WindowLayout != null)
                {
                    MLF.DockState = Configuration.Instance.Config.WindowLayout.DockStyle;

                    if (Configuration.Instance.Config.WindowLayout.DockStyle == DockState.Float)
                    {
                        MLF.Location = new Point(Configuration.Instance.Config.WindowLayout.X, Configuration.Instance.Config.WindowLayout.Y);
                        Size s = new Size(Configuration.Instance.Config.WindowLayout.WindowWidth, Configuration.Instance.Config.WindowLayout.WindowHeight);

                        // The content and its float window both receive the saved position, and
                        // the float window also receives the saved size.
                        MLF.FloatPane.FloatWindow.Location = new Point(Configuration.Instance.Config.WindowLayout.X, Configuration.Instance.Config.WindowLayout.Y);
                        MLF.FloatPane.FloatWindow.Size = s;

                        this.MLF.Refresh();
                        this.MLF.Invalidate();
                    }
                    else
                    {
                        MLF.Width = Configuration.Instance.Config.WindowLayout.DockedWidth;
                    }
                }
                else
                {
                    MLF.DockState = DockState.DockBottom;
                }

                MLF.Show();
            }
            else
            {
                if (MLF.IsActivated)
                {
                    MLF.Hide();
                }
                else
                {
                    MLF.Show(dPanel);
                }
            }
        }
        private void messageLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateOrShow_MessageLayoutForm();
        }

        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.ToString() == "F6")
            {
            }
        }



        /// <summary>
        /// Runs the splash form's message loop; Application.Run blocks until the splash closes, so
        /// the calling thread stays occupied for that long.
        /// </summary>
        public static void RunSplash()
        {
            splash = new JoySplash(BuildInfo.Instance.Version);
            Application.Run(splash);
        }



        /// <summary>
        /// Closes the splash from another thread. When the form and its handle exist, KillMe is
        /// invoked on the splash's own thread; a handle that goes away in the meantime raises
        /// InvalidOperationException, which is only logged. Every branch disposes the form if
        /// needed and clears the field.
        /// </summary>
        void CloseSplash()
        {
            if (splash == null) return;
            if (splash.Created && splash.IsHandleCreated)
            {
                try
                {
                    splash.Invoke(new EventHandler(splash.KillMe));
                }
                catch (InvalidOperationException ex)
                {
                    logger.Warn("Created: " + splash.Created + " IsHandleCreated: " + splash.IsHandleCreated + " " + ex.Message);
                }
                finally
                {
                    if (!splash.IsDisposed) splash.Dispose();
                    splash = null;
                }
            }
            else
            {
                if (!splash.IsDisposed) splash.Dispose();
                splash = null;

                logger.Warn("Splash screen not created properly");
            }
        }

        #region Tag Definition Export

        /// <summary>
        /// Exports messages, tags, lookups, CAN configuration, definition version and machine
        /// type/model as a tag definition file. It requires a passing validation, an active project
        /// and a tag list, and asks the user to confirm the definition version before asking for a
        /// path; answering No or cancelling the dialog writes nothing.
        /// </summary>
        private void tsmiTagExport_Click(object sender, EventArgs e)
        {
            if (!dataValid)
            {
                MessageBox.Show("Errors listed below need to be fixed first!", "Tag data error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } else
            {
                if (ProjectController.Get().Tags != null && ProjectController.Get().ActiveProject != null)
                {
                    if (MessageBox.Show("Export Tag definition version " + ProjectController.Get().ActiveProject.DefinitionVersion + "?", "Export Tag Definition", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }

                    SaveFileDialog dialog = new SaveFileDialog();

                    dialog.Filter = "Joy tag definition (*.tdf)|*.tdf|All files (*.*)|*.*";
                    DialogResult fileResult = dialog.ShowDialog();

                    if (fileResult != DialogResult.OK)
                    {
                        return;
                    }

                    var tagDefinition = new TagDefinition();
                    tagDefinition.Messages = ProjectController.Get().Messages;
                    tagDefinition.ConversionVariables = ProjectController.Get().Tags;
                    tagDefinition.Lookups = ProjectController.Get().ActiveProject.Lookups;
                    tagDefinition.CANConfiguration = ProjectController.Get().ActiveProject.CANConfiguration;
                    tagDefinition.DefinitionVersion = ProjectController.Get().ActiveProject.DefinitionVersion;
                    tagDefinition.MachineType = ProjectController.Get().ActiveProject.DLMachineType;
                    tagDefinition.MachineModel = ProjectController.Get().ActiveProject.DLMachineModel;


                    var exporter = new TagDefinitionExporter();
                    exporter.ExportToFile(dialog.FileName, tagDefinition);
                }
            } // end if data valid 
        }

        #endregion

        #region Options / Settings


        private void tsmiOptionsSettings_Click(object sender, EventArgs e)
        {
            Settings settings = new Settings();
            settings.StartPosition = FormStartPosition.CenterParent;
            settings.ShowDialog();
        }

        private void tsmiRepository_Click(object sender, EventArgs e)
        {
        }



        #endregion

        #region Export

        /// <summary>
        /// Builds the same kind of TagDefinition as tag export, but without the version and machine
        /// fields, and writes it through CANDefinitionImporter.ExportDatalogger to a relative path,
        /// that is, into the process's current directory. The designer leaves this menu item hidden
        /// and disabled.
        /// </summary>
        private void dataloggerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var test = new CANDefinitionImporter();

            var tagDefinition = new TagDefinition();
            tagDefinition.Messages = ProjectController.Get().Messages;
            tagDefinition.ConversionVariables = ProjectController.Get().Tags;
            tagDefinition.Lookups = ProjectController.Get().ActiveProject.Lookups;
            tagDefinition.CANConfiguration = ProjectController.Get().ActiveProject.CANConfiguration;



            test.ExportDatalogger(tagDefinition, "test.dlm");

        }

        #endregion

        private void lookupTablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LookupTableForm f = new LookupTableForm();
            f.ShowDialog();
        }

        private void testToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void tsmiImportEventMessages_Click(object sender, EventArgs e)
        {
            var importDialog = new ImportLookupTable();
            importDialog.StartPosition = FormStartPosition.CenterParent;
            importDialog.ShowDialog();
        }

        /// <summary>
        /// Locks the UI while an import runs: tool windows, validation, import, export and the file
        /// commands. ImportEnableControls reverses exactly these settings and runs on every import
        /// completion, whether it failed or not.
        /// </summary>
        private void ImportDisableControls()
        {
            if (VF != null)
                VF.Enabled = false;

            if (PCF != null)
                PCF.Enabled = false;

            if (NPF != null)
                NPF.Enabled = false;

            if (SU != null)
                SU.Enabled = false;

            // Validation
            tsmiMainValidation.Enabled = false;

            // Import
            tsmiImport.Enabled = false;

            // Export
            exportToolStripMenuItem.Enabled = false;

            // File
            tsmiFileNew.Enabled = false;
            tsmiFileOpen.Enabled = false;
            tsmiProjectSaveAs.Enabled = false;
            tsmiSaveProject.Enabled = false;
        }

        /// <summary>
        /// Sets fixed enabled values rather than restoring earlier ones, so validation and import
        /// end up enabled after any import completes.
        /// </summary>
        private void ImportEnableControls()
        {
            if (VF != null)
                VF.Enabled = true;

            if (PCF != null)
                PCF.Enabled = true;

            if (NPF != null)
                NPF.Enabled = true;

            if (SU != null)
                SU.Enabled = true;

            // Validation
            tsmiMainValidation.Enabled = true;

            // Import
            tsmiImport.Enabled = true;

            // Export
            exportToolStripMenuItem.Enabled = true;

            // File
            tsmiFileNew.Enabled = true;
            tsmiFileOpen.Enabled = true;
            tsmiProjectSaveAs.Enabled = true;
            tsmiSaveProject.Enabled = true;
        }

        /// <summary>
        /// Ignored while a CAN import is already running. The controls are disabled only after the
        /// worker starts, and they stay disabled until its completion handler runs.
        /// </summary>
        private void ImportCANDefinition(string filename)
        {
            if (!_BGImportCANDef.IsBusy)
            {
                // A struct local may be used once its only field is assigned, so no constructor
                // call is needed.
                ImportDefinitionArg a;
                a.FileName = filename;

                _BGImportCANDef.RunWorkerAsync(a);

                ImportDisableControls();
            }
        }

        private void tsmiImportCANDefinition_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // The filter offers .jcm files, the same extension that the CAN definition export
            // writes.
            dialog.Filter = "Joy project (*.jcm)|*.jcm|All files (*.*)|*.*";
            DialogResult fileResult = dialog.ShowDialog();

            if (fileResult != DialogResult.OK)
            {
                return;
            }

            ImportCANDefinition(dialog.FileName);
        }

        private void ImportTagDefinition(string filename)
        {
            if (!_BGImportTagDef.IsBusy)
            {
                ImportDefinitionArg a;
                a.FileName = filename;

                _BGImportTagDef.RunWorkerAsync(a);

                ImportDisableControls();
            }
        }


        private void tsmiImportTagDefinition_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();

            // The filter offers .tdf files, the extension that the tag definition export writes.
            dialog.Filter = "Joy project (*.tdf)|*.tdf|All files (*.*)|*.*";
            DialogResult fileResult = dialog.ShowDialog();

            if (fileResult != DialogResult.OK)
            {
                return;
            }

            ImportTagDefinition(dialog.FileName);
        }


        /// <summary>
        /// Argument passed to both import workers; a null or empty FileName makes the worker return
        /// an empty result.
        /// </summary>
        struct ImportDefinitionArg
        {
            public string FileName;
        }

        /// <summary>
        /// Value type returned by the import workers; lists left unset stay null, and the merge
        /// methods treat null as nothing to import.
        /// </summary>
        struct ImportDefinitionResult
        {
            public List<CANMessage> ImportedMessages;
            public List<TagConversionVariable> Tags;
        }

        #region Dispose
        /// <summary>
        /// Disposes the designer container, which owns the context menus created with it, and then
        /// the form itself.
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Container that the designer passes to the context menus; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSaveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiProjectSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImportEventMessages = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImportCANDefinition = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiImportTagDefinition = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiXmlExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiTagExport = new System.Windows.Forms.ToolStripMenuItem();
            this.dataloggerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiView = new System.Windows.Forms.ToolStripMenuItem();
            this.variableFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.projectControllerFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.notificationPanelFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.messageLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMainValidation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCheckDataValid = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOptionsSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRepository = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANMsgSegPart = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSegMsgAddVar = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddBool = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddUInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSegMsgAddInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMsgSegAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMsgSegRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMsgSegPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiMsgSegDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANSegMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMultiAddSegment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSegDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANVariable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiVariableCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiVariableCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiVariableDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmCANMessage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddVariable = new System.Windows.Forms.ToolStripMenuItem();
            this.stmiAddVarBoolean = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUint8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUint16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarUInt32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddVarFloat32 = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddDefaultVar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMessageSegment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiMessagePaste = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMessageDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBottom = new System.Windows.Forms.ToolStrip();
            this.tsinfoProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsinfoNotification = new System.Windows.Forms.ToolStripLabel();
            this.dPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.ctxCANEvtMsg = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctmDeleteEvtMsg = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenu.SuspendLayout();
            this.ctxmCANMsgSegPart.SuspendLayout();
            this.ctxmCANSegMessage.SuspendLayout();
            this.ctxmCANVariable.SuspendLayout();
            this.ctxmCANMessage.SuspendLayout();
            this.toolStripBottom.SuspendLayout();
            this.ctxCANEvtMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.tsmiView,
            this.tsmiMainValidation,
            this.optionsToolStripMenuItem,
            this.tsmiRepository,
            this.tsmiHelp});
            this.mainMenu.Location = new System.Drawing.Point(0, 0);
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(1008, 24);
            this.mainMenu.TabIndex = 18;
            this.mainMenu.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFileNew,
            this.tsmiFileOpen,
            this.toolStripSeparator1,
            this.tsmiSaveProject,
            this.tsmiProjectSaveAs,
            this.tsmiImport,
            this.exportToolStripMenuItem,
            this.toolStripSeparator2,
            this.tsmiExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // tsmiFileNew
            // 
            this.tsmiFileNew.Name = "tsmiFileNew";
            this.tsmiFileNew.Size = new System.Drawing.Size(152, 22);
            this.tsmiFileNew.Text = "&New project";
            this.tsmiFileNew.Click += new System.EventHandler(this.tsmiFileNew_Click);
            // 
            // tsmiFileOpen
            // 
            this.tsmiFileOpen.Name = "tsmiFileOpen";
            this.tsmiFileOpen.Size = new System.Drawing.Size(152, 22);
            this.tsmiFileOpen.Text = "&Open project";
            this.tsmiFileOpen.Click += new System.EventHandler(this.tsmiFileOpen_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmiSaveProject
            // 
            this.tsmiSaveProject.Name = "tsmiSaveProject";
            this.tsmiSaveProject.Size = new System.Drawing.Size(152, 22);
            this.tsmiSaveProject.Text = "Save";
            this.tsmiSaveProject.Click += new System.EventHandler(this.tsmiSaveProject_Click);
            // 
            // tsmiProjectSaveAs
            // 
            this.tsmiProjectSaveAs.Name = "tsmiProjectSaveAs";
            this.tsmiProjectSaveAs.Size = new System.Drawing.Size(152, 22);
            this.tsmiProjectSaveAs.Text = "Save As...";
            this.tsmiProjectSaveAs.Click += new System.EventHandler(this.tsmiProjectSaveAs_Click);
            // 
            // tsmiImport
            // 
            this.tsmiImport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiImportEventMessages,
            this.tsmiImportCANDefinition,
            this.tsmiImportTagDefinition});
            this.tsmiImport.Name = "tsmiImport";
            this.tsmiImport.Size = new System.Drawing.Size(152, 22);
            this.tsmiImport.Text = "Import";
            // 
            // tsmiImportEventMessages
            // 
            this.tsmiImportEventMessages.Name = "tsmiImportEventMessages";
            this.tsmiImportEventMessages.Size = new System.Drawing.Size(157, 22);
            this.tsmiImportEventMessages.Text = "Event messages";
            this.tsmiImportEventMessages.Click += new System.EventHandler(this.tsmiImportEventMessages_Click);
            // 
            // tsmiImportCANDefinition
            // 
            this.tsmiImportCANDefinition.Enabled = false;
            this.tsmiImportCANDefinition.Name = "tsmiImportCANDefinition";
            this.tsmiImportCANDefinition.Size = new System.Drawing.Size(157, 22);
            this.tsmiImportCANDefinition.Text = "CAN definition";
            this.tsmiImportCANDefinition.Click += new System.EventHandler(this.tsmiImportCANDefinition_Click);
            // 
            // tsmiImportTagDefinition
            // 
            this.tsmiImportTagDefinition.Enabled = false;
            this.tsmiImportTagDefinition.Name = "tsmiImportTagDefinition";
            this.tsmiImportTagDefinition.Size = new System.Drawing.Size(157, 22);
            this.tsmiImportTagDefinition.Text = "Tag definition";
            this.tsmiImportTagDefinition.Click += new System.EventHandler(this.tsmiImportTagDefinition_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiXmlExport,
            this.tsmiTagExport,
            this.dataloggerToolStripMenuItem});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exportToolStripMenuItem.Text = "Export";
            // 
            // tmiXmlExport
            // 
            this.tmiXmlExport.Name = "tmiXmlExport";
            this.tmiXmlExport.Size = new System.Drawing.Size(158, 22);
            this.tmiXmlExport.Text = "CAN definitions";
            this.tmiXmlExport.Click += new System.EventHandler(this.tmiXmlExport_Click);
            // 
            // tsmiTagExport
            // 
            this.tsmiTagExport.Name = "tsmiTagExport";
            this.tsmiTagExport.Size = new System.Drawing.Size(158, 22);
            this.tsmiTagExport.Text = "Tag definition";
            this.tsmiTagExport.Click += new System.EventHandler(this.tsmiTagExport_Click);
            // 
            // dataloggerToolStripMenuItem
            // 
            this.dataloggerToolStripMenuItem.Enabled = false;
            this.dataloggerToolStripMenuItem.Name = "dataloggerToolStripMenuItem";
            this.dataloggerToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.dataloggerToolStripMenuItem.Text = "Datalogger";
            this.dataloggerToolStripMenuItem.Visible = false;
            this.dataloggerToolStripMenuItem.Click += new System.EventHandler(this.dataloggerToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // tsmiExit
            // 
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(152, 22);
            this.tsmiExit.Text = "E&xit";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // tsmiView
            // 
            this.tsmiView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.variableFormToolStripMenuItem,
            this.projectControllerFormToolStripMenuItem,
            this.notificationPanelFormToolStripMenuItem,
            this.messageLayoutToolStripMenuItem,
            this.lookupTablesToolStripMenuItem});
            this.tsmiView.Enabled = false;
            this.tsmiView.Name = "tsmiView";
            this.tsmiView.Size = new System.Drawing.Size(44, 20);
            this.tsmiView.Text = "View";
            // 
            // variableFormToolStripMenuItem
            // 
            this.variableFormToolStripMenuItem.Name = "variableFormToolStripMenuItem";
            this.variableFormToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.variableFormToolStripMenuItem.Text = "CAN Definition";
            this.variableFormToolStripMenuItem.Click += new System.EventHandler(this.variableFormToolStripMenuItem_Click);
            // 
            // projectControllerFormToolStripMenuItem
            // 
            this.projectControllerFormToolStripMenuItem.Name = "projectControllerFormToolStripMenuItem";
            this.projectControllerFormToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.projectControllerFormToolStripMenuItem.Text = "Project Details";
            this.projectControllerFormToolStripMenuItem.Click += new System.EventHandler(this.projectControllerFormToolStripMenuItem_Click);
            // 
            // notificationPanelFormToolStripMenuItem
            // 
            this.notificationPanelFormToolStripMenuItem.Name = "notificationPanelFormToolStripMenuItem";
            this.notificationPanelFormToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.notificationPanelFormToolStripMenuItem.Text = "Notifications";
            this.notificationPanelFormToolStripMenuItem.Click += new System.EventHandler(this.notificationPanelFormToolStripMenuItem_Click);
            // 
            // messageLayoutToolStripMenuItem
            // 
            this.messageLayoutToolStripMenuItem.Name = "messageLayoutToolStripMenuItem";
            this.messageLayoutToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.messageLayoutToolStripMenuItem.Text = "Message Layout";
            this.messageLayoutToolStripMenuItem.Click += new System.EventHandler(this.messageLayoutToolStripMenuItem_Click);
            // 
            // lookupTablesToolStripMenuItem
            // 
            this.lookupTablesToolStripMenuItem.Name = "lookupTablesToolStripMenuItem";
            this.lookupTablesToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.lookupTablesToolStripMenuItem.Text = "Lookup Tables";
            this.lookupTablesToolStripMenuItem.Click += new System.EventHandler(this.lookupTablesToolStripMenuItem_Click);
            // 
            // tsmiMainValidation
            // 
            this.tsmiMainValidation.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCheckDataValid});
            this.tsmiMainValidation.Enabled = false;
            this.tsmiMainValidation.Name = "tsmiMainValidation";
            this.tsmiMainValidation.Size = new System.Drawing.Size(72, 20);
            this.tsmiMainValidation.Text = "Validation";
            // 
            // tsmiCheckDataValid
            // 
            this.tsmiCheckDataValid.Name = "tsmiCheckDataValid";
            this.tsmiCheckDataValid.ShortcutKeyDisplayString = "";
            this.tsmiCheckDataValid.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.tsmiCheckDataValid.Size = new System.Drawing.Size(126, 22);
            this.tsmiCheckDataValid.Text = "Check";
            this.tsmiCheckDataValid.Click += new System.EventHandler(this.tsmiCheckDataValid_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiOptionsSettings});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // tsmiOptionsSettings
            // 
            this.tsmiOptionsSettings.Name = "tsmiOptionsSettings";
            this.tsmiOptionsSettings.Size = new System.Drawing.Size(116, 22);
            this.tsmiOptionsSettings.Text = "&Settings";
            this.tsmiOptionsSettings.Click += new System.EventHandler(this.tsmiOptionsSettings_Click);
            // 
            // tsmiRepository
            // 
            this.tsmiRepository.Enabled = false;
            this.tsmiRepository.Name = "tsmiRepository";
            this.tsmiRepository.Size = new System.Drawing.Size(75, 20);
            this.tsmiRepository.Text = "Repository";
            this.tsmiRepository.Visible = false;
            this.tsmiRepository.Click += new System.EventHandler(this.tsmiRepository_Click);
            // 
            // tsmiHelp
            // 
            this.tsmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator5,
            this.tsmiHelpAbout});
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new System.Drawing.Size(44, 20);
            this.tsmiHelp.Text = "Help";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(104, 6);
            // 
            // tsmiHelpAbout
            // 
            this.tsmiHelpAbout.Name = "tsmiHelpAbout";
            this.tsmiHelpAbout.Size = new System.Drawing.Size(107, 22);
            this.tsmiHelpAbout.Text = "About";
            this.tsmiHelpAbout.Click += new System.EventHandler(this.tsmiHelpAbout_Click);
            // 
            // ctxmCANMsgSegPart
            // 
            this.ctxmCANMsgSegPart.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSegMsgAddVar,
            this.tsmiMsgSegAdd,
            this.toolStripMenuItem14,
            this.tsmiMsgSegRefresh,
            this.tsmiMsgSegPaste,
            this.toolStripSeparator6,
            this.tsmiMsgSegDelete});
            this.ctxmCANMsgSegPart.Name = "ctxmCANMessage";
            this.ctxmCANMsgSegPart.Size = new System.Drawing.Size(181, 142);
            // 
            // tsmiSegMsgAddVar
            // 
            this.tsmiSegMsgAddVar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSegMsgAddBool,
            this.tsmiSegMsgAddUint8,
            this.tsmiSegMsgAddInt8,
            this.tsmiSegMsgAddUInt16,
            this.tsmiSegMsgAddInt16});
            this.tsmiSegMsgAddVar.Name = "tsmiSegMsgAddVar";
            this.tsmiSegMsgAddVar.Size = new System.Drawing.Size(180, 22);
            this.tsmiSegMsgAddVar.Text = "Add variable";
            // 
            // tsmiSegMsgAddBool
            // 
            this.tsmiSegMsgAddBool.Name = "tsmiSegMsgAddBool";
            this.tsmiSegMsgAddBool.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddBool.Text = "Boolean";
            // 
            // tsmiSegMsgAddUint8
            // 
            this.tsmiSegMsgAddUint8.Name = "tsmiSegMsgAddUint8";
            this.tsmiSegMsgAddUint8.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddUint8.Text = "Uint8";
            // 
            // tsmiSegMsgAddInt8
            // 
            this.tsmiSegMsgAddInt8.Name = "tsmiSegMsgAddInt8";
            this.tsmiSegMsgAddInt8.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddInt8.Text = "Int8";
            // 
            // tsmiSegMsgAddUInt16
            // 
            this.tsmiSegMsgAddUInt16.Name = "tsmiSegMsgAddUInt16";
            this.tsmiSegMsgAddUInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddUInt16.Text = "UInt16";
            // 
            // tsmiSegMsgAddInt16
            // 
            this.tsmiSegMsgAddInt16.Name = "tsmiSegMsgAddInt16";
            this.tsmiSegMsgAddInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiSegMsgAddInt16.Text = "Int16";
            // 
            // tsmiMsgSegAdd
            // 
            this.tsmiMsgSegAdd.Name = "tsmiMsgSegAdd";
            this.tsmiMsgSegAdd.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegAdd.Text = "Add default variable";
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(180, 22);
            this.toolStripMenuItem14.Text = "Add default variable";
            // 
            // tsmiMsgSegRefresh
            // 
            this.tsmiMsgSegRefresh.Name = "tsmiMsgSegRefresh";
            this.tsmiMsgSegRefresh.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegRefresh.Text = "Refresh";
            // 
            // tsmiMsgSegPaste
            // 
            this.tsmiMsgSegPaste.Name = "tsmiMsgSegPaste";
            this.tsmiMsgSegPaste.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegPaste.Text = "Paste";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiMsgSegDelete
            // 
            this.tsmiMsgSegDelete.Name = "tsmiMsgSegDelete";
            this.tsmiMsgSegDelete.Size = new System.Drawing.Size(180, 22);
            this.tsmiMsgSegDelete.Text = "Delete";
            // 
            // ctxmCANSegMessage
            // 
            this.ctxmCANSegMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem15,
            this.tsmiMultiAddSegment,
            this.toolStripSeparator8,
            this.tsmiSegDelete});
            this.ctxmCANSegMessage.Name = "ctxmCANMessage";
            this.ctxmCANSegMessage.Size = new System.Drawing.Size(146, 76);
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(145, 22);
            this.toolStripMenuItem15.Text = "Refresh";
            // 
            // tsmiMultiAddSegment
            // 
            this.tsmiMultiAddSegment.Name = "tsmiMultiAddSegment";
            this.tsmiMultiAddSegment.Size = new System.Drawing.Size(145, 22);
            this.tsmiMultiAddSegment.Text = "Add segment";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(142, 6);
            // 
            // tsmiSegDelete
            // 
            this.tsmiSegDelete.Name = "tsmiSegDelete";
            this.tsmiSegDelete.Size = new System.Drawing.Size(145, 22);
            this.tsmiSegDelete.Text = "Delete";
            // 
            // ctxmCANVariable
            // 
            this.ctxmCANVariable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiVariableCopy,
            this.tsmiVariableCut,
            this.toolStripSeparator9,
            this.tsmiVariableDelete});
            this.ctxmCANVariable.Name = "ctxmCANVariable";
            this.ctxmCANVariable.Size = new System.Drawing.Size(108, 76);
            // 
            // tsmiVariableCopy
            // 
            this.tsmiVariableCopy.Name = "tsmiVariableCopy";
            this.tsmiVariableCopy.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableCopy.Text = "Copy";
            // 
            // tsmiVariableCut
            // 
            this.tsmiVariableCut.Name = "tsmiVariableCut";
            this.tsmiVariableCut.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableCut.Text = "Cut";
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(104, 6);
            // 
            // tsmiVariableDelete
            // 
            this.tsmiVariableDelete.Name = "tsmiVariableDelete";
            this.tsmiVariableDelete.Size = new System.Drawing.Size(107, 22);
            this.tsmiVariableDelete.Text = "Delete";
            // 
            // ctxmCANMessage
            // 
            this.ctxmCANMessage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddVariable,
            this.tsmiAddDefaultVar,
            this.toolStripSeparator10,
            this.tsmiRefresh,
            this.tsmiMessageSegment,
            this.toolStripSeparator11,
            this.tsmiMessagePaste,
            this.tsmiMessageDelete});
            this.ctxmCANMessage.Name = "ctxmCANMessage";
            this.ctxmCANMessage.Size = new System.Drawing.Size(181, 148);
            // 
            // tsmiAddVariable
            // 
            this.tsmiAddVariable.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stmiAddVarBoolean,
            this.tsmiAddVarUint8,
            this.tsmiAddVarInt8,
            this.tsmiAddVarUint16,
            this.tsmiAddVarInt16,
            this.tsmiAddVarInt32,
            this.tsmiAddVarUInt32,
            this.tsmiAddVarFloat32});
            this.tsmiAddVariable.Name = "tsmiAddVariable";
            this.tsmiAddVariable.Size = new System.Drawing.Size(180, 22);
            this.tsmiAddVariable.Text = "Add variable";
            // 
            // stmiAddVarBoolean
            // 
            this.stmiAddVarBoolean.Name = "stmiAddVarBoolean";
            this.stmiAddVarBoolean.Size = new System.Drawing.Size(117, 22);
            this.stmiAddVarBoolean.Text = "Boolean";
            // 
            // tsmiAddVarUint8
            // 
            this.tsmiAddVarUint8.Name = "tsmiAddVarUint8";
            this.tsmiAddVarUint8.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarUint8.Text = "Uint8";
            // 
            // tsmiAddVarInt8
            // 
            this.tsmiAddVarInt8.Name = "tsmiAddVarInt8";
            this.tsmiAddVarInt8.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarInt8.Text = "Int8";
            // 
            // tsmiAddVarUint16
            // 
            this.tsmiAddVarUint16.Name = "tsmiAddVarUint16";
            this.tsmiAddVarUint16.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarUint16.Text = "UInt16";
            // 
            // tsmiAddVarInt16
            // 
            this.tsmiAddVarInt16.Name = "tsmiAddVarInt16";
            this.tsmiAddVarInt16.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarInt16.Text = "Int16";
            // 
            // tsmiAddVarInt32
            // 
            this.tsmiAddVarInt32.Name = "tsmiAddVarInt32";
            this.tsmiAddVarInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarInt32.Text = "Int32";
            // 
            // tsmiAddVarUInt32
            // 
            this.tsmiAddVarUInt32.Name = "tsmiAddVarUInt32";
            this.tsmiAddVarUInt32.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarUInt32.Text = "UInt32";
            // 
            // tsmiAddVarFloat32
            // 
            this.tsmiAddVarFloat32.Name = "tsmiAddVarFloat32";
            this.tsmiAddVarFloat32.Size = new System.Drawing.Size(117, 22);
            this.tsmiAddVarFloat32.Text = "Float32";
            // 
            // tsmiAddDefaultVar
            // 
            this.tsmiAddDefaultVar.Name = "tsmiAddDefaultVar";
            this.tsmiAddDefaultVar.Size = new System.Drawing.Size(180, 22);
            this.tsmiAddDefaultVar.Text = "Add default variable";
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiRefresh
            // 
            this.tsmiRefresh.Name = "tsmiRefresh";
            this.tsmiRefresh.Size = new System.Drawing.Size(180, 22);
            this.tsmiRefresh.Text = "Refresh";
            // 
            // tsmiMessageSegment
            // 
            this.tsmiMessageSegment.Name = "tsmiMessageSegment";
            this.tsmiMessageSegment.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessageSegment.Text = "Segment";
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(177, 6);
            // 
            // tsmiMessagePaste
            // 
            this.tsmiMessagePaste.Name = "tsmiMessagePaste";
            this.tsmiMessagePaste.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessagePaste.Text = "Paste";
            // 
            // tsmiMessageDelete
            // 
            this.tsmiMessageDelete.Name = "tsmiMessageDelete";
            this.tsmiMessageDelete.Size = new System.Drawing.Size(180, 22);
            this.tsmiMessageDelete.Text = "Delete";
            // 
            // toolStripBottom
            // 
            this.toolStripBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsinfoProgressBar,
            this.tsinfoNotification});
            this.toolStripBottom.Location = new System.Drawing.Point(0, 705);
            this.toolStripBottom.Name = "toolStripBottom";
            this.toolStripBottom.Size = new System.Drawing.Size(1008, 25);
            this.toolStripBottom.TabIndex = 19;
            this.toolStripBottom.Text = "toolStrip1";
            this.toolStripBottom.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripBottom_ItemClicked);
            // 
            // tsinfoProgressBar
            // 
            this.tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            this.tsinfoProgressBar.Name = "tsinfoProgressBar";
            this.tsinfoProgressBar.Size = new System.Drawing.Size(100, 22);
            this.tsinfoProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.tsinfoProgressBar.Visible = false;
            // 
            // tsinfoNotification
            // 
            this.tsinfoNotification.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsinfoNotification.Name = "tsinfoNotification";
            this.tsinfoNotification.Size = new System.Drawing.Size(0, 22);
            // 
            // dPanel
            // 
            this.dPanel.ActiveAutoHideContent = null;
            this.dPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dPanel.DockBackColor = System.Drawing.SystemColors.AppWorkspace;
            this.dPanel.DockBottomPortion = 200D;
            this.dPanel.DockLeftPortion = 240D;
            this.dPanel.DockRightPortion = 240D;
            this.dPanel.DockTopPortion = 150D;
            this.dPanel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(0)));
            this.dPanel.Location = new System.Drawing.Point(0, 24);
            this.dPanel.Name = "dPanel";
            this.dPanel.RightToLeftLayout = true;
            this.dPanel.Size = new System.Drawing.Size(1008, 681);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dPanel.Theme = new DockPanelTheme.PlainTheme();
            this.dPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dPanel.TabIndex = 0;
            // 
            // ctxCANEvtMsg
            // 
            this.ctxCANEvtMsg.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctmDeleteEvtMsg});
            this.ctxCANEvtMsg.Name = "ctxCANEvtMsg";
            this.ctxCANEvtMsg.Size = new System.Drawing.Size(108, 26);
            // 
            // ctmDeleteEvtMsg
            // 
            this.ctmDeleteEvtMsg.Name = "ctmDeleteEvtMsg";
            this.ctmDeleteEvtMsg.Size = new System.Drawing.Size(107, 22);
            this.ctmDeleteEvtMsg.Text = "Delete";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Controls.Add(this.dPanel);
            this.Controls.Add(this.mainMenu);
            this.Controls.Add(this.toolStripBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.KeyPreview = true;
            this.Name = "MainForm";
            this.Text = "CANdef";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
            this.mainMenu.ResumeLayout(false);
            this.mainMenu.PerformLayout();
            this.ctxmCANMsgSegPart.ResumeLayout(false);
            this.ctxmCANSegMessage.ResumeLayout(false);
            this.ctxmCANVariable.ResumeLayout(false);
            this.ctxmCANMessage.ResumeLayout(false);
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.ctxCANEvtMsg.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Dock host for every tool window, passed to all Show calls. The designer sets the default
        /// docked portions: 200 at the bottom, 240 left and right, 150 at the top.
        /// </summary>
        private WeifenLuo.WinFormsUI.Docking.DockPanel dPanel;
        /// <summary>
        /// Disabled by LoadProject while a project loads and re-enabled in every branch of the load
        /// completion handler.
        /// </summary>
        private System.Windows.Forms.MenuStrip mainMenu;

        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        /// <summary>
        /// File menu items; the import code disables New, Open, Save and Save As while an import
        /// runs.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiFileNew;
        private System.Windows.Forms.ToolStripMenuItem tsmiFileOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveProject;
        private System.Windows.Forms.ToolStripMenuItem tsmiProjectSaveAs;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tmiXmlExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiOptionsSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelpAbout;
        /// <summary>
        /// View menu, disabled in the designer; it is enabled once a project exists and turned off
        /// while validation runs.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiView;
        private System.Windows.Forms.ToolStripMenuItem variableFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem projectControllerFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem notificationPanelFormToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip ctxmCANMsgSegPart;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddVar;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddBool;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddUInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegMsgAddInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegRefresh;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem tsmiMsgSegDelete;
        private System.Windows.Forms.ContextMenuStrip ctxmCANSegMessage;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ToolStripMenuItem tsmiMultiAddSegment;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem tsmiSegDelete;
        private System.Windows.Forms.ContextMenuStrip ctxmCANVariable;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableCut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem tsmiVariableDelete;
        private System.Windows.Forms.ContextMenuStrip ctxmCANMessage;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVariable;
        private System.Windows.Forms.ToolStripMenuItem stmiAddVarBoolean;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt8;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUint16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt16;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarUInt32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddVarFloat32;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddDefaultVar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem tsmiRefresh;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessageSegment;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessagePaste;
        private System.Windows.Forms.ToolStripMenuItem tsmiMessageDelete;
        private System.Windows.Forms.ToolStrip toolStripBottom;
        /// <summary>
        /// Validation menu, disabled until a project is created or a load starts; its Check item is
        /// bound to F5.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiMainValidation;
        private System.Windows.Forms.ToolStripMenuItem tsmiCheckDataValid;
        /// <summary>
        /// Marquee bar shown while loading or validating; it is set to speed 0 and hidden when
        /// idle.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar tsinfoProgressBar;
        /// <summary>
        /// Right-aligned status text set when loading starts and when a load or validation
        /// completes.
        /// </summary>
        private System.Windows.Forms.ToolStripLabel tsinfoNotification;
        private System.Windows.Forms.ToolStripMenuItem messageLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiTagExport;
        /// <summary>
        /// Hidden and disabled in the designer.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiRepository;
        /// <summary>
        /// Hidden and disabled in the designer, so the datalogger export handler cannot be reached
        /// from the menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem dataloggerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lookupTablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tsmiImport;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportEventMessages;
        /// <summary>
        /// Disabled in the designer; EnableOpenOrNewProjectMenus turns these on, and during imports
        /// the parent Import menu is disabled instead.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem tsmiImportCANDefinition;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportTagDefinition;
        private System.Windows.Forms.ContextMenuStrip ctxCANEvtMsg;
        private System.Windows.Forms.ToolStripMenuItem ctmDeleteEvtMsg;
    }
}
