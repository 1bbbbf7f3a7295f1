/*
 * A Prism pub/sub event whose payload is the collection of available script tests, passed from the
 * publisher to every subscriber.
 */
using DiagnosticSharedModels.Objects;
using Prism.Events;
using System.Collections.ObjectModel;

namespace DiagnosticManager.Events
{
    public class AvailableScriptTestsEvent : PubSubEvent<AvailableScriptTestsEvent>
    {
        public ObservableCollection<ScriptTest> AvailableScriptTests { get; set; }

        public AvailableScriptTestsEvent(ObservableCollection<ScriptTest> script_tests)
        {
            this.AvailableScriptTests = script_tests;
        }

        public AvailableScriptTestsEvent() { }
    }
}
