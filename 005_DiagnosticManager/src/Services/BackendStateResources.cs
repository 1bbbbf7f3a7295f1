/*
 * Holds the client-side copies of server data together with its own Prism EventAggregator. Every
 * setter except IsSuperUser stores the new value and then publishes it. Subscribers therefore hear
 * when a collection is replaced, but not about edits made inside one. Some setters publish a
 * dedicated event class wrapping the value, others a generic PubSubEvent keyed on the value's
 * type, and a subscriber must request exactly that event type to receive it.
 */
using DiagnosticManager.ViewModels;
using ActiveMqManager;
using DiagnosticSharedModels.Objects;
using Apache.NMS;
using DiagnosticSharedModels.Replies;
using System.Collections.ObjectModel;
using DiagnosticManager.Events;
using Prism.Events;

namespace DiagnosticManager.Services
{
    /// <summary>
    /// All resources that are stored within the backend.
    /// </summary>
    public class BackendStateResources
    {
        /// <summary>
        /// Each instance creates its own aggregator, so subscribers must obtain it through the
        /// EventAggregator property of the same instance that BackendListener writes into.
        /// </summary>
        EventAggregator event_aggregator = new EventAggregator();
        public EventAggregator EventAggregator
        {
            get { return event_aggregator; }
            private set { event_aggregator = value; }
        }



        public bool IsSuperUser { get; set; }

        ObservableCollection<Machine> available_machines = new ObservableCollection<Machine>();
        public ObservableCollection<Machine> AvailableMachines
        {
            get { return available_machines; }
            set
            {
                available_machines = value;

                // With Prism's default subscription option the handlers run synchronously on the
                // assigning thread, which is why subscribers in TestResultsViewModel marshal their
                // work onto the UI dispatcher.
                EventAggregator.GetEvent<AvailableMachinesEvent>().Publish(
                    new AvailableMachinesEvent(value));
            }
        }

        ObservableCollection<ScriptTest> script_tests = new ObservableCollection<ScriptTest>();
        public ObservableCollection<ScriptTest> AvailableScriptTests
        {
            get { return script_tests; }
            set
            {
                script_tests = value;
                EventAggregator.GetEvent<AvailableScriptTestsEvent>().Publish(
                    new AvailableScriptTestsEvent(value));
            }
        }

        ObservableCollection<RegisteredOid> registered_oids = new ObservableCollection<RegisteredOid>();
        public ObservableCollection<RegisteredOid> RegisteredOids
        {
            get { return registered_oids; }
            set
            {
                registered_oids = value;
                // Published as a generic PubSubEvent of the collection type; a subscriber asking
                // for a different generic argument gets a separate event and never receives this
                // one.
                EventAggregator.GetEvent<PubSubEvent<ObservableCollection<RegisteredOid>>>().Publish(
                    registered_oids);
            }
        }

        ObservableCollection<Schedule> schedules = new ObservableCollection<Schedule>();
        public ObservableCollection<Schedule> Schedules
        {
            get { return schedules; }
            set
            {
                schedules = value;
                EventAggregator.GetEvent<SchedulesEvent>().Publish(
                    new SchedulesEvent(value));
            }
        }

        ObservableCollection<ScriptTestResult> script_test_results = new ObservableCollection<ScriptTestResult>();
        public ObservableCollection<ScriptTestResult> ScriptTestResults
        {
            get { return script_test_results; }
            set
            {
                script_test_results = value;
                EventAggregator.GetEvent<PubSubEvent<ObservableCollection<ScriptTestResult>>>().Publish(
                    script_test_results);
            }
        }

        /// <summary>
        /// Null until the first SNMP reply is assigned.
        /// </summary>
        private ReplySnmpResults snmp_results;
        public ReplySnmpResults SnmpResults
        {
            get { return snmp_results; }
            set
            {
                snmp_results = value;
                EventAggregator.GetEvent<PubSubEvent<ReplySnmpResults>>().Publish(
                    snmp_results);
            }
        }
    }
}
