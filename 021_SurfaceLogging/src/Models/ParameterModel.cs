/*
 * Describes one parameter with an untyped value plus string metadata; ParameterValue is an object,
 * so callers must check its runtime type.
 */
namespace SurfaceLogging.Models
{
    public class ParameterModel
    {
        public object ParameterValue { get; set; }

        public string ParameterUnit { get; set; }

        public string ParameterType { get; set; }

        public string ParameterID { get; set; }

        public string Reserved { get; set; }

        public string Response_NOTRequest { get; set; }

        public string Set_NOTGet { get; set; }
    }
}
