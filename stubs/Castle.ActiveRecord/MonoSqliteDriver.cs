// NHibernate driver for SQLite through Mono's own Mono.Data.Sqlite (part of the Castle.ActiveRecord
// stand-in; castlefig.xml names it as connection.driver_class).
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Castle.ActiveRecord.Framework
{
    public class MonoSqliteDriver : NHibernate.Driver.DriverBase
    {
        public override DbConnection CreateConnection() { return new SqliteConnection(); }
        public override DbCommand CreateCommand() { return new SqliteCommand(); }
        public override bool UseNamedPrefixInSql { get { return true; } }
        public override bool UseNamedPrefixInParameter { get { return true; } }
        public override string NamedPrefix { get { return "@"; } }
        public override bool SupportsMultipleOpenReaders { get { return false; } }
    }
}
