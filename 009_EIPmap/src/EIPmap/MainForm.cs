/*
 * Main window of the EIP mapping editor: it opens, creates and saves the project held by the
 * EIPProjectController singleton, hosts the docked tool windows, and validates and exports EIP
 * assemblies. Long jobs run on four BackgroundWorker instances. Each start disables the open tool
 * windows and shows the marquee bar, and each completion handler, which runs on the UI thread,
 * enables them again. An export chains two workers: the export validator's completion prepares
 * lookup tables and a file name, then starts the exporter, which turns conversion scripts into Lua
 * text through ParseAndOr and ToLua. Settings are read or created on Load and written back when
 * the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using log4net;
using WeifenLuo.WinFormsUI.Docking;
using com.callevio.joy;
using com.callevio.joy.can;
using com.callevio.joy.eds;
using com.callevio.joy.eip;
using com.callevio.joy.eip.project;
using com.callevio.joy.eipmap;
using com.callevio.joy.exception;
using com.callevio.joy.misc;
using com.callevio.joy.project;
using com.callevio.joy.LibJoyEIP.can;
using com.callevio.joy.LibJoyEIP.eip;

namespace EIPmap
{
    public partial class MainForm : Form
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainForm));

        /// <summary>
        /// Settings file name inside the per-user application data folder; MainForm_Load and
        /// GenerateAppData both join it with the two folder names below, so all of them must agree
        /// for saved settings to be found again.
        /// </summary>
        protected static readonly string DEFAULT_CONFIG_FILE = "eipmap.config.xml";
        private static readonly string OVERHEAD_FOLDER = "Orvale";
        private static readonly string PRODUCT_FOLDER = "EIPmap";
        /// <summary>
        /// Full settings path, filled in by MainForm_Load and used by MainForm_FormClosing to write
        /// the settings back; it stays empty until Load has run.
        /// </summary>
        private static string PROJECT_CONFIG_FILE = "";

        /// <summary>
        /// Lazy match of each {name} in a conversion script: for "{speed} * 2 + {rpm}" the matches
        /// are "{speed}" and "{rpm}", and GetScriptedCANVariables strips the braces.
        /// </summary>
        private static readonly Regex varnames = new Regex("\\{(.*?)\\}");

        /// <summary>
        /// Largest assembly, in bytes, that CheckAssemblyLayout accepts before it reports an error.
        /// </summary>
        private const int MAX_EIP_ASSEMBLY_SIZE = 248;

        /// <summary>
        /// Docked tool windows. Each stays null until its window is first opened, so every use
        /// checks for null, and the CreateOrView methods build a new one once the old one is
        /// disposed.
        /// </summary>
        EIPMapForm MF;
        ConverterConfigurationForm CCF;
        NotificationForm NF;
        com.callevio.joy.EIPmap.MessageLayoutForm MLF;
        StartUp SU;
        ProjectForm PF;

        /// <summary>
        /// Window title without the "*" that MainForm_ProjectSaveRequired appends while changes are
        /// unsaved.
        /// </summary>
        private string _OriginalText;
        /// <summary>
        /// Set only by the handlers that mark the data as checked; the direct export handlers
        /// refuse to export while it is false.
        /// </summary>
        private bool dataValid;
        /// <summary>
        /// Static because RunSplash creates it on a thread other than the main form's, so
        /// CloseSplash has to reach it through Invoke.
        /// </summary>
        private static JoySplash splash;

        /// <summary>
        /// One worker per long job: opening a project, writing an export, a plain validation, and a
        /// validation that leads into an export. Each is started only after an IsBusy check, so a
        /// second request while one runs is dropped.
        /// </summary>
        private readonly BackgroundWorker _BGWOpenProject = new BackgroundWorker();
        private readonly BackgroundWorker _BGExporter = new BackgroundWorker();
        private readonly BackgroundWorker _BGValidator = new BackgroundWorker();
        private readonly BackgroundWorker _BGValidatorExport = new BackgroundWorker();

        /// <summary>
        /// Wires the workers to their handlers. Only the two validators report progress, and both
        /// share one progress handler, so CheckAssemblyLayout and ValidateVariables can report
        /// through either of them.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // Add some debug info on start up.
            logger.Debug("Starting the form");
            _OriginalText = this.Text;
            // Keeps the title mark in step with the controller's unsaved-changes flag from the
            // moment the form exists.
            EIPProjectController.Get().ProjectSaveRequired += MainForm_ProjectSaveRequired;

            _BGWOpenProject.DoWork += worker_DoWork;
            _BGWOpenProject.ProgressChanged += worker_ProgressChanged;
            _BGWOpenProject.RunWorkerCompleted += worker_RunWorkerCompleted;

            _BGValidator.WorkerReportsProgress = true;
            _BGValidator.DoWork += _BGValidator_DoWork;
            _BGValidator.RunWorkerCompleted += _BGValidator_RunWorkerCompleted;
            _BGValidator.ProgressChanged += _BGValidator_ProgressChanged;

            _BGExporter.DoWork += _BGExporter_DoWork;
            _BGExporter.ProgressChanged += _BGExporter_ProgressChanged;
            _BGExporter.RunWorkerCompleted += _BGExporter_RunWorkerCompleted;

            _BGValidatorExport.WorkerReportsProgress = true;
            _BGValidatorExport.DoWork += _BGValidatorExport_DoWork;
            _BGValidatorExport.RunWorkerCompleted += _BGValidatorExport_RunWorkerCompleted;
            _BGValidatorExport.ProgressChanged += _BGValidator_ProgressChanged;
        }

        /// <summary>
        /// Adds a "*" to the title when save is true and restores the plain title otherwise.
        /// </summary>
        private void MainForm_ProjectSaveRequired(bool save)
        {
            if (save)
            {
                this.Text = _OriginalText + "*";
                return;
            }
            this.Text = _OriginalText;
        }

        /// <summary>
        /// Runs on the UI thread for each ReportValidation call. The UserState is a list of
        /// findings: errors and warnings go to InfoController, and any other kind of INotify is not
        /// shown. The percentage is 50 after the layout check and 100 after the script check.
        /// </summary>
        private void _BGValidator_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            InfoController.Instance.AppendOutput("Validation now: " + e.ProgressPercentage + " % complete.");
            List<INotify> notifications = (List<INotify>)e.UserState;
            foreach (INotify notification in notifications)
            {
                if (notification is ErrorMessage)
                {
                    InfoController.Instance.NewErrorOccured(notification as ErrorMessage);
                }
                else if (notification is WarningMessage)
                {
                    InfoController.Instance.NewWarningOccured(notification as WarningMessage);
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread: collects layout and script findings, sorts them into errors and
        /// warnings, and returns an ExportResult to the completion handler. Success needs no
        /// errors; warnings alone do not stop the export.
        /// </summary>
        private void _BGValidatorExport_DoWork(object sender, DoWorkEventArgs e)
        {
            ExportResult result;
            result.Success = false;
            result.ResultCode = -1;
            result.ResultMessage = "Validation failed.";
            result.ErrMsgs = null;
            // The map type passed to RunWorkerAsync by RunValidationExport travels inside the
            // result, because the completion handler has no other way to learn it.
            result.ExportType = (eEIPMapType)e.Argument;
            result.OriginalLookupTables = null;

            // Layout findings are gathered first, then script findings; each check also reports
            // its own findings to the notification list as it finishes.
            List<INotify> layoutMessages = CheckAssemblyLayout();
            List<INotify> variableMessages = ValidateVariables();
            result.ErrMsgs = new List<INotify>();
            result.WarnMsgs = new List<INotify>();
            foreach (INotify message in layoutMessages)
            {
                if (message is ErrorMessage)
                {
                    result.ErrMsgs.Add(message);
                }
                else if (message is WarningMessage)
                {
                    result.WarnMsgs.Add(message);
                }
            }
            foreach (INotify message in variableMessages)
            {
                if (message is ErrorMessage)
                {
                    result.ErrMsgs.Add(message);
                }
                else if (message is WarningMessage)
                {
                    result.WarnMsgs.Add(message);
                }
            }

            // With no errors the result is a success, whatever the warning count; a result with
            // errors keeps the failure values set above.
            if (result.ErrMsgs.Count <= 0)
            {
                result.Success = true;
                result.ResultCode = 0;
                result.ResultMessage = "Validation completed successfully.";
            }
            else if (result.WarnMsgs.Count > 0 && result.ErrMsgs.Count <= 0)
            {
                result.Success = true;
                result.ResultCode = 0;
                result.ResultMessage = "Validation completed but with some warnings successfully.";
            }
            e.Result = result;
        }

        /// <summary>
        /// Runs on the UI thread once the export validation ends. It re-enables the tool windows
        /// and, only on success, builds the lookup tables to export, asks for a target file and
        /// hands both to the exporter. A failed validation stops here, with its findings already in
        /// the notifications.
        /// </summary>
        private void _BGValidatorExport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ExportResult result = (ExportResult)e.Result;
            tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            tsinfoProgressBar.Visible = false;
            if (MF != null)
            {
                MF.Enabled = true;
            }
            if (CCF != null)
            {
                CCF.Enabled = true;
            }
            if (MLF != null)
            {
                MLF.Enabled = true;
            }
            if (SU != null)
            {
                SU.Enabled = true;
            }

            if (result.Success)
            {
                tsinfoNotification.Text = "Assembly validation success!";
                LookupTables exportLookups = new LookupTables();
                if (result.ExportType == eEIPMapType.DEVICE)
                {
                    // The device only holds one language per lookup value, so reduce the tables first.
                    if (EIPProjectController.Get().ActiveProject != null && EIPProjectController.Get().ActiveProject.Lookups != null)
                    {
                        // For a device export, every value keeps a single language. The first
                        // value in a table that holds several languages opens a dialog, and that
                        // choice then applies to the rest of the same table. Values met before the
                        // choice keep only their first language, and after the choice a value
                        // without the chosen language gets the text "Unknown".
                        LookupTables lookups = EIPProjectController.Get().ActiveProject.Lookups;
                        // The export table gets every table name and every key even when the
                        // source entry is null or empty, so the exported tables keep the same keys
                        // with empty values.
                        foreach (string tableName in lookups.Keys)
                        {
                            LookupTable sourceTable = lookups[tableName];
                            LookupTable exportTable = new LookupTable();
                            exportLookups.Add(tableName, exportTable);
                            if (sourceTable == null)
                            {
                                continue;
                            }

                            string languageId = null;
                            // Reset for each table, so every table with multilingual values asks
                            // again.
                            bool languageChosen = false;
                            foreach (uint key in sourceTable.Keys)
                            {
                                LookupValue exportValue = new LookupValue();
                                exportTable.Add(key, exportValue);
                                LookupValue sourceValue = sourceTable[key];
                                if (sourceValue == null || sourceValue.Keys.Count <= 0)
                                {
                                    continue;
                                }

                                exportValue.LookupSeverity = sourceValue.LookupSeverity;
                                if (sourceValue.Keys.Count > 1 && !languageChosen)
                                {
                                    // Modal dialog. An empty or null answer becomes "unk", which
                                    // then matches only values that hold that exact key, and the
                                    // others get "Unknown".
                                    LookupLanguage languageDialog = new LookupLanguage(sourceValue.Keys.ToArray(), tableName);
                                    languageDialog.ShowDialog();
                                    languageId = languageDialog.LanguageId;
                                    languageChosen = true;
                                    if (string.IsNullOrEmpty(languageId))
                                    {
                                        languageId = "unk";
                                    }
                                    if (sourceValue.ContainsKey(languageId))
                                    {
                                        string text = sourceValue[languageId];
                                        // A text of 64 or more characters is cut to its first 63;
                                        // a 70-character text keeps 63.
                                        if (text.Length >= 64)
                                        {
                                            text = text.Substring(0, 63);
                                        }
                                        exportValue.Add(languageId, text);
                                    }
                                    else
                                    {
                                        exportValue.Add(languageId, "Unknown");
                                    }
                                }
                                else if (languageChosen)
                                {
                                    if (sourceValue.ContainsKey(languageId))
                                    {
                                        string text = sourceValue[languageId];
                                        if (text.Length >= 64)
                                        {
                                            text = text.Substring(0, 63);
                                        }
                                        exportValue.Add(languageId, text);
                                    }
                                    else
                                    {
                                        exportValue.Add(languageId, "Unknown");
                                    }
                                }
                                else
                                {
                                    // Takes only the first language the enumeration yields and
                                    // stops.
                                    foreach (string language in sourceValue.Keys)
                                    {
                                        string text = sourceValue[language];
                                        if (text.Length >= 64)
                                        {
                                            text = text.Substring(0, 63);
                                        }
                                        exportValue.Add(language, text);
                                        break;
                                    }
                                }
                            }
                        }
                        Console.WriteLine("Done");
                    }
                }
                else
                {
                    // Scanner exports use the project's own tables unchanged.
                    exportLookups = EIPProjectController.Get().ActiveProject.Lookups;
                }

                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Orvale device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
                // Cancelling here leaves the project's lookups untouched, because the swap below
                // has not happened yet.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                ExportFile exportFile = default(ExportFile);
                exportFile.FileName = dialog.FileName;
                exportFile.MapType = result.ExportType;
                // The project's lookups are replaced for the export, and the originals travel in
                // the ExportFile so that _BGExporter_RunWorkerCompleted can put them back
                // afterwards.
                exportFile.OriginalTable = EIPProjectController.Get().ActiveProject.Lookups;
                EIPProjectController.Get().ActiveProject.Lookups = exportLookups;
                // The exporter reads the swapped lookups through the active project, not from the
                // ExportFile.
                _BGExporter.RunWorkerAsync(exportFile);
            }
        }

        /// <summary>
        /// Same two checks as the export validator, but here warnings are counted: no errors and no
        /// warnings, or warnings without errors, both count as success with different messages, and
        /// any error leaves the failure values.
        /// </summary>
        private void _BGValidator_DoWork(object sender, DoWorkEventArgs e)
        {
            ValidateResult result = default(ValidateResult);
            result.Success = false;
            result.ResultCode = -1;
            result.ResultMessage = "Validation failed.";
            result.ErrMsgs = null;

            List<INotify> layoutMessages = CheckAssemblyLayout();
            List<INotify> variableMessages = ValidateVariables();
            result.ErrMsgs = new List<INotify>();
            result.WarnMsgs = new List<INotify>();
            foreach (INotify message in layoutMessages)
            {
                if (message is ErrorMessage)
                {
                    result.ErrMsgs.Add(message);
                }
                else if (message is WarningMessage)
                {
                    result.WarnMsgs.Add(message);
                }
            }
            foreach (INotify message in variableMessages)
            {
                if (message is ErrorMessage)
                {
                    result.ErrMsgs.Add(message);
                }
                else if (message is WarningMessage)
                {
                    result.WarnMsgs.Add(message);
                }
            }

            if (result.ErrMsgs.Count <= 0 && result.WarnMsgs.Count <= 0)
            {
                result.Success = true;
                result.ResultCode = 0;
                result.ResultMessage = "Validation completed successfully.";
            }
            else if (result.WarnMsgs.Count > 0 && result.ErrMsgs.Count <= 0)
            {
                result.Success = true;
                result.ResultCode = 0;
                result.ResultMessage = "Validation completed but with some warnings successfully.";
            }
            e.Result = result;
        }

        /// <summary>
        /// Re-enables the tool windows and shows the outcome in the status bar; the details are
        /// already in the notifications.
        /// </summary>
        private void _BGValidator_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ValidateResult result = (ValidateResult)e.Result;
            tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            tsinfoProgressBar.Visible = false;
            if (MF != null)
            {
                MF.Enabled = true;
            }
            if (CCF != null)
            {
                CCF.Enabled = true;
            }
            if (MLF != null)
            {
                MLF.Enabled = true;
            }
            if (SU != null)
            {
                SU.Enabled = true;
            }

            if (result.Success)
            {
                tsinfoNotification.Text = "Assembly validation success!";
                return;
            }
            tsinfoNotification.Text = "Assembly validation failed.";
        }

        /// <summary>
        /// Runs on a worker thread: converts each implicit-assembly variable's script to Lua, then
        /// writes the project as the requested map type. The result starts as a success and becomes
        /// a failure only when the exporter throws; with no active project, nothing is written and
        /// success stays.
        /// </summary>
        private void _BGExporter_DoWork(object sender, DoWorkEventArgs e)
        {
            ExportFile exportFile = (ExportFile)e.Argument;
            ExportResult result = default(ExportResult);
            result.Success = false;
            result.ResultCode = 0;
            result.ResultMessage = "";
            result.ErrMsgs = null;
            result.ExportType = exportFile.MapType;
            result.OriginalLookupTables = exportFile.OriginalTable;
            result.Success = true;

            if (EIPProjectController.Get().ActiveProject != null)
            {
                // Only ImplicitAssembly variables get an ExportScript; other assembly kinds are
                // exported as they are.
                foreach (Assembly assembly in EIPProjectController.Get().ActiveProject.ProjectEIPMessages)
                {
                    if (assembly is ImplicitAssembly)
                    {
                        ImplicitAssembly implicitAssembly = assembly as ImplicitAssembly;
                        foreach (EIPVariable variable in implicitAssembly)
                        {
                            // Writes into the project's own variables, so the converted text stays
                            // on them after the export.
                            ConvertEIPVariableScript(variable);
                        }
                    }
                }

                string fileName = exportFile.FileName;
                try
                {
                    new EIPMappingExporter(fileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, exportFile.MapType);
                }
                catch (Exception ex)
                {
                    logger.Error("Could not export device mapping." + ex);
                    result.Success = false;
                    result.ResultMessage = ex.Message;
                }
            }
            e.Result = result;
        }

        /// <summary>
        /// Runs on the UI thread and puts back the lookup tables that were swapped out for the
        /// export, whether the export worked or not.
        /// </summary>
        private void _BGExporter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ExportResult result = (ExportResult)e.Result;
            if (!result.Success)
            {
                MessageBox.Show("Errors listed below need to be fixed first!", "CAN Message data error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            EIPProjectController.Get().ActiveProject.Lookups = result.OriginalLookupTables;
        }

        private void _BGExporter_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a worker thread. It reads the project file and adds it to the recent projects
        /// only if reading succeeds. Each known failure becomes a negative code (-1 unknown format,
        /// -2 bad format, -3 file missing, -4 schema missing, -5 unreadable XML) plus a message
        /// box; exceptions of other types are not caught here.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            string projectFile = e.Argument as string;
            int resultCode = 0;
            LoadProjectResult result = new LoadProjectResult();
            try
            {
                result.ActiveProject = new EIPDefinitionImporter().FromCANDefinitionFile(projectFile);
                ProjectDetails details = new ProjectDetails();
                details.ProjectName = result.ActiveProject.ProjectName;
                details.ProjectFile = result.ActiveProject.ProjectFileName;
                Configuration.Instance.AddRecentProject(details);
            }
            catch (ProjectFileUnknownException)
            {
                // InvokeRequired is true on the worker thread, so the box is posted to the UI
                // thread and shown there.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("File format not know")));
                }
                resultCode = -1;
            }
            catch (PropertyFileFormatException)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("Project file has an invalid format.")));
                }
                resultCode = -2;
            }
            catch (ProjectFileNotFoundException)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("Project file could not be found.")));
                }
                resultCode = -3;
            }
            catch (SchemaNotFoundException)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("Project schema file could not be found. This is needed to validate project files.")));
                }
                resultCode = -4;
            }
            catch (XmlException)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("Project cannot be opened.")));
                }
                resultCode = -5;
            }
            catch (FileNotFoundException)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action(() => MessageBox.Show("Project file could not be found.")));
                }
                resultCode = -3;
            }
            result.ResultCode = resultCode;
            e.Result = result;
        }

        /// <summary>
        /// Runs on the UI thread. On code 0 it opens the tool windows whose saved state says
        /// visible, enables the project menus and tool windows, and makes the loaded project
        /// active. On any other code it only restores the UI and reports the failure, with its own
        /// text for a missing schema (-4).
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            LoadProjectResult result = (LoadProjectResult)e.Result;
            if (result == null)
            {
                return;
            }

            if (result.ResultCode == 0)
            {
                Console.WriteLine("Done loading project file...");
                mnuMainStrip.Enabled = true;
                tsinfoProgressBar.MarqueeAnimationSpeed = 0;
                tsinfoProgressBar.Visible = false;
                tsinfoNotification.Text = "Loaded project successfully";
                if (Configuration.Instance.Config.WindowEIPMapping != null && Configuration.Instance.Config.WindowEIPMapping.Visible)
                {
                    CreateOrView_EIPMapForm();
                }
                if (Configuration.Instance.Config.WindowProject != null && Configuration.Instance.Config.WindowProject.Visible)
                {
                    CreateOrView_ProjectForm();
                }
                if (Configuration.Instance.Config.WindowNotification != null && Configuration.Instance.Config.WindowNotification.Visible)
                {
                    CreateOrView_NotificationForm();
                }
                if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowLayout.Visible)
                {
                    CreateOrView_AssemblyLayoutForm();
                }
                EnableMenuItems();
                if (MF != null)
                {
                    MF.Enabled = true;
                }
                if (CCF != null)
                {
                    CCF.Enabled = true;
                }
                if (SU != null)
                {
                    SU.Enabled = true;
                }
                if (MLF != null)
                {
                    MLF.Enabled = true;
                }
                // The loaded project becomes active only on success, after the windows are open; a
                // failed load leaves the previous active project in place.
                EIPProjectController.Get().ActiveProject = result.ActiveProject;
                return;
            }

            mnuMainStrip.Enabled = true;
            tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            tsinfoProgressBar.Visible = false;
            if (MF != null)
            {
                MF.Enabled = true;
            }
            if (CCF != null)
            {
                CCF.Enabled = true;
            }
            if (SU != null)
            {
                SU.Enabled = true;
            }
            if (MLF != null)
            {
                MLF.Enabled = true;
            }

            if (result.ResultCode == -4)
            {
                tsinfoNotification.Text = "Schema not located. This might be because of a non-complete install.";
            }
            else
            {
                tsinfoNotification.Text = "Could not load project.";
            }
            mnuMainStrip.Enabled = true;
            tsinfoProgressBar.MarqueeAnimationSpeed = 0;
            tsinfoProgressBar.Visible = false;
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Console.WriteLine("Progress update " + e.ProgressPercentage);
        }

        /// <summary>
        /// Exports a device mapping directly, without the validation workers, and only once
        /// dataValid has been set.
        /// </summary>
        private void tmiXmlExport_Click(object sender, EventArgs e)
        {
            if (!dataValid)
            {
                MessageBox.Show("Errors listed below need to be fixed first!", "CAN Message data error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (EIPProjectController.Get().ActiveProject != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Orvale device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string fileName = dialog.FileName;
                new EIPMappingExporter(fileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.DEVICE);
            }
        }

        /// <summary>
        /// Marks the data as checked without running any check.
        /// </summary>
        private void tsmiCheckEIPMapping_Click(object sender, EventArgs e)
        {
            dataValid = true;
        }

        /// <summary>
        /// Reads a project file against the candef.xsd schema and takes the CAN messages of its
        /// first machine version. If the dialog is cancelled, the fixed default file name is read
        /// instead.
        /// </summary>
        private void tsmiImportCANDef_Click(object sender, EventArgs e)
        {
            string fileName = "hauler.jproj";
            FileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                fileName = dialog.FileName;
            }
            ProjectFileXML projectFile = new ProjectFileXML("candef.xsd");
            JoyProject project = projectFile.ReadProjectFile(fileName);
            EIPProjectController.Get().Messages = project.MachineVersioning[0].Messages;
        }

        /// <summary>
        /// Imports a CAN definition. Its messages go to the controller. The active project either
        /// starts out holding them with no assemblies, or is rebuilt from the current one with the
        /// new CAN messages and lookups. Cancelling the dialog imports nothing.
        /// </summary>
        private void cANDefinitionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string fileName = "data\\test_one.jcm";
            FileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Orvale CAN definition (*.jcm)|*.jcm|All files (*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                fileName = dialog.FileName;
            }
            else
            {
                return;
            }

            CANDefinition definition = new CANDefinitionImporter().FromCANDefinitionFile(fileName);
            EIPProjectController.Get().Messages = definition.ProjectCANMessages;
            if (EIPProjectController.Get().ActiveProject == null)
            {
                EIPProject project = new EIPProject();
                project.ProjectCANMessages = definition.ProjectCANMessages;
                project.ProjectEIPMessages = new List<Assembly>();
                EIPProjectController.Get().ActiveProject = project;
                return;
            }

            // A new EIPProject built from the active one replaces it, instead of the active
            // project being changed in place; a definition without lookups leaves an empty table
            // set.
            EIPProject updated = new EIPProject(EIPProjectController.Get().ActiveProject);
            updated.ProjectCANMessages = definition.ProjectCANMessages;
            updated.Lookups = definition.Lookups == null ? new LookupTables() : definition.Lookups;
            EIPProjectController.Get().ActiveProject = updated;
        }

        /// <summary>
        /// Scanner counterpart of tmiXmlExport_Click, behind the same dataValid check.
        /// </summary>
        private void tmiExportScanner_Click(object sender, EventArgs e)
        {
            if (!dataValid)
            {
                MessageBox.Show("Errors listed below need to be fixed first!", "CAN Message data error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (EIPProjectController.Get().ActiveProject != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Orvale device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string fileName = dialog.FileName;
                new EIPMappingExporter(fileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.SCANNER);
            }
        }

        /// <summary>
        /// Moves the selection to the right-clicked node; other buttons leave the selection as it
        /// is.
        /// </summary>
        private void treeEIPView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ((TreeView)sender).SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Writes a log4net configuration to log4netfile. It defines a console appender and a
        /// rolling file appender whose file value is logdir, which here is the log file path
        /// itself; the file appender appends and rolls at 1000KB, keeping up to 7 backups. Both
        /// appenders use the same pattern, and the root logs from DEBUG upwards to the rolling file
        /// only.
        /// </summary>
        protected void CreateLog4Net(string log4netfile, string logdir)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = " ";
            settings.NewLineOnAttributes = false;
            using (XmlWriter writer = XmlWriter.Create(log4netfile, settings))
            {
                writer.WriteStartElement("log4net");

                writer.WriteStartElement("appender");
                writer.WriteAttributeString("name", "Console");
                writer.WriteAttributeString("type", "log4net.Appender.ConsoleAppender");
                writer.WriteStartElement("layout");
                writer.WriteAttributeString("type", "log4net.Layout.PatternLayout");
                writer.WriteStartElement("conversionPattern");
                writer.WriteAttributeString("value", "%d [%t] %-5p %c - %m%n");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("appender");
                writer.WriteAttributeString("name", "RollingFile");
                writer.WriteAttributeString("type", "log4net.Appender.RollingFileAppender");
                writer.WriteStartElement("file");
                writer.WriteAttributeString("value", logdir);
                writer.WriteEndElement();
                writer.WriteStartElement("appendToFile");
                writer.WriteAttributeString("value", "true");
                writer.WriteEndElement();
                writer.WriteStartElement("maximumFileSize");
                writer.WriteAttributeString("value", "1000KB");
                writer.WriteEndElement();
                writer.WriteStartElement("maxSizeRollBackups");
                writer.WriteAttributeString("value", "7");
                writer.WriteEndElement();
                writer.WriteStartElement("layout");
                writer.WriteAttributeString("type", "log4net.Layout.PatternLayout");
                writer.WriteStartElement("conversionPattern");
                writer.WriteAttributeString("value", "%d [%t] %-5p %c - %m%n");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("root");
                writer.WriteStartElement("level");
                writer.WriteAttributeString("value", "DEBUG");
                writer.WriteEndElement();
                    // Enable this when you want to go to both the console and html log files
                    writer.WriteComment("<appender-ref ref=\"Console\" />");
                    writer.WriteStartElement("appender-ref");
                    writer.WriteAttributeString("ref", "RollingFile");
                    writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Creates the settings folders and the log folder under the given application data path,
        /// writes a new log4net file, records its path in the configuration and saves the
        /// configuration. A failed save asks whether to retry; any answer other than Retry ends the
        /// loop and leaves the settings file unwritten. Creating folders that already exist does no
        /// harm, so this also serves when old settings could not be read.
        /// </summary>
        protected void GenerateAppData(string _AppData)
        {
            Directory.CreateDirectory(Path.Combine(_AppData, OVERHEAD_FOLDER));
            Directory.CreateDirectory(Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER));
            string Log4Net = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, "log4net.xml");
            string LogDir = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, "logs");
            Directory.CreateDirectory(LogDir);
            // The log file sits inside the logs folder created above, and CreateLog4Net writes
            // this path as the rolling appender's file.
            LogDir = Path.Combine(LogDir, "candef.logs");
            CreateLog4Net(Log4Net, LogDir);
            string APP_CONFIG_FILE = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, DEFAULT_CONFIG_FILE);
            Configuration.Instance.Config.log4net = Log4Net;
            bool success = false;
            bool retry = true;

                while (!success && retry != false)
            {
                try
                {
                    Configuration.SaveToFile(APP_CONFIG_FILE);
                    success = true;
                }
                catch(System.IO.IOException e)
                {
                    logger.Error("Could not save the application settings." + e.Message);
                    if (System.Windows.Forms.MessageBox.Show("Could not save project settings. Would you like to retry?", "Saving project settings failed", MessageBoxButtons.AbortRetryIgnore) != System.Windows.Forms.DialogResult.Retry)
                    {
                        retry = false;
                    }
                }
            }
        }

        // response to the Load to configure the file locations
        private void MainForm_Load(object sender, EventArgs e)
        {
            // A missing settings file means a first run, so fresh settings are written. Otherwise
            // the file is read, and if reading throws InvalidOperationException, fresh settings
            // replace it and are read again. Either way log4net is then configured from the
            // recorded file, or with its basic setup when that file is missing.
            String _AppData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            String APP_CONFIG_FILE = Path.Combine(_AppData, OVERHEAD_FOLDER, PRODUCT_FOLDER, DEFAULT_CONFIG_FILE);

            if (!File.Exists(APP_CONFIG_FILE))
            {
                GenerateAppData(_AppData);
                if (String.IsNullOrEmpty(Configuration.Instance.Config.log4net) || !File.Exists(Configuration.Instance.Config.log4net))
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
                try
                {
                    Configuration.InitializeFromFile(APP_CONFIG_FILE);
                }
                catch (InvalidOperationException)
                {
                    // The stored settings could not be read, so generate fresh ones.
                    GenerateAppData(_AppData);
                    Configuration.InitializeFromFile(APP_CONFIG_FILE);
                }
                if (String.IsNullOrEmpty(Configuration.Instance.Config.log4net) || !File.Exists(Configuration.Instance.Config.log4net))
                {
                    log4net.Config.BasicConfigurator.Configure();
                    logger.Warn("Could not locate valid log4net configuratio file");
                }
                else
                {
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(Configuration.Instance.Config.log4net));
                }
            }

            // Remembered for MainForm_FormClosing, which writes the settings back to this same
            // file.
            PROJECT_CONFIG_FILE = APP_CONFIG_FILE;
            // Forced on at every start, whatever the saved settings hold.
            Configuration.Instance.Config.RestrictOnByteBoundry = true;
            // The start-up window opens only when the saved settings ask for it.
            if (Configuration.Instance.Config.ShowStartup)
            {
                SU = new StartUp();
                SU.Show(dPanel);
            }
            if (Configuration.Instance.Config.MainWindow != null)
            {
                // Restores the main window bounds that MainForm_FormClosing saved.
                Location = new Point(Configuration.Instance.Config.MainWindow.X, Configuration.Instance.Config.MainWindow.Y);
                Size = new Size(Configuration.Instance.Config.MainWindow.Width, Configuration.Instance.Config.MainWindow.Height);
            }
        }

        /// <summary>
        /// Application.Run blocks until the splash closes, so the caller has to run this on a
        /// thread of its own; the splash then belongs to that thread.
        /// </summary>
        public void RunSplash()
        {
            splash = new JoySplash(BuildInfo.Instance.Version);
            Application.Run(splash);
        }

        /// <summary>
        /// Closes the splash through Invoke on the splash's own thread. If that throws, or the
        /// splash never got a handle, it is still disposed and the field is cleared, so a later
        /// call returns at once.
        /// </summary>
        private void CloseSplash()
        {
            if (splash == null)
            {
                return;
            }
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
                    if (!splash.IsDisposed)
                    {
                        splash.Dispose();
                    }
                    splash = null;
                }
            }
            else
            {
                if (!splash.IsDisposed)
                {
                    splash.Dispose();
                }
                splash = null;
                logger.Warn("Splash screen not created properly");
            }
        }

        /// <summary>
        /// The designer starts these menus disabled; they become usable once a project is opened or
        /// created.
        /// </summary>
        private void EnableMenuItems()
        {
            tsmiCheckEIPMapping.Enabled = true;
            tsmiViewForms.Enabled = true;
            tsmiSaveProject.Enabled = true;
            tsmiProjectSaveAs.Enabled = true;
            tsmiImportCANDef.Enabled = true;
            tsmiExportEIPMapping.Enabled = true;
        }

        private void DisableMenuItems()
        {
            tsmiCheckEIPMapping.Enabled = false;
            tsmiViewForms.Enabled = false;
            tsmiSaveProject.Enabled = false;
            tsmiProjectSaveAs.Enabled = false;
            tsmiImportCANDef.Enabled = false;
            tsmiExportEIPMapping.Enabled = false;
        }

        /// <summary>
        /// Starts the asynchronous load; the main menu and tool windows stay disabled until
        /// worker_RunWorkerCompleted runs.
        /// </summary>
        private void tsmiFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Orvale project (*.jeproj)|*.jeproj|All files (*.*)|*.*";
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            LoadProject(dialog.FileName);
        }

        /// <summary>
        /// Makes a new empty project active, with empty CAN, assembly and configuration tag lists,
        /// then opens the windows saved as visible and enables the project menus.
        /// </summary>
        private void tsmiFileNew_Click(object sender, EventArgs e)
        {
            EIPProject project = new EIPProject();
            project.ProjectCANMessages = new List<CANMessage>();
            project.ProjectEIPMessages = new List<Assembly>();
            project.ProjectConfigTags = new List<EIPProject.ConfigTag>();
            EIPProjectController.Get().ActiveProject = project;

            if (Configuration.Instance.Config.WindowEIPMapping != null && Configuration.Instance.Config.WindowEIPMapping.Visible)
            {
                CreateOrView_EIPMapForm();
            }
            if (Configuration.Instance.Config.WindowProject != null && Configuration.Instance.Config.WindowProject.Visible)
            {
                CreateOrView_ProjectForm();
            }
            if (Configuration.Instance.Config.WindowNotification != null && Configuration.Instance.Config.WindowNotification.Visible)
            {
                CreateOrView_NotificationForm();
            }
            if (Configuration.Instance.Config.WindowLayout != null && Configuration.Instance.Config.WindowLayout.Visible)
            {
                CreateOrView_AssemblyLayoutForm();
            }
            EnableMenuItems();
        }

        /// <summary>
        /// Saves through EIPMappingExporter with the PROJECT map type, creating an empty project
        /// first if none is active. A file name is asked for only when the project has none;
        /// cancelling that dialog returns without saving and leaves SaveRequired set.
        /// </summary>
        private void SaveProject()
        {
            if (EIPProjectController.Get().ActiveProject == null)
            {
                EIPProject project = new EIPProject();
                project.ProjectCANMessages = new List<CANMessage>();
                project.ProjectEIPMessages = new List<Assembly>();
                EIPProjectController.Get().ActiveProject = project;
            }

            if (EIPProjectController.Get().ActiveProject.ProjectFileName == null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Orvale project (*.jeproj)|*.jeproj|All files (*.*)|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                EIPProjectController.Get().ActiveProject.ProjectFileName = dialog.FileName;
            }

            new EIPMappingExporter(EIPProjectController.Get().ActiveProject.ProjectFileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.PROJECT);
            // Cleared only after the export returns, so an exception from the exporter leaves the
            // project marked as unsaved.
            EIPProjectController.Get().SaveRequired = false;
        }

        private void tsmiSaveProject_Click(object sender, EventArgs e)
        {
            SaveProject();
        }

        /// <summary>
        /// Toggles the device configuration window: creates it when it is missing or disposed,
        /// hides it when it is the active window, and shows it otherwise.
        /// </summary>
        private void tsmiViewDeviceConfig_Click(object sender, EventArgs e)
        {
            if (CCF == null || CCF.IsDisposed)
            {
                CCF = new ConverterConfigurationForm(new DeviceConfiguration());
                CCF.Show(dPanel);
            }
            else if (CCF.IsActivated)
            {
                CCF.Hide();
            }
            else
            {
                CCF.Show(dPanel);
            }
        }

        /// <summary>
        /// Same three-way toggle for the notification window. A new window takes its saved width
        /// and dock state, or docks at the bottom when nothing is saved.
        /// </summary>
        protected void CreateOrView_NotificationForm()
        {
            if (NF == null || NF.IsDisposed)
            {
                NF = new NotificationForm();
                NF.Show(dPanel);
                if (Configuration.Instance.Config.WindowNotification != null)
                {
                    NF.Width = Configuration.Instance.Config.WindowNotification.DockedWidth;
                    NF.DockState = Configuration.Instance.Config.WindowNotification.DockStyle;
                }
                else
                {
                    NF.DockState = DockState.DockBottom;
                }
                NF.Show();
            }
            else if (NF.IsActivated)
            {
                NF.Hide();
            }
            else
            {
                NF.Show(dPanel);
            }
        }

        private void tsmiViewNotification_Click(object sender, EventArgs e)
        {
            CreateOrView_NotificationForm();
        }

        /// <summary>
        /// Toggle for the mapping window; with no saved state, a new window keeps whatever dock
        /// state Show gave it.
        /// </summary>
        protected void CreateOrView_EIPMapForm()
        {
            if (MF == null || MF.IsDisposed)
            {
                MF = new EIPMapForm();
                MF.Show(dPanel);
                if (Configuration.Instance.Config.WindowEIPMapping != null)
                {
                    MF.Width = Configuration.Instance.Config.WindowEIPMapping.DockedWidth;
                    MF.DockState = Configuration.Instance.Config.WindowEIPMapping.DockStyle;
                }
                MF.Show();
            }
            else if (MF.IsActivated)
            {
                MF.Hide();
            }
            else
            {
                MF.Show(dPanel);
            }
        }

        private void tsmiViewEIPMapping_Click(object sender, EventArgs e)
        {
            CreateOrView_EIPMapForm();
        }

        /// <summary>
        /// Toggle for the project window, docked on the left when nothing is saved.
        /// </summary>
        protected void CreateOrView_ProjectForm()
        {
            if (PF == null || PF.IsDisposed)
            {
                PF = new ProjectForm();
                PF.Show(dPanel);
                if (Configuration.Instance.Config.WindowProject != null)
                {
                    PF.Width = Configuration.Instance.Config.WindowProject.DockedWidth;
                    PF.DockState = Configuration.Instance.Config.WindowProject.DockStyle;
                }
                else
                {
                    PF.DockState = DockState.DockLeft;
                }
                PF.Show();
            }
            else if (PF.IsActivated)
            {
                PF.Hide();
            }
            else
            {
                PF.Show(dPanel);
            }
        }

        private void tsmiViewProjectDetails_Click(object sender, EventArgs e)
        {
            CreateOrView_ProjectForm();
        }

        /// <summary>
        /// Treats each variable as the half-open bit range [StartBit, StartBit + VariableSize) and
        /// reports whether either start lies inside the other range. A variable at bit 0 with size
        /// 8 overlaps one starting at bit 7 but not one starting at bit 8.
        /// </summary>
        private bool OverlappingEIPVariables(EIPVariable main, EIPVariable secondary)
        {
            bool overlapping = false;
            if (main.StartBit <= secondary.StartBit && secondary.StartBit < main.StartBit + main.VariableSize)
            {
                overlapping = true;
            }
            else if (main.StartBit >= secondary.StartBit && main.StartBit < secondary.StartBit + secondary.VariableSize)
            {
                overlapping = true;
            }
            return overlapping;
        }

        /// <summary>
        /// Layout check run by both validators: overlapping variables and assemblies longer than
        /// MAX_EIP_ASSEMBLY_SIZE bytes are errors, an assembly without variables a warning.
        /// </summary>
        private List<INotify> CheckAssemblyLayout()
        {
            List<INotify> messages = new List<INotify>();
            foreach (Assembly assembly in EIPProjectController.Get().ActiveProject.ProjectEIPMessages)
            {
                if (assembly.Count == 0)
                {
                    messages.Add(new WarningMessage(string.Format("Assembly 0x{0:X} holds no variables.", assembly.AssemblyId), assembly, null));
                    continue;
                }

                // bits ends as the highest end bit of any variable, whatever order the variables
                // are in. Each pair is compared once, so n variables take n(n-1)/2 checks, and an
                // overlap is reported against the later variable of the pair.
                int bits = 0;
                for (int index = 0; index < assembly.Count; index++)
                {
                    bits = Math.Max(bits, assembly[index].StartBit + assembly[index].VariableSize);
                    for (int other = index + 1; other < assembly.Count; other++)
                    {
                        if (OverlappingEIPVariables(assembly[index], assembly[other]))
                        {
                            messages.Add(new ErrorMessage(string.Format("{0} overlaps {1} in assembly 0x{2:X}.", assembly[other].VariableName, assembly[index].VariableName, assembly.AssemblyId), assembly, assembly[other]));
                        }
                    }
                }
                // Rounds up to whole bytes: a last variable at bit 1980 with size 8 ends at 1988,
                // giving (1988 + 7) / 8 = 249 bytes, one over the limit.
                int bytes = (bits + 7) / 8;
                if (bytes > MAX_EIP_ASSEMBLY_SIZE)
                {
                    messages.Add(new ErrorMessage(string.Format("Assembly 0x{0:X} is {1} bytes long, more than {2}.", assembly.AssemblyId, bytes, MAX_EIP_ASSEMBLY_SIZE), assembly, null));
                }
            }
            // Reports half progress with the layout findings before the script check starts.
            ReportValidation(50, messages);
            return messages;
        }

        /// <summary>
        /// Script check run by both validators: a {name} that is no CAN variable of the project is
        /// an error, a variable without a script a warning.
        /// </summary>
        private List<INotify> ValidateVariables()
        {
            List<INotify> messages = new List<INotify>();
            foreach (Assembly assembly in EIPProjectController.Get().ActiveProject.ProjectEIPMessages)
            {
                foreach (EIPVariable variable in assembly)
                {
                    if (string.IsNullOrEmpty(variable.ConversionScript))
                    {
                        messages.Add(new WarningMessage(string.Format("{0} has no conversion script.", variable.VariableName), assembly, variable));
                        continue;
                    }
                    // Each distinct {name} in the script is looked up; a name found in no CAN
                    // message maps to null and becomes an error.
                    foreach (KeyValuePair<string, CANVariable> scripted in GetScriptedCANVariables(varnames.Matches(variable.ConversionScript)))
                    {
                        if (scripted.Value == null)
                        {
                            messages.Add(new ErrorMessage(string.Format("The script of {0} names the unknown CAN variable {{{1}}}.", variable.VariableName, scripted.Key), assembly, variable));
                        }
                    }
                }
            }
            // Reports completion with the script findings only; the layout findings were sent at
            // 50.
            ReportValidation(100, messages);
            return messages;
        }

        /// <summary>
        /// Hands the messages to whichever validator runs, so they reach the notifications.
        /// </summary>
        private void ReportValidation(int percent, List<INotify> messages)
        {
            // Runs on a worker thread. The plain validator is used when it is busy, otherwise the
            // export validator; if neither runs, nothing is reported. A copy of the list is sent,
            // so the progress handler and the caller's result do not share one list.
            BackgroundWorker worker = _BGValidator.IsBusy ? _BGValidator : _BGValidatorExport;
            if (worker.IsBusy)
            {
                worker.ReportProgress(percent, new List<INotify>(messages));
            }
        }

        /// <summary>
        /// Wired to the Check menu item; the actual work runs on _BGValidator.
        /// </summary>
        private void tsmiCheckEIPMapping_Click_1(object sender, EventArgs e)
        {
            RunValidation();
        }

        /// <summary>
        /// Maps each brace-stripped name to the first CAN variable of exactly that name. It
        /// searches single messages, the segments of multi messages, and string messages, in
        /// project order; other message kinds are not searched. Names found nowhere stay mapped to
        /// null, and a name repeated in the script is searched again but kept once.
        /// </summary>
        private Dictionary<string, CANVariable> GetScriptedCANVariables(MatchCollection collection)
        {
            Dictionary<string, CANVariable> variables = new Dictionary<string, CANVariable>();
            for (int index = 0; index < collection.Count; index++)
            {
                // Trim removes braces only at both ends, so "{speed}" gives "speed".
                string variableName = collection[index].Value.Trim(new char[] { '{', '}' });
                if (!variables.ContainsKey(variableName))
                {
                    variables.Add(variableName, null);
                }

                bool found = false;
                foreach (CANMessage message in EIPProjectController.Get().ActiveProject.ProjectCANMessages)
                {
                    if (message is CANMessageSingle)
                    {
                        CANMessageSingle single = message as CANMessageSingle;
                        foreach (CANMessageVariable messageVariable in single.MessageVariables)
                        {
                            if (messageVariable.Variable.VariableName == variableName)
                            {
                                Console.WriteLine("Found matching can variable");
                                variables[variableName] = messageVariable.Variable;
                                found = true;
                                break;
                            }
                        }
                    }
                    else if (message is CANMessageMulti)
                    {
                        CANMessageMulti multi = message as CANMessageMulti;
                        bool segmentFound = false;
                        foreach (CANMessageSegment segment in multi.MessageSegments)
                        {
                            foreach (CANMessageVariable messageVariable in segment.MessageVariables)
                            {
                                if (messageVariable.Variable.VariableName == variableName)
                                {
                                    Console.WriteLine("Found matching can variable");
                                    variables[variableName] = messageVariable.Variable;
                                    found = true;
                                    segmentFound = true;
                                    break;
                                }
                            }
                            if (segmentFound)
                            {
                                break;
                            }
                        }
                    }
                    else if (message is CANMessageString)
                    {
                        CANMessageString stringMessage = message as CANMessageString;
                        foreach (CANMessageVariable messageVariable in stringMessage.MessageVariables)
                        {
                            if (messageVariable.Variable.VariableName == variableName)
                            {
                                Console.WriteLine("Found matching can variable");
                                variables[variableName] = messageVariable.Variable;
                                found = true;
                                break;
                            }
                        }
                    }

                    // Ends the search over messages at the first hit, so the earliest message
                    // holding the name wins.
                    if (found)
                    {
                        break;
                    }
                }
            }
            return variables;
        }

        /// <summary>
        /// Splits a script at its first "|" outside brackets, else at its first "&amp;" outside
        /// brackets, so "&amp;" binds tighter than "|"; what holds neither is a leaf.
        /// </summary>
        public static OrAnd ParseAndOr(string script)
        {
            // Every node, split or not, keeps the full text it was built from in NodeValue; ToLua
            // reads it only for leaves.
            OrAnd node = new OrAnd();
            node.Operation = eOp.LEAVE;
            node.NodeValue = script;

            int position = TopLevelIndexOf(script, "|", false);
            if (position >= 0)
            {
                node.Operation = eOp.OR;
            }
            else
            {
                position = TopLevelIndexOf(script, "&", false);
                if (position >= 0)
                {
                    node.Operation = eOp.AND;
                }
            }

            // The text on each side of the operator is parsed again, so "a | b | c" becomes OR(a,
            // OR(b, c)) and "a & b | c" becomes OR(AND(a, b), c).
            if (position >= 0)
            {
                OrAnd lhs = ParseAndOr(script.Substring(0, position));
                node.LHSNode = lhs;
                lhs.Parent = node;
                OrAnd rhs = ParseAndOr(script.Substring(position + 1));
                node.RHSNode = rhs;
                rhs.Parent = node;
            }
            return node;
        }

        /// <summary>
        /// Position of the first (or last) op outside brackets, -1 when there is none.
        /// </summary>
        private static int TopLevelIndexOf(string script, string op, bool last)
        {
            int depth = 0;
            int found = -1;
            for (int i = 0; i < script.Length; i++)
            {
                // Brackets raise and lower the depth, and operators count only at depth 0. With
                // more ")" than "(", the depth goes negative and no later operator counts.
                if (script[i] == '(')
                {
                    depth++;
                }
                else if (script[i] == ')')
                {
                    depth--;
                }
                else if (depth == 0 && string.CompareOrdinal(script, i, op, 0, op.Length) == 0)
                {
                    found = i;
                    if (!last)
                    {
                        break;
                    }
                    // When looking for the last match, scanning resumes after the current one: in
                    // "a >> 2 >> 1" the matches are at 2 and 7, so 7 is returned, and ">>>" holds
                    // one match rather than two overlapping ones.
                    i += op.Length - 1;
                }
            }
            return found;
        }

        /// <summary>
        /// Lua (bit32) text of a parsed script: OR and AND nodes become bit32.bor/bit32.band, shifts
        /// multiplications and floored divisions by powers of two, bracketed parts are converted
        /// on their own.
        /// </summary>
        private static string ToLua(OrAnd node)
        {
            if (node.Operation == eOp.OR)
            {
                return "bit32.bor(" + ToLua(node.LHSNode) + ", " + ToLua(node.RHSNode) + ")";
            }
            if (node.Operation == eOp.AND)
            {
                return "bit32.band(" + ToLua(node.LHSNode) + ", " + ToLua(node.RHSNode) + ")";
            }

            string value = node.NodeValue.Trim();
            // Shifts run left to right, so the last one outside brackets splits the leaf.
            int position = Math.Max(TopLevelIndexOf(value, "<<", true), TopLevelIndexOf(value, ">>", true));
            // A shift at the very start does not split the leaf. "{a} << 8" becomes "({a}) *
            // 2^(8)", and "{a} >> 4" becomes "math.floor(({a}) / 2^(4))".
            if (position > 0)
            {
                string lhs = ToLua(ParseAndOr(value.Substring(0, position)));
                string amount = ToLua(ParseAndOr(value.Substring(position + 2)));
                if (value[position] == '<')
                {
                    return "(" + lhs + ") * 2^(" + amount + ")";
                }
                return "math.floor((" + lhs + ") / 2^(" + amount + "))";
            }

            StringBuilder lua = new StringBuilder();
            int depth = 0;
            int start = 0;
            // Text outside brackets is copied as it is, and the contents of each outermost bracket
            // pair are converted on their own: "({a} | {b}) * 2" becomes "(bit32.bor({a}, {b})) *
            // 2". start moves onto the ")" so that the closing bracket is copied with the text
            // after it.
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '(' && depth++ == 0)
                {
                    lua.Append(value, start, i + 1 - start);
                    start = i + 1;
                }
                else if (value[i] == ')' && --depth == 0)
                {
                    lua.Append(ToLua(ParseAndOr(value.Substring(start, i - start))));
                    start = i;
                }
            }
            lua.Append(value.Substring(start));
            return lua.ToString();
        }

        /// <summary>
        /// A null script converts to an empty string.
        /// </summary>
        private void ConvertEIPVariableScript(EIPVariable eipvar)
        {
            eipvar.ExportScript = ToLua(ParseAndOr(eipvar.ConversionScript ?? ""));
        }

        /// <summary>
        /// Clears the notifications, starts the export validator with the map type as its argument,
        /// and locks the tool windows until its completion handler runs. A request while it is
        /// still running is ignored.
        /// </summary>
        private void RunValidationExport(eEIPMapType exportdetails)
        {
            if (_BGValidatorExport.IsBusy)
            {
                return;
            }
            InfoController.Instance.ClearOutput();
            InfoController.Instance.ClearAll();
            _BGValidatorExport.RunWorkerAsync(exportdetails);
            tsinfoProgressBar.MarqueeAnimationSpeed = 10;
            tsinfoProgressBar.Visible = true;
            tsinfoNotification.Text = "Validating EIP assembly layout.";
            if (MF != null)
            {
                MF.Enabled = false;
            }
            if (CCF != null)
            {
                CCF.Enabled = false;
            }
            if (MLF != null)
            {
                MLF.Enabled = false;
            }
            if (SU != null)
            {
                SU.Enabled = false;
            }
        }

        /// <summary>
        /// Plain check with the same setup, ignored while a plain check is still running.
        /// </summary>
        private void RunValidation()
        {
            if (_BGValidator.IsBusy)
            {
                return;
            }
            InfoController.Instance.ClearOutput();
            InfoController.Instance.ClearAll();
            _BGValidator.RunWorkerAsync();
            tsinfoProgressBar.MarqueeAnimationSpeed = 10;
            tsinfoProgressBar.Visible = true;
            tsinfoNotification.Text = "Validating EIP assembly layout.";
            if (MF != null)
            {
                MF.Enabled = false;
            }
            if (CCF != null)
            {
                CCF.Enabled = false;
            }
            if (MLF != null)
            {
                MLF.Enabled = false;
            }
            if (SU != null)
            {
                SU.Enabled = false;
            }
        }

        private void tmiExportDevice_Click(object sender, EventArgs e)
        {
            RunValidationExport(eEIPMapType.DEVICE);
        }

        private void tmiExportScanner_Click_1(object sender, EventArgs e)
        {
            RunValidationExport(eEIPMapType.SCANNER);
        }

        /// <summary>
        /// Disables the main menu and tool windows, shows the file name in the status bar, and
        /// starts the load worker; the call is ignored while a load is running.
        /// </summary>
        public void LoadProject(string project)
        {
            if (_BGWOpenProject.IsBusy)
            {
                return;
            }
            mnuMainStrip.Enabled = false;
            _BGWOpenProject.RunWorkerAsync(project);
            tsinfoProgressBar.MarqueeAnimationSpeed = 10;
            tsinfoProgressBar.Visible = true;
            tsinfoNotification.Text = string.Format("Loading project file: {0}", project);
            if (MF != null)
            {
                MF.Enabled = false;
            }
            if (CCF != null)
            {
                CCF.Enabled = false;
            }
            if (MLF != null)
            {
                MLF.Enabled = false;
            }
            if (SU != null)
            {
                SU.Enabled = false;
            }
        }

        /// <summary>
        /// Copies each open tool window's layout into its WindowDetails entry in the configuration:
        /// visibility, dock state and, for floating windows, position and size, otherwise the
        /// docked width. Windows never opened keep their saved entry. Nothing is written to disk
        /// here; MainForm_FormClosing does that.
        /// </summary>
        private void SaveWindowStates()
        {
            Form[] forms = new Form[] { MF, PF, NF, MLF };
            Dictionary<Form, WindowDetails> windowDetails = new Dictionary<Form, WindowDetails>();
            if (MF != null)
            {
                windowDetails.Add(MF, Configuration.Instance.Config.WindowEIPMapping);
            }
            if (PF != null)
            {
                windowDetails.Add(PF, Configuration.Instance.Config.WindowProject);
            }
            if (NF != null)
            {
                windowDetails.Add(NF, Configuration.Instance.Config.WindowNotification);
            }
            if (MLF != null)
            {
                windowDetails.Add(MLF, Configuration.Instance.Config.WindowLayout);
            }

            foreach (Form form in forms)
            {
                if (form == null || !windowDetails.ContainsKey(form))
                {
                    continue;
                }

                if (form is DockContent)
                {
                    WindowDetails details = windowDetails[form];
                    DockContent content = form as DockContent;
                    if (form.Visible)
                    {
                        details.Visible = true;
                        details.DockStyle = content.DockState;
                        if (content.DockState == DockState.Float)
                        {
                            details.WindowState = WindowDetails.eWindowState.FLOATING;
                            // A floating window's position comes from its float window when there
                            // is one, otherwise from the content itself.
                            if (content.FloatPane.FloatWindow != null)
                            {
                                details.X = content.FloatPane.FloatWindow.Location.X;
                                details.Y = content.FloatPane.FloatWindow.Location.Y;
                            }
                            else
                            {
                                details.X = content.Location.X;
                                details.Y = content.Location.Y;
                            }
                            details.WindowWidth = content.Size.Width;
                            details.WindowHeight = content.Size.Height;
                        }
                        else
                        {
                            details.WindowState = WindowDetails.eWindowState.DOCKED;
                            details.DockedWidth = content.Width;
                        }
                    }
                    else
                    {
                        details.Visible = false;
                    }
                }
                else
                {
                    // A window that is not DockContent is only marked as hidden.
                    windowDetails[form].Visible = false;
                }
            }
        }

        /// <summary>
        /// Offers to save unsaved changes, updates the name of the recent-project entry, records
        /// the tool window and main window layout, then writes the settings to the file chosen at
        /// Load. On IOException it asks whether to retry; Cancel ends the retries and the window
        /// still closes.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (EIPProjectController.Get().SaveRequired && MessageBox.Show("Would you like to save the project?", "Save project", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                SaveProject();
            }

            // The recent-project entry for this file, if there is one, takes the current project
            // name.
            EIPProject project = EIPProjectController.Get().ActiveProject;
            if (project != null)
            {
                string projectFile = project.ProjectFileName;
                ProjectDetails details = Configuration.Instance.FindProjectFor(projectFile);
                if (details != null)
                {
                    details.ProjectName = project.ProjectName;
                }
            }

            SaveWindowStates();
            Configuration.Instance.Config.MainWindow.X = Location.X;
            Configuration.Instance.Config.MainWindow.Y = Location.Y;
            Configuration.Instance.Config.MainWindow.Width = Size.Width;
            Configuration.Instance.Config.MainWindow.Height = Size.Height;

            bool success = false;
            bool retry = true;
            while (!success && retry != false)
            {
                try
                {
                    Configuration.SaveToFile(PROJECT_CONFIG_FILE);
                    success = true;
                }
                catch (IOException ex)
                {
                    logger.Error("Could not save the application settings." + ex.Message);
                    if (MessageBox.Show("Could not save project settings. Would you like to retry?", "Saving project settings failed", MessageBoxButtons.RetryCancel) != DialogResult.Retry)
                    {
                        retry = false;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the data as checked and exports a device mapping straight away, without
        /// validation.
        /// </summary>
        private void tmiExportDevice_Click2(object sender, EventArgs e)
        {
            dataValid = true;
            if (EIPProjectController.Get().ActiveProject != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "Orvale device mapping (*.jdm)|*.jdm|All files (*.*)|*.*";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string fileName = dialog.FileName;
                new EIPMappingExporter(fileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.DEVICE);
            }
        }

        /// <summary>
        /// Toggle for the assembly layout window; a saved floating state also restores its position
        /// and size.
        /// </summary>
        private void CreateOrView_AssemblyLayoutForm()
        {
            if (MLF == null || MLF.IsDisposed)
            {
                MLF = new com.callevio.joy.EIPmap.MessageLayoutForm();
                MLF.Show(dPanel);
                if (Configuration.Instance.Config.WindowLayout != null)
                {
                    MLF.Width = Configuration.Instance.Config.WindowLayout.DockedWidth;
                    MLF.DockState = Configuration.Instance.Config.WindowLayout.DockStyle;
                    if (Configuration.Instance.Config.WindowLayout.DockStyle == DockState.Float)
                    {
                        MLF.Location = new Point(Configuration.Instance.Config.WindowLayout.X, Configuration.Instance.Config.WindowLayout.Y);
                        MLF.Size = new Size(Configuration.Instance.Config.WindowLayout.WindowWidth, Configuration.Instance.Config.WindowLayout.WindowHeight);
                        MLF.BringToFront();
                    }
                }
                else
                {
                    MLF.DockState = DockState.DockBottom;
                }
                MLF.Show();
            }
            else if (MLF.IsActivated)
            {
                MLF.Hide();
            }
            else
            {
                MLF.Show(dPanel);
            }
        }

        private void assemblyLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateOrView_AssemblyLayoutForm();
        }

        /// <summary>
        /// Close raises FormClosing, so the save prompt and the settings are handled before the
        /// form is disposed and the application exits.
        /// </summary>
        private void tsmiExit_Click(object sender, EventArgs e)
        {
            this.Close();
            base.Dispose();
            Application.Exit();
        }

        /// <summary>
        /// Always asks for a file name, then saves the way SaveProject does; cancelling keeps the
        /// old name and the unsaved flag.
        /// </summary>
        private void tsmiProjectSaveAs_Click(object sender, EventArgs e)
        {
            if (EIPProjectController.Get().ActiveProject == null)
            {
                EIPProject project = new EIPProject();
                project.ProjectCANMessages = new List<CANMessage>();
                project.ProjectEIPMessages = new List<Assembly>();
                EIPProjectController.Get().ActiveProject = project;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Orvale project (*.jeproj)|*.jeproj|All files (*.*)|*.*";
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            EIPProjectController.Get().ActiveProject.ProjectFileName = dialog.FileName;
            new EIPMappingExporter(EIPProjectController.Get().ActiveProject.ProjectFileName).ExportEIPMapping(EIPProjectController.Get().ActiveProject, eEIPMapType.PROJECT);
            EIPProjectController.Get().SaveRequired = false;
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            AboutForm af = new AboutForm();
            af.StartPosition = FormStartPosition.CenterParent;
            af.ShowDialog();
        }

        /// <summary>
        /// Writes an EDS text file with two sections, the file section and then the device section,
        /// each rendered by GetSection and encoded as ASCII, so characters outside ASCII become
        /// "?". Dates and revisions come from the project, while the product code and name are
        /// fixed here. An existing file is overwritten.
        /// </summary>
        private void tsmiExportEDS_Click(object sender, EventArgs e)
        {
            if (EIPProjectController.Get().ActiveProject == null)
            {
                return;
            }

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "EDS File (*.eds)|*.eds|All files (*.*)|*.*";
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            using (FileStream stream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write))
            {
                EIPProject project = EIPProjectController.Get().ActiveProject;

                EDSSectionFile fileSection = new EDSSectionFile();
                fileSection.FileDescription = project.Description;
                fileSection.FileCreationDate = project.Created;
                fileSection.FileCreationTime = new Time(project.Created.Hour, project.Created.Minute, project.Created.Second);
                fileSection.LastModifiedDate = project.Modified;
                fileSection.LastModifiedTime = new Time(project.Modified.Hour, project.Modified.Minute, project.Modified.Second);
                fileSection.EDSRevision = new Revision(project.MajorRevision, project.MinorRevision);

                EDSSectionDevice deviceSection = new EDSSectionDevice();
                deviceSection.ProductCode = 257;
                deviceSection.ProductName = "CAN2EIP";
                deviceSection.DeviceType = (uint)project.ProductType;
                deviceSection.DeviceTypeString = project.ProductTypeDescription;
                deviceSection.MajorRevision = project.MajorRevision;
                deviceSection.MinorRevision = project.MinorRevision;

                byte[] data = Encoding.ASCII.GetBytes(fileSection.GetSection());
                stream.Write(data, 0, data.Length);
                data = Encoding.ASCII.GetBytes(deviceSection.GetSection());
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Result of worker_DoWork: code 0 with the loaded project, or a negative code with no
        /// project.
        /// </summary>
        private class LoadProjectResult
        {
            public int ResultCode { get; set; }
            public EIPProject ActiveProject { get; set; }
        }

        /// <summary>
        /// Orders variables by StartBit, ascending; equal starts compare as equal.
        /// </summary>
        private class SortEIPVariables : IComparer<EIPVariable>
        {
            public int Compare(EIPVariable x, EIPVariable y)
            {
                if (x.StartBit == y.StartBit)
                {
                    return 0;
                }
                if (x.StartBit < y.StartBit)
                {
                    return -1;
                }
                if (x.StartBit > y.StartBit)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Node of the tree that ParseAndOr builds: OR and AND nodes have both children, leaves
        /// keep their text in NodeValue, and Parent links each child back to its node.
        /// </summary>
        public class OrAnd
        {
            public eOp Operation;
            public OrAnd Parent;
            public OrAnd LHSNode;
            public OrAnd RHSNode;
            public string NodeValue;
        }

        /// <summary>
        /// Passed from the export validator's completion handler to the exporter and then back
        /// through ExportResult, so the original lookups can be restored.
        /// </summary>
        private struct ExportFile
        {
            public string FileName;
            public eEIPMapType MapType;
            public LookupTables OriginalTable;
        }

        /// <summary>
        /// Result of both the export validator and the exporter; only the exporter fills
        /// OriginalLookupTables.
        /// </summary>
        private struct ExportResult
        {
            public bool Success;
            public int ResultCode;
            public string ResultMessage;
            public List<INotify> ErrMsgs;
            public List<INotify> WarnMsgs;
            public eEIPMapType ExportType;
            public LookupTables OriginalLookupTables;
        }

        private interface IValidationResult
        {
            bool Success { get; set; }
            int ResultCode { get; set; }
            string ResultMessage { get; set; }
            List<INotify> ErrMsgs { get; set; }
        }

        private struct ValidateResult
        {
            public bool Success;
            public int ResultCode;
            public string ResultMessage;
            public List<INotify> ErrMsgs;
            public List<INotify> WarnMsgs;
        }

        private struct ValidationResult
        {
            public List<INotify> Errors;
            public bool Success;
            public int ResultCode;
            public string ResultMessage;
        }

        private enum ValidationType
        {
            CHECK = 0,
            CHECK_AND_EXPORT = 1,
        }

        /// <summary>
        /// Kind of OrAnd node; LEAVE marks a leaf.
        /// </summary>
        public enum eOp
        {
            AND = 0,
            OR = 1,
            ROOT = 2,
            LEAVE = 3,
        }
    }
}
