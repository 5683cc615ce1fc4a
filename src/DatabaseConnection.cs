/*
 * Where the log database is and which kind it is; Create opens the matching data access.
 */
namespace PelneRex.ReefStatus
{
    public class DatabaseConnection
    {
        public DatabaseConnection(string connection, DatabaseType type)
        {
            Connection = connection;
            DatabaseType = type;
        }

        public string Connection { get; private set; }

        public DatabaseType DatabaseType { get; private set; }

        /// <summary>
        /// Opens the database: SQL Server through LINQ to SQL, Access (OLE DB) and ODBC through
        /// plain commands.
        /// </summary>
        /// <exception cref="DataAccessException">Unable to open Database</exception>
        public IDataAccess Create()
        {
            if (DatabaseType == DatabaseType.Sql)
            {
                return new SqlDataAccess(Connection);
            }

            return new OleDataAccess(this);
        }
    }
}
