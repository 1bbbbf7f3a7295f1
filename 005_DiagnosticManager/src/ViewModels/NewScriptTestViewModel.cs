/*
 * Backs the add-script-test dialog. The user gives a file path, and the add command reads that
 * file and takes the test name and parameter line from its header lines. The parsed test is stored
 * in ParsedScriptTest, which the opener reads after RequestCloseOk closes the dialog. Read and
 * format errors both go to RequestDisplayError and leave the dialog open.
 */
using DiagnosticSharedModels.Objects;
using Prism.Commands;
using System;
using System.IO;


namespace DiagnosticManager.ViewModels
{
    public class NewScriptTestViewModel : Prism.Mvvm.BindableBase
    {
        string window_title = "Add Script Test";
        public string WindowTitle
        {
            get { return window_title; }
            set
            {
                SetProperty(ref window_title, value);
            }
        }

        string test_path = "";
        public string TestPath
        {
            get { return test_path; }
            set
            {
                SetProperty(ref test_path, value);
            }
        }

        public string ScriptContents { get; set; }

        public NewScriptTest ParsedScriptTest { get; set; }

        public DelegateCommand AddTestCommand { get; set; }

        public event Action RequestCloseOk;
        public event Action<string> RequestDisplayError;

        public NewScriptTestViewModel()
        {
            // Observing TestPath re-runs CanExecuteAddTest, and with it File.Exists, on every
            // change to the path.
            AddTestCommand = new DelegateCommand(ExecuteAddTest, CanExecuteAddTest)
                .ObservesProperty(() => TestPath);
        }

        /// <summary>
        /// Scans the lines until both header lines have been seen; until then a later matching line
        /// overwrites an earlier one. The prefixes must match exactly, including the trailing
        /// space. For example, "#TestName Ping" then "#Parameters host" gives Name "Ping" and
        /// ParameterLine "host".
        /// </summary>
        private NewScriptTest GenerateScriptTest(string script_test_contents)
        {
            NewScriptTest ret = new NewScriptTest();
            ret.Name = null;
            ret.ParameterLine = null;

            string testname_line = null;
            string parameters_line = null;
            string testname_start = "#TestName ";
            string parameters_start = "#Parameters ";

            using (StringReader reader = new StringReader(script_test_contents))
            {
                string curr_line;
                while ((curr_line = reader.ReadLine()) != null)
                {
                    if (curr_line.StartsWith(testname_start))
                    {
                        testname_line = curr_line;
                    }
                    else if(curr_line.StartsWith(parameters_start))
                    {
                        parameters_line = curr_line;
                    }
                    if (testname_line != null && parameters_line != null)
                    {
                        break;
                    }
                }
            }

            ret.Name = testname_line != null ? testname_line.Substring(testname_start.Length) : null;
            ret.ParameterLine = parameters_line != null ? parameters_line.Substring(parameters_start.Length) : null;
            // NONE becomes an empty string. This keeps "no parameters" apart from a missing
            // #Parameters line, which stays null and throws below.
            if (ret.ParameterLine == "NONE")
            {
                ret.ParameterLine = "";
            }
            // Contents holds the whole file text, header lines included.
            ret.Contents = script_test_contents;

            if (ret.Name == null || ret.ParameterLine == null)
            {
                throw new Exception("Test script is formatted incorrectly. Please consult the examples.");
            }

            return ret;
        }

        void ExecuteAddTest()
        {
            try
            {
                // Errors from ReadAllText and from GenerateScriptTest are both caught below, so
                // format errors also appear under the "Failed to read" prefix. ParsedScriptTest is
                // assigned only when parsing succeeds.
                ScriptContents = File.ReadAllText(TestPath);

                NewScriptTest new_test = GenerateScriptTest(ScriptContents);
                ParsedScriptTest = new_test;

                RequestCloseOk();
            }
            catch (Exception e)
            {
                RequestDisplayError("Failed to read the provided file: " + e.Message);
            }
        }

        bool CanExecuteAddTest()
        {
            // File.Exists is checked only when the command state is queried. If the file
            // disappears before execution, ReadAllText throws and the catch reports it.
            return !String.IsNullOrWhiteSpace(TestPath)
                && File.Exists(TestPath);
        }
    }
}
