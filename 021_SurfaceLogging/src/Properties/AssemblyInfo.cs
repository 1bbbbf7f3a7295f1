// log4net reads its configuration from SurfaceLogging.exe.config (App.config)
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
