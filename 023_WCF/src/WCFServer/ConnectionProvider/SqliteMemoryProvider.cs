/*
 * NHibernate connection provider that shares one connection across the whole process. The first
 * GetConnection opens it through the base driver provider and stores it in a static field, and
 * later calls return that same object. CloseConnection ignores close requests, so the connection
 * and any state held in it stay open.
 */
using System.Data;
using System.Data.Common;
using NHibernate.Connection;
using NHibernate.Driver;

namespace WCFServer.ConnectionProvider
{
    public class SqliteMemoryProvider : DriverConnectionProvider
    {
        #region Properties ///////////////////////////////////////////////////////////////
        private static DbConnection m_Connection = null;
        #endregion Properties ////////////////////////////////////////////////////////////


        #region Functions ////////////////////////////////////////////////////////////////
        public override DbConnection GetConnection()
        {
            if (m_Connection == null)
            {
                //Created this connection 1 time and never close it for test case.
                m_Connection = base.GetConnection();
            }

            return m_Connection;
        }

        public override void CloseConnection(DbConnection conn)
        {
            //Do nothing
        }
        #endregion Functions /////////////////////////////////////////////////////////////
    }
}
