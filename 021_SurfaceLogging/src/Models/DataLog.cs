/*
 * Pairs a tag alias with a sensor value, unit and timestamp, all strings.
 */
namespace SurfaceLogging.Models
{
    public class DataLog
    {
        public string TagAlias { get; set; }
        public string SensorValue { get; set; }
        public string Unit { get; set; }
        public string TimeStamp { get; set; }
    }
}
