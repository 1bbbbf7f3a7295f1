/*
 * A Prism pub/sub event that carries the collection of machines currently available, so publishers
 * can hand it to subscribers.
 */
using DiagnosticSharedModels.Objects;
using Prism.Events;
using System.Collections.ObjectModel;

namespace DiagnosticManager.Events
{
    public class AvailableMachinesEvent : PubSubEvent<AvailableMachinesEvent>
    {
        public ObservableCollection<Machine> AvailableMachines { get; set; }

        public AvailableMachinesEvent(ObservableCollection<Machine> machines)
        {
            this.AvailableMachines = machines;
        }

        public AvailableMachinesEvent() { }
    }
}
