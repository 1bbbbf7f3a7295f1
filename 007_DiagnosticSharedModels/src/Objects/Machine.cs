/*
 * Holds one machine's id, type, model, serial and online state. Each setter except Id stores the
 * value and then calls NotifyPropertyChanged with the property's name. UpdateOnlineStatus can only
 * clear IsOnline, never set it, so whatever sets IsOnline to true must also refresh LastOnline.
 */
using System;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class Machine: Model
    {
        /// <summary>
        /// Static and writable, so changing it affects every Machine on its next UpdateOnlineStatus
        /// call.
        /// </summary>
        public static TimeSpan OnlineTimeout = TimeSpan.FromSeconds(35);

        public Guid Id { get; set; }

        String type;
        public String Type { 
            get
            {
                return type;
            }
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        String model;

        public String Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
                NotifyPropertyChanged("Model");
            }
        }

        String serial;
        public String Serial
        {
            get
            {
                return serial;
            }
            set
            {
                serial = value;
                NotifyPropertyChanged("Serial");
            }
        }

        DateTime last_online;
        public DateTime LastOnline
        {
            get
            {
                return last_online;
            }
            set
            {
                last_online = value;
                NotifyPropertyChanged("LastOnline");
            }
        }

        bool is_online;
        public bool IsOnline
        {
            get
            {
                return is_online;
            }
            set
            {
                is_online = value;
                NotifyPropertyChanged("IsOnline");
            }
        }

        public void UpdateOnlineStatus()
        {
            // Compares against DateTime.Now, so LastOnline must be local time. For example, last
            // seen 40 seconds ago gives 40 > 35 and the machine goes offline, while exactly 35
            // seconds leaves IsOnline unchanged.
            if(DateTime.Now - LastOnline > OnlineTimeout)
            {
                IsOnline = false;
            }
        }
    }
}
