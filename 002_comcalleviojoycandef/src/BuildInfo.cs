namespace com.callevio.joy.candef
{
    /// <summary>
    /// CANdef's version, shown by the splash and the About box.
    /// </summary>
    public class BuildInfo
    {
        static readonly BuildInfo _Instance = new BuildInfo();

        public static BuildInfo Instance { get { return _Instance; } }

        public string Version { get; private set; }

        public string BuildDate { get; private set; }

        BuildInfo()
        {
            Version = "0.0.1";
            BuildDate = "";
        }
    }
}
