/*
 * Builds the [Device] section from six fields whose wrapper properties read and write the field
 * values directly, so GetSection always prints the latest values. Every field is created as
 * required, and the order of the Fields array is the order the keywords are written: ProdType,
 * ProdTypeStr, ProdCode, MajRev, MinRev, ProdName.
 */
namespace com.callevio.joy.eds
{
    /// <summary>
    /// The [Device] section: product type, code, revision and name.
    /// </summary>
    public class EDSSectionDevice : EDSSection
    {
        /// <summary>
        /// The numeric fields start at 0 and the string fields at the empty string until they are
        /// set.
        /// </summary>
        private readonly UIntField _DeviceType = new UIntField("ProdType", true, 1);
        private readonly StringField _DeviceTypeString = new StringField("ProdTypeStr", true, 2);
        private readonly UIntField _ProductCode = new UIntField("ProdCode", true, 3);
        private readonly UIntField _MajorRevision = new UIntField("MajRev", true, 4);
        private readonly UIntField _MinorRevision = new UIntField("MinRev", true, 5);
        private readonly StringField _ProductName = new StringField("ProdName", true, 6);

        /// <summary>
        /// There is no separate storage; setting DeviceType changes what the ProdType line prints.
        /// </summary>
        public uint DeviceType { get { return _DeviceType.Value; } set { _DeviceType.Value = value; } }
        public string DeviceTypeString { get { return _DeviceTypeString.Value; } set { _DeviceTypeString.Value = value; } }
        public uint ProductCode { get { return _ProductCode.Value; } set { _ProductCode.Value = value; } }
        public uint MajorRevision { get { return _MajorRevision.Value; } set { _MajorRevision.Value = value; } }
        public uint MinorRevision { get { return _MinorRevision.Value; } set { _MinorRevision.Value = value; } }
        public string ProductName { get { return _ProductName.Value; } set { _ProductName.Value = value; } }

        protected override string SectionName { get { return "Device"; } }

        protected override SectionField[] Fields
        {
            // A new array is built on each read, but it holds the same field objects, so the
            // values persist between calls.
            get { return new SectionField[] { _DeviceType, _DeviceTypeString, _ProductCode, _MajorRevision, _MinorRevision, _ProductName }; }
        }
    }
}
