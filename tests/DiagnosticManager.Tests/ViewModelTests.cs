/*
 * Builds the dialogs' view models directly and drives them through their ICommand properties and
 * events, with no windows. It covers the login form's CanExecute and validation messages, machine
 * selection from a list's SelectedItems, and header parsing for a new script test file. The
 * fixture owns a temp folder, used for the test script files and as the application data folder
 * that ServerConnection reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using DiagnosticManager.Models;
using DiagnosticManager.Services;
using DiagnosticManager.ViewModels;
using DiagnosticSharedModels.Objects;
using NUnit.Framework;

namespace DiagnosticManager.Tests
{
    /// <summary>The dialogs' view models, run without their windows.</summary>
    [TestFixture, NonParallelizable]
    public class ViewModelTests
    {
        string dir;

        [OneTimeSetUp]
        public void OwnFolder()
        {
            // A fresh folder per run, removed recursively in teardown.
            dir = Path.Combine(Path.GetTempPath(), "DiagnosticManager.Tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // ServerConnection keeps its config under the user's application data folder
            // (%APPDATA% is $XDG_CONFIG_HOME under Mono).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
        }

        [OneTimeTearDown]
        public void RemoveFolder()
        {
            Directory.Delete(dir, true);
        }

        [Test]
        public void LoginRefusesAnEmptyUser()
        {
            // The ServerConnection sits on an empty state and never connects; only validation is
            // exercised.
            var vm = new LoginViewModel(new ServerConnection(new BackendStateResources()));
            ICommand connect = vm.ConnectCommand;
            vm.ServerUri = "127.0.0.1";

            vm.Username = "";
            Assert.IsFalse(connect.CanExecute(null));
            Assert.AreEqual("A username is required.", vm.UserValidationMessage);
            // The server message stays empty while the server field is valid, so each message
            // reports only its own field.
            Assert.AreEqual("", vm.ServerValidationMessage);

            vm.Username = "Admin";
            Assert.IsTrue(connect.CanExecute(null));
            Assert.AreEqual("", vm.UserValidationMessage);

            // A server given as a single space is treated as missing.
            vm.ServerUri = " ";
            Assert.IsFalse(connect.CanExecute(null));
            Assert.AreEqual("Server name or IP is required.", vm.ServerValidationMessage);
        }

        [Test]
        public void SelectMachinesTakesTheSelectedItems()
        {
            var state = new BackendStateResources();
            var a = new Machine { Id = Guid.NewGuid(), Type = "DL", Model = "X1", Serial = "1" };
            var b = new Machine { Id = Guid.NewGuid(), Type = "DL", Model = "X1", Serial = "2" };
            state.AvailableMachines = new ObservableCollection<Machine> { a, b };
            // Multiple-selection mode over the two machines in the state.
            var vm = new SelectMachinesViewModel(false, SelectMachinesViewModel.SelectionMode.SCRIPT_TESTS_MULTIPLE, state);
            int closed = 0;
            vm.RequestCloseOk += () => closed++;
            ICommand select = vm.SelectMachinesCommand;

            CollectionAssert.AreEqual(new[] { a, b }, vm.AvailableMachines);
            // a ListBox hands over its SelectedItems, an ObservableCollection<object>
            Assert.IsFalse(select.CanExecute(new ObservableCollection<object>()));
            // A null parameter is refused just like an empty selection.
            Assert.IsFalse(select.CanExecute(null));
            var selected = new ObservableCollection<object> { b };
            Assert.IsTrue(select.CanExecute(selected));

            // Execute copies the selected objects into SelectedMachines and raises RequestCloseOk
            // exactly once.
            select.Execute(selected);
            CollectionAssert.AreEqual(new[] { b }, vm.SelectedMachines);
            Assert.AreEqual(1, closed);
        }

        [Test]
        public void NewScriptTestIsParsedFromItsHeaders()
        {
            string good = Path.Combine(dir, "good.py"), bad = Path.Combine(dir, "bad.py");
            // The first line is an ordinary comment; #TestName and #Parameters follow it.
            File.WriteAllText(good, "# a test\n#TestName Disk Check\n#Parameters NONE\nprint('ok')\n");
            // Has #TestName but no #Parameters line.
            File.WriteAllText(bad, "#TestName Disk Check\nprint('ok')\n");

            var vm = new NewScriptTestViewModel();
            var errors = new List<string>();
            int closed = 0;
            vm.RequestCloseOk += () => closed++;
            vm.RequestDisplayError += errors.Add;
            ICommand add = vm.AddTestCommand;

            // Refused until a path is set.
            Assert.IsFalse(add.CanExecute(null));
            vm.TestPath = good;
            Assert.IsTrue(add.CanExecute(null));
            add.Execute(null);
            Assert.AreEqual(1, closed);
            Assert.AreEqual("Disk Check", vm.ParsedScriptTest.Name);
            // "NONE" in the #Parameters header becomes an empty ParameterLine.
            Assert.AreEqual("", vm.ParsedScriptTest.ParameterLine);
            // Contents is the whole file, header lines included.
            Assert.AreEqual(File.ReadAllText(good), vm.ParsedScriptTest.Contents);

            // a file without the #Parameters header is refused
            vm = new NewScriptTestViewModel();
            vm.RequestDisplayError += errors.Add;
            vm.TestPath = bad;
            ((ICommand)vm.AddTestCommand).Execute(null);
            Assert.IsNull(vm.ParsedScriptTest);
            Assert.AreEqual(1, errors.Count);
            StringAssert.Contains("formatted incorrectly", errors[0]);
        }
    }
}
