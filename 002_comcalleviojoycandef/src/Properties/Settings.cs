namespace com.callevio.joy.candef.Properties
{
    /// <summary>
    /// Application settings: the project schema file and the name of the configuration file
    /// under %AppData%\Joy\CANdef.
    /// </summary>
    internal sealed class Settings
    {
        static readonly Settings defaultInstance = new Settings();

        public static Settings Default { get { return defaultInstance; } }

        public string CANdefSchema { get; set; } = "candef.xsd";

        public string config { get; set; } = "candef.config";
    }
}
