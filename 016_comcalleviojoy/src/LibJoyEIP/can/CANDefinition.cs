using System.Collections.Generic;
using com.callevio.joy.can;
using com.callevio.joy.project;

namespace com.callevio.joy.LibJoyEIP.can
{
    /// <summary>
    /// What CANDefinitionImporter reads from a CAN definition (*.jcm).
    /// </summary>
    public class CANDefinition
    {
        public List<CANMessage> ProjectCANMessages { get; set; }
        public LookupTables Lookups { get; set; }
        public CANConfig CANConfiguration { get; set; }
    }
}
