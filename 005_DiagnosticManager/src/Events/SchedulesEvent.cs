/*
 * A Prism pub/sub event that carries a collection of schedules from the code that publishes it to
 * its subscribers.
 */
using DiagnosticSharedModels.Objects;
using Prism.Events;
using System.Collections.ObjectModel;

namespace DiagnosticManager.Events
{
    public class SchedulesEvent : PubSubEvent<SchedulesEvent>
    {
        public ObservableCollection<Schedule> Schedules { get; set; }

        public SchedulesEvent(ObservableCollection<Schedule> schedules)
        {
            this.Schedules = schedules;
        }

        public SchedulesEvent() { }
    }
}
