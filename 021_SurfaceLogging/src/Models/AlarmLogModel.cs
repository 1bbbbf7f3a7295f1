/*
 * Holds one alarm record's state, severity, number and text as unparsed strings.
 */
namespace SurfaceLogging.Models
{
    public class AlarmLogModel
    {
        public string State { get; set; }
        public string Severity { get; set; }
        public string Number { get; set; }
        public string Text { get; set; }
      
    }
}
