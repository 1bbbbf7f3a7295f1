// Stands in for Castle ActiveRecord's mapping attributes (Castle.ActiveRecord is not served on NuGet).
// ActiveRecordStarter turns them into NHibernate mappings.
using System;

namespace Castle.ActiveRecord
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActiveRecordAttribute : Attribute
    {
        public ActiveRecordAttribute() { }
        public ActiveRecordAttribute(string table) { Table = table; }
        public string Table { get; set; }
    }

    public enum PrimaryKeyType { Identity, Sequence, HiLo, SeqHiLo, UuidHex, UuidString, Guid, GuidComb, Native, Assigned, Foreign, Increment }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute() { Generator = PrimaryKeyType.Native; }
        public PrimaryKeyAttribute(PrimaryKeyType generator) { Generator = generator; }
        public PrimaryKeyAttribute(PrimaryKeyType generator, string column) { Generator = generator; Column = column; }
        public PrimaryKeyType Generator { get; set; }
        public string Column { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        public PropertyAttribute() { }
        public PropertyAttribute(string column) { Column = column; }
        public string Column { get; set; }
        public string ColumnType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TimestampAttribute : Attribute
    {
        public string Column { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BelongsToAttribute : Attribute
    {
        public BelongsToAttribute() { }
        public BelongsToAttribute(string column) { Column = column; }
        public string Column { get; set; }
    }

    public enum ManyRelationCascadeEnum { None, All, AllDeleteOrphan, SaveUpdate, Delete }

    [AttributeUsage(AttributeTargets.Property)]
    public class HasManyAttribute : Attribute
    {
        public HasManyAttribute() { }
        public HasManyAttribute(Type mapType) { MapType = mapType; }
        public Type MapType { get; set; }
        public ManyRelationCascadeEnum Cascade { get; set; }
        public string ColumnKey { get; set; }
        /// <summary>
        /// Mapping never reads Table, so a bag always maps to the item class's own table, unlike
        /// Castle, which maps the collection through the named table.
        /// </summary>
        public string Table { get; set; }
        public bool Inverse { get; set; }
    }
}
