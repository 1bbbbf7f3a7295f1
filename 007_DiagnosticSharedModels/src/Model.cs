using System;
using System.ComponentModel;

namespace DiagnosticSharedModels
{
    /// <summary>
    /// Base of the shared objects: serializable for the broker, with change notification for bound views.
    /// </summary>
    [Serializable]
    public class Model : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
