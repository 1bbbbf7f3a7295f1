// Stands in for Topshelf (Windows service host, not served on NuGet): runs the configured service in
// the console: construct, start, wait for Ctrl+C or SIGTERM, stop.
using System;
using System.Threading;

namespace Topshelf
{
    public enum TopshelfExitCode { Ok = 0, AbnormalExit = 1, StartServiceFailed = 1067, StopServiceFailed = 1068 }

    /// <summary>Handed to a ServiceControl's Start and Stop.</summary>
    public interface HostControl
    {
        void Stop();
    }

    public interface ServiceControl
    {
        bool Start(HostControl hostControl);
        bool Stop(HostControl hostControl);
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<T> Factory;
        internal Action<T> Started;
        internal Action<T> Stopped;
        internal string Name;

        public void ConstructUsing(Func<T> factory) { Factory = factory; }
        public void WhenStarted(Action<T> start) { Started = start; }
        public void WhenStopped(Action<T> stop) { Stopped = stop; }
        public void SetServiceName(string name) { Name = name; }
    }

    public class HostConfigurator
    {
        internal Func<object> Create;
        internal Func<object, bool> Start;
        internal Action<object> Stop;
        internal string ServiceName;
        internal TimeSpan EventTimeout = TimeSpan.FromMinutes(5);

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var c = new ServiceConfigurator<T>();
            configure(c);
            Create = () => c.Factory();
            Start = s => { if (c.Started != null) c.Started((T)s); return true; };
            Stop = s => { if (c.Stopped != null) c.Stopped((T)s); };
            if (c.Name != null) ServiceName = c.Name;
        }

        public void Service<T>() where T : class, ServiceControl, new()
        {
            Create = () => new T();
            Start = s => ((T)s).Start(HostFactory.Control);
            Stop = s => ((T)s).Stop(HostFactory.Control);
        }

        public void SetServiceName(string name) { ServiceName = name; }
        /// <summary>
        /// Display name, description, account and start mode are dropped, where Topshelf keeps them
        /// for installing the Windows service, which this stub never does.
        /// </summary>
        public void SetDisplayName(string name) { }
        public void SetDescription(string description) { }
        public void SetEventTimeout(TimeSpan timeout) { EventTimeout = timeout; }
        public void RunAsLocalSystem() { }
        public void StartAutomatically() { }
    }

    public static class HostFactory
    {
        private class ConsoleControl : HostControl
        {
            internal readonly ManualResetEvent Stopping = new ManualResetEvent(false);
            public void Stop() { Stopping.Set(); }
        }

        internal static readonly HostControl Control = new ConsoleControl();

        /// <summary>
        /// No command-line arguments such as install or uninstall are read, unlike Topshelf: this
        /// always hosts the service in the console.
        /// </summary>
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var config = new HostConfigurator();
            configure(config);
            var stopping = ((ConsoleControl)Control).Stopping;

            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopping.Set(); };
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                var signals = new[] {
                    new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGTERM),
                    new Mono.Unix.UnixSignal(Mono.Unix.Native.Signum.SIGINT) };
                new Thread(() => { Mono.Unix.UnixSignal.WaitAny(signals); stopping.Set(); }) { IsBackground = true }.Start();
            }

            object service = config.Create();
            Console.WriteLine("{0} running; press Ctrl+C to stop.", config.ServiceName);
            if (!config.Start(service))
                return TopshelfExitCode.StartServiceFailed;
            stopping.WaitOne();
            Console.WriteLine("{0} stopping.", config.ServiceName);
            config.Stop(service);
            // as a stopped Windows service's process does, end here even if service threads still run
            Environment.Exit((int)TopshelfExitCode.Ok);
            return TopshelfExitCode.Ok;
        }
    }
}

namespace Topshelf.Log4Net
{
    public static class Log4NetConfiguratorExtensions
    {
        /// <summary>Topshelf's own messages go to the console here, so there is nothing to wire.</summary>
        public static void UseLog4Net(this HostConfigurator configurator) { }
    }
}
