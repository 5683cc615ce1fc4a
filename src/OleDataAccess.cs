/*
 * Stores and reads time-stamped values in a LOG table over one OLE DB or ODBC connection, which
 * the constructor opens and Dispose closes. GetTypeIndex maps each series name to an integer key
 * in a TYPES table and adds the name on first use, so any method that takes a name may write to
 * TYPES. Every SQL string uses positional ? markers, filled in the order parameters are added
 * through CreateParameter. RemoveMilliseconds cuts times to whole seconds on each write and each
 * time filter, so exact-time lookups match stored rows, and provider DbExceptions are rethrown as
 * DataAccessException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    /// <remarks>
    /// Database Structure
    ///     Time    - DateTime
    ///     Value   - double
    ///     Type    - Int Index into the Types table
    /// 
    /// Types Table that maps greaph names to int indicies
    /// </remarks>
    class OleDataAccess : DataAccess, IDataAccess, IDisposable
    {
        /// <summary>
        /// Picks the provider class from connection.DatabaseType and opens the connection at once,
        /// so a constructed instance is ready for queries. A DbException from opening is rethrown
        /// with the connection string appended to the message. The unknown-type DataAccessException
        /// is not a DbException, so it passes the catch unchanged.
        /// </summary>
        public OleDataAccess(DatabaseConnection connection)
        {
            try
            {
                if (connection.DatabaseType == DatabaseType.Ole)
                {
                    Connection = new OleDbConnection(connection.Connection);
                }
                else if (connection.DatabaseType == DatabaseType.Odbc)
                {
                    Connection = new OdbcConnection(connection.Connection);
                }
                else
                {
                    throw new DataAccessException(Language.GetString("Unknown Database source"));
                }

                Connection.Open();
            }
            catch (DbException oe)
            {
                throw new DataAccessException(Language.GetString("Unable to open Database : ") + connection.Connection, oe);
            }
        }

        /// <summary>
        /// The single open connection that every command runs on. Its runtime type, OleDbConnection
        /// or OdbcConnection, decides which provider classes CreateCommand and CreateParameter
        /// build.
        /// </summary>
        private DbConnection Connection
        { get; set; }

        /// <summary>
        /// Reads every LOG row of the integer type and returns them as DataLog objects. Each keeps
        /// its Time and Value but is re-tagged with newType and Controller 0. callback is consulted
        /// before each row is built; once IsAborting is true, the rows gathered so far are returned
        /// instead of an exception being thrown.
        /// </summary>
        public Collection<DataLog> GetDataPoints(int type, int newType, IProgressCallback callback)
        {
            try
            {
                Collection<DataLog> dataLog = new Collection<DataLog>();

                using (DbCommand command = CreateCommand("SELECT [TIME], [VALUE] FROM LOG WHERE TYPE=?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (callback.IsAborting)
                            {
                                return dataLog;
                            }

                            DataLog log = new DataLog();
                            log.Controller = 0;
                            // The casts need the provider to return TIME as DateTime and VALUE as
                            // double. Any other type throws InvalidCastException, which the
                            // DbException handler does not catch.
                            log.Time = (DateTime)reader["TIME"];
                            log.Value = (double)reader["VALUE"];
                            log.Type = newType;
                            dataLog.Add(log);
                        }
                    }
                }

                return dataLog;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Closes the connection opened by the constructor; commands of this instance cannot run
        /// after this.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            if (Connection != null)
            {
                Connection.Close();
            }
        }

        /// <summary>
        /// Loads the whole TYPES table as index-to-name pairs. A repeated INDEX makes
        /// Dictionary.Add throw ArgumentException, which is not wrapped because only DbException is
        /// caught.
        /// </summary>
        public override Dictionary<int, string> GetTypes()
        {
            try
            {
                Dictionary<int, string> types = new Dictionary<int, string>();
                using (DbCommand command = CreateCommand("SELECT * FROM TYPES"))
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            types.Add((int)reader["INDEX"], (string)reader["TYPE"]);
                        }
                    }
                }
                return types;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("get the types from the database"), db);
            }
        }

        /// <summary>
        /// Builds a command of the provider class that matches Connection and binds it to that
        /// connection. The caller owns the command and disposes it in a using block.
        /// </summary>
        private DbCommand CreateCommand(string sql)
        {
            if (Connection is OleDbConnection)
            {
                OleDbCommand command = new OleDbCommand(sql);
                command.Connection = (OleDbConnection)Connection;
                return command;
            }
            else if (Connection is OdbcConnection)
            {
                OdbcCommand command = new OdbcCommand(sql);
                command.Connection = (OdbcConnection)Connection;
                return command;
            }
            throw new DataAccessException("Unknown Provider");
        }

        /// <summary>
        /// OLE DB and ODBC bind ? markers by position, not by name, so callers must add parameters
        /// in the same order as the markers appear in their SQL. DbType is set explicitly rather
        /// than inferred from Value.
        /// </summary>
        private DbParameter CreateParameter(object value, DbType type)
        {
            DbParameter parameter = null;

            if (Connection is OleDbConnection)
            {
                parameter = new OleDbParameter();
            }
            else if (Connection is OdbcConnection)
            {
                parameter = new OdbcParameter();
            }

            if (parameter == null)
            {
                throw new DataAccessException(Language.GetString("Unknown Database Provider"));
            }

            parameter.Value = value;
            parameter.DbType = type;
            return parameter;
        }

        /// <summary>
        /// Runs four separate aggregate queries for the same series and start time, and each one
        /// resolves the name again through GetTypeIndex. A statistic whose query yields NULL is
        /// reported as 0. For example, when no rows are newer than startTime, all four values are
        /// 0.
        /// </summary>
        public Stats GetStats(string graph, DateTime startTime)
        {
            Stats s = new Stats();
            s.Max = MaxDataPoint(graph, startTime);
            s.Min = MinDataPoint(graph, startTime);
            s.Average = AverageDataPoint(graph, startTime);
            s.StdDeviation = StdDevDataPoint(graph,startTime);
            return s;
        }

        /// <summary>
        /// Applies the database's STDEV to rows of the series stamped strictly after startTime,
        /// with startTime first truncated to whole seconds.
        /// </summary>
        public double StdDevDataPoint(string graph, DateTime startTime)
        {
            try
            {
                int type = GetTypeIndex(graph);

                using (DbCommand command = CreateCommand("SELECT STDEV([VALUE]) FROM LOG WHERE TYPE=? AND [TIME]>?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    // Parameters follow the marker order: TYPE first, then TIME.
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));

                    object o = command.ExecuteScalar();
                    // ExecuteScalar gives null when there is no result row and DBNull when the
                    // aggregate is NULL; both fall through to return 0. The cast requires the
                    // provider to return a double.
                    if (o != null && o != DBNull.Value)
                    {
                        return (double)o;
                    }
                }
                return 0;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Same pattern as StdDevDataPoint, using AVG; for values 2, 4 and 9 after startTime it
        /// returns 5.
        /// </summary>
        public double AverageDataPoint(string graph, DateTime startTime)
        {
            try
            {
                int type = GetTypeIndex(graph);

                using (DbCommand command = CreateCommand("SELECT AVG([VALUE]) FROM LOG WHERE TYPE=? AND [TIME]>?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));

                    object o = command.ExecuteScalar();
                    if (o != null && o != DBNull.Value)
                    {
                        return (double)o;
                    }
                }
                return 0;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Same pattern, using MIN. A result of 0 can mean either no matching rows or a true
        /// minimum of 0.
        /// </summary>
        public double MinDataPoint(string graph, DateTime startTime)
        {
            try
            {
                int type = GetTypeIndex(graph);

                using (DbCommand command = CreateCommand("SELECT MIN([VALUE]) FROM LOG WHERE TYPE=? AND [TIME]>?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));

                    object o = command.ExecuteScalar();
                    if (o != null && o != DBNull.Value)
                    {
                        return (double)o;
                    }
                }
                return 0;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Same pattern, using MAX. Because the filter is strictly after startTime, a row stamped
        /// exactly at startTime is excluded.
        /// </summary>
        public double MaxDataPoint(string graph, DateTime startTime)
        {
            try
            {
                int type = GetTypeIndex(graph);

                using (DbCommand command = CreateCommand("SELECT MAX([VALUE]) FROM LOG WHERE TYPE=? AND [TIME]>?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));

                    object o = command.ExecuteScalar();
                    if (o != null && o != DBNull.Value)
                    {
                        return (double)o;
                    }
                }
                return 0;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Resolves a series name to its TYPES index. ExecuteScalar returns null when no row
        /// matches; InsertType then adds the name, and the same command with the same bound
        /// parameter runs again to read the index the database assigned. The (int) cast needs INDEX
        /// to come back as Int32.
        /// </summary>
        public int GetTypeIndex(string type)
        {
            try
            {
                using (DbCommand command = CreateCommand("SELECT INDEX FROM TYPES WHERE TYPE=?"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.String));
                    object o = command.ExecuteScalar();

                    if (o == null)
                    {
                        InsertType(type);
                        o = command.ExecuteScalar();
                    }
                    return (int)o;
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable get the type index"), db);
            }
        }

        /// <summary>
        /// Inserts only the name and leaves INDEX to the database; GetTypeIndex reads back whatever
        /// value it assigns.
        /// </summary>
        private void InsertType(string type)
        {
            try
            {
                using (DbCommand command = CreateCommand("INSERT INTO TYPES (TYPE) VALUES (?)"))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.String));
                    command.ExecuteNonQuery();
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable To insert type into database"), db);
            }
        }

        /// <summary>
        /// Deletes rows of every series whose time is strictly before from, after truncation; from
        /// = 12:00:00.900 becomes 12:00:00, so a row at exactly 12:00:00 is kept.
        /// </summary>
        public void RemoveLogs(DateTime from)
        {
            try
            {
                using (DbCommand command = CreateCommand("DELETE FROM LOG WHERE [TIME]<?"))
                {
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(from), DbType.DateTime));
                    command.ExecuteNonQuery();
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to delete old logs from database"), db);
            }
        }

        /// <summary>
        /// Deletes all LOG rows of one series. The TYPES row remains, and GetTypeIndex adds one if
        /// the name was unknown.
        /// </summary>
        public void RemoveDataSet(string type)
        {
            try
            {
                int typeIndex = GetTypeIndex(type);

                using (DbCommand command = CreateCommand("DELETE FROM LOG WHERE [TYPE]=?"))
                {
                    command.Parameters.Add(CreateParameter(typeIndex, DbType.Int32));
                    command.ExecuteNonQuery();
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to delete old logs from database"), db);
            }
        }

        /// <summary>
        /// Writes each point with its own INSERT in collection order. point.Controller is not
        /// passed, so every row gets CONTROLLER 0. A DataAccessException partway through stops the
        /// loop, and this method does not undo points already written.
        /// </summary>
        public void InsertItems(Collection<DataLog> dataPoints)
        {
            foreach (DataLog point in dataPoints)
            {
                InsertItem(point.Value, point.Time, point.Type);
            }
        }

        /// <summary>
        /// Stores one row under an already-resolved type index. The markers run TIME, VALUE, TYPE,
        /// matching the three parameters added below; CONTROLLER is the literal 0. The time is
        /// truncated, so 08:30:15.999 is stored as 08:30:15.
        /// </summary>
        public void InsertItem(double value, DateTime time, int type)
        {
            try
            {
                using (DbCommand command = CreateCommand("INSERT INTO LOG ([TIME], [VALUE], TYPE, CONTROLLER) VALUES (?, ?, ?, 0)"))
                {
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(time), DbType.DateTime));
                    command.Parameters.Add(CreateParameter(value, DbType.Double));
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));

                    command.ExecuteNonQuery();
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable To insert Item into database"), db);
            }
        }

        /// <summary>
        /// Resolves the name first, which may add a TYPES row, then delegates to the integer
        /// overload. A DataAccessException from either step is not a DbException and passes through
        /// unchanged.
        /// </summary>
        public override void InsertItem(double value, DateTime valueTime, string type)
        {
            try
            {
                InsertItem(value, valueTime, GetTypeIndex(type));
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable To insert Item into database"), db);
            }
        }

        /// <summary>
        /// Returns at most count points of the series, ordered by time; with decending true and
        /// count 10 this yields the 10 newest points, newest first. The count check comes after the
        /// Add, so a count of 0 or less still returns one point if the series has any. ORDER BY
        /// direction cannot be supplied as a ? parameter, so one of two literals is concatenated
        /// into the SQL.
        /// </summary>
        public Collection<DataPoint> GetDataPoints(string graph, int count, bool decending)
        {
            try
            {
                Collection<DataPoint> dataPoints = new Collection<DataPoint>();

                int type = GetTypeIndex(graph);
                string sort = "ASC";
                if (decending)
                {
                    sort = "DESC";
                }

                using (DbCommand command = CreateCommand("SELECT [TIME], [VALUE] FROM LOG WHERE TYPE=? ORDER BY [TIME] " + sort))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dataPoints.Add(new DataPoint((DateTime)reader["TIME"], (double)reader["VALUE"]));
                            if (dataPoints.Count >= count)
                            {
                                break;
                            }
                        }
                    }
                }

                return dataPoints;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Returns every point of the series in time order, or reversed, with no limit and no time
        /// filter.
        /// </summary>
        public Collection<DataPoint> GetDataPoints(string graph, bool decending)
        {
            try
            {
                Collection<DataPoint> dataPoints = new Collection<DataPoint>();

                int type = GetTypeIndex(graph);
                string sort = "ASC";
                if (decending)
                {
                    sort = "DESC";
                }

                using (DbCommand command = CreateCommand("SELECT [TIME], [VALUE] FROM LOG WHERE TYPE=? ORDER BY [TIME] " + sort))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dataPoints.Add(new DataPoint((DateTime)reader["TIME"], (double)reader["VALUE"]));
                        }
                    }
                }

                return dataPoints;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Returns the points of the series stamped strictly after startTime, once startTime is
        /// truncated to whole seconds.
        /// </summary>
        public Collection<DataPoint> GetDataPoints(string graph, DateTime startTime, bool decending)
        {
            try
            {
                Collection<DataPoint> dataPoints = new Collection<DataPoint>();

                int type = GetTypeIndex(graph);
                string sort = "ASC";
                if (decending)
                {
                    sort = "DESC";
                }

                using (DbCommand command = CreateCommand("SELECT [TIME], [VALUE] FROM LOG WHERE TYPE=? AND [TIME]>? ORDER BY [TIME] " + sort))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dataPoints.Add(new DataPoint((DateTime)reader["TIME"], (double)reader["VALUE"]));
                        }
                    }
                }

                return dataPoints;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Returns points strictly between startTime and endTime; both bounds are truncated and
        /// both are excluded. For example, 10:00:00.2 and 10:00:00.8 both become 10:00:00 and give
        /// an empty result. Parameters are added as TYPE, start, end to match the markers.
        /// </summary>
        public Collection<DataPoint> GetDataPoints(string graph, DateTime startTime, DateTime endTime, bool decending)
        {
            try
            {
                Collection<DataPoint> dataPoints = new Collection<DataPoint>();

                int type = GetTypeIndex(graph);
                string sort = "ASC";
                if (decending)
                {
                    sort = "DESC";
                }

                using (DbCommand command = CreateCommand("SELECT [TIME], [VALUE] FROM LOG WHERE TYPE=? AND [TIME]>? AND [TIME]<? ORDER BY [TIME] " + sort))
                {
                    command.Parameters.Add(CreateParameter(type, DbType.Int32));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(startTime), DbType.DateTime));
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(endTime), DbType.DateTime));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            dataPoints.Add(new DataPoint((DateTime)reader["TIME"], (double)reader["VALUE"]));
                        }
                    }
                }

                return dataPoints;
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable to Read Data Points"), db);
            }
        }

        /// <summary>
        /// Collects each distinct timestamp in LOG across all series. The query has no ORDER BY, so
        /// the order is whatever the provider returns.
        /// </summary>
        protected override IEnumerable<DateTime> GetTimes()
        {
            Collection<DateTime> times = new Collection<DateTime>();
            using (DbCommand command = CreateCommand("SELECT DISTINCT [TIME] FROM LOG"))
            {
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        times.Add((DateTime)reader["TIME"]);
                    }
                }
            }
            return times;
        }

        /// <summary>
        /// Builds a type-index-to-value map for all LOG rows stamped exactly at dataTime after
        /// truncation. The exact match works because InsertItem stores truncated times. If two rows
        /// share both time and type, only the first one read is kept, and which row is first
        /// depends on the provider because there is no ORDER BY.
        /// </summary>
        protected override Dictionary<int,double> GetDataPoints(DateTime dataTime)
        {
            try
            {
                using (DbCommand command = CreateCommand("SELECT VALUE, TYPE FROM LOG WHERE [TIME] = ?"))
                {
                    command.Parameters.Add(CreateParameter(RemoveMilliseconds(dataTime), DbType.DateTime));

                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        Dictionary<int, double> dict = new Dictionary<int,double>();
                        while (reader.Read())
                        {
                            int type = (int)reader["TYPE"];
                            if (!(dict.ContainsKey(type)))
                            {
                                dict.Add(type, (double)reader["VALUE"]);
                            }
                        }
                        return dict;
                    }
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable get a data point"), db);
            }
        }

        /// <summary>
        /// Drops the sub-second part, so 14:05:09.731 becomes 14:05:09, including ticks below a
        /// millisecond. The constructor is called without a kind, so the result's Kind is
        /// Unspecified whatever the input's was.
        /// </summary>
        private static DateTime RemoveMilliseconds( DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        }

        /// <summary>
        /// Counts LOG rows with a non-null TIME across all series; an empty table gives 0. The
        /// (int) cast needs the count to come back as Int32.
        /// </summary>
        protected override int GetNumberOfDataEntries()
        {
            try
            {
                using (DbCommand command = CreateCommand("SELECT COUNT([TIME]) FROM LOG"))
                {
                    object o = command.ExecuteScalar();
                    if (o == null)
                    {
                        return 0;
                    }
                    return (int)o;
                }
            }
            catch (DbException db)
            {
                throw new DataAccessException(Language.GetString("Unable get the type index"), db);
            }
        }
    }
}
