/*
 * Plain records that serve as the row types of the CSV writing samples: a three-int type nested in
 * an object with Guid, int and string columns.
 */
using System;

namespace SurfaceLogging.CSV
{
    // The records of the CsvHelper sample methods in CsvWriting.
    public class CustomType
    {
        public int First { get; set; }
        public int Second { get; set; }
        public int Third { get; set; }
    }

    public class CustomObject
    {
        public CustomType CustomTypeColumn { get; set; }
        public Guid GuidColumn { get; set; }
        public int IntColumn { get; set; }
        public string StringColumn { get; set; }
    }

    /// <summary>
    /// Adds no members: it has the same columns as CustomObject, under a separate type.
    /// </summary>
    public class CustomObjectWithMapping : CustomObject
    {
    }
}
