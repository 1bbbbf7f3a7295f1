/*
 * Receives the service's one-way duplex calls on one shared object and raises each as an event to
 * whatever local code subscribed. Because concurrency is Multiple and the synchronization context
 * is not used, the service's calls are not marshalled to a UI thread and may overlap, so handlers
 * can run concurrently on service threads.
 */
using System;
using System.ServiceModel;

namespace WCF
{
    /// <summary>
    /// Client side of the duplex contract: the one callback object every DataloggerClient hands to its
    /// channel factory. The service's one-way calls are passed on to whoever subscribed to the events.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public sealed class Callback : ICallback
    {
        public enum eChangeType { Unknown, Config, Tag, Can, Peers }

        public delegate void newFileCallback(string type, string model, string serial, DateTime date, string seq, string filename);
        public delegate void newTagCallback(string type, string model, string serial);
        public delegate void machineConfigChanged(eChangeType change, string type, string model, string serial, string checksum);

        public event newFileCallback MyFileCallback;
        public event newTagCallback MyTagCallback;
        public event machineConfigChanged MachineConfigChanged;

        private static readonly Callback instance = new Callback();
        public static Callback Instance { get { return instance; } }

        private Callback() { }

        public void Notify(string type, string model, string serial, DateTime date, string seq, string filename)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a NullReferenceException; with no
            // subscriber the call is simply dropped.
            var h = MyFileCallback;
            if (h != null) h(type, model, serial, date, seq, filename);
        }

        public void NewTagDef(string type, string model, string serial)
        {
            var h = MyTagCallback;
            if (h != null) h(type, model, serial);
        }

        public void MachineConfigUpdated(string change, string type, string model, string serial, string checksum)
        {
            eChangeType c;
            // The name is matched ignoring case, so "config" gives Config; a name that does not
            // parse, including null, becomes Unknown instead of failing the call, while a numeric
            // string such as "2" parses to Tag.
            if (!Enum.TryParse(change, true, out c)) c = eChangeType.Unknown;
            var h = MachineConfigChanged;
            if (h != null) h(c, type, model, serial, checksum);
        }
    }
}
