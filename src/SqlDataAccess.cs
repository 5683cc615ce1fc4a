namespace PelneRex.ReefStatus
{
  using System;
  using System.Collections.ObjectModel;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Common;
  using System.Linq;

  using PelneRex.ReefStatus.ProfiLux;

  /// <summary>
  /// Handle the saving and recovery of data in profilux
  /// </summary>
  class SqlDataAccess : DataAccess, IDataAccess, IDisposable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SqlDataAccess"/> class.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <exception cref="DataAccessException">Unable to open Database</exception>
    public SqlDataAccess(string connectionString)
    {
      try
      {
        Database = new ReefStatusDatabaseDataContext(connectionString);
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to open Database : ") + connectionString, ex);
      }
    }

    /// <summary>
    /// Gets the database.
    /// </summary>
    /// <value>The database.</value>
    public ReefStatusDatabaseDataContext Database { get; private set; }

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="descending">if set to <c>true</c> [descending].</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    public Collection<DataPoint> GetDataPoints(string graph, bool descending)
    {
      try
      {
        Collection<DataPoint> ret = new Collection<DataPoint>();
        int type = GetTypeIndex(graph);
          
        IEnumerable<DataLog> items;
        if (descending)
        {
          items = from item in Database.DataLogs where item.Type == type orderby item.Time descending select item;
        }
        else
        {
          items = from item in Database.DataLogs where item.Type == type orderby item.Time select item;
        }

        foreach (var item in items)
        {
          ret.Add(new DataPoint(item.Time, item.Value));
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="count">The count.</param>
    /// <param name="descending">if set to <c>true</c> [descending].</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    public Collection<DataPoint> GetDataPoints(string graph, int count, bool descending)
    {
      try
      {
        Collection<DataPoint> ret = new Collection<DataPoint>();
        int type = GetTypeIndex(graph);

        IEnumerable<DataLog> items;
        if (descending)
        {
          items = (from item in Database.DataLogs where item.Type == type orderby item.Time descending select item).Take(count);
        }
        else
        {
          items = (from item in Database.DataLogs where item.Type == type orderby item.Time select item).Take(count);
        }

        foreach (var item in items)
        {
          ret.Add(new DataPoint(item.Time, item.Value));
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="startTime">The start.</param>
    /// <param name="descending">if set to <c>true</c> [descending].</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    public Collection<DataPoint> GetDataPoints(string graph, DateTime startTime, bool descending)
    {
      try
      {
        Collection<DataPoint> ret = new Collection<DataPoint>();
        int type = GetTypeIndex(graph);

        IEnumerable<DataLog> items;
        if (descending)
        {
          items = from item in Database.DataLogs where item.Type == type && item.Time > startTime  orderby item.Time descending select item;
        }
        else
        {
          items = from item in Database.DataLogs where item.Type == type && item.Time > startTime orderby item.Time select item;
        }

        foreach (var item in items)
        {
          ret.Add(new DataPoint(item.Time, item.Value));
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    public Stats GetStats(string graph, DateTime startTime)
    {
      Stats ret = new Stats();

      ret.Max = MaxDataPoint(graph, startTime);
      ret.Min = MinDataPoint(graph, startTime);
      ret.Average = AverageDataPoint(graph, startTime);
      ret.StdDeviation = StdDevDataPoint(graph, startTime);

      return ret;
    }

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="startTime">The start.</param>
    /// <param name="descending">if set to <c>true</c> [descending].</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    public Collection<DataPoint> GetDataPoints(string graph, DateTime startTime, DateTime endTime, bool descending)
    {
      try
      {
        Collection<DataPoint> ret = new Collection<DataPoint>();
        int type = GetTypeIndex(graph);

        IEnumerable<DataLog> items;
        if (descending)
        {
          items = from item in Database.DataLogs where item.Type == type && item.Time > startTime && item.Time <= endTime orderby item.Time descending select item;
        }
        else
        {
          items = from item in Database.DataLogs where item.Type == type && item.Time > startTime && item.Time <= endTime orderby item.Time select item;
        }

        foreach (var item in items)
        {
          ret.Add(new DataPoint(item.Time, item.Value));
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    /// <summary>
    /// Gets the standard deviation of the data points.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="startTime">The start.</param>
    /// <returns>The standard deviation of the data points over the time period</returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    private double StdDevDataPoint(string graph, DateTime startTime)
    {
      try
      {
        int type = GetTypeIndex(graph);
        return DataAccess.CalculateStdDev(from item in Database.DataLogs where item.Type == type && item.Time > startTime select item.Value);
      }
      catch (DbException ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    /// <summary>
    /// Gets the average data point.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="startTime">The start.</param>
    /// <returns>The average of the data points over the time period</returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    private double AverageDataPoint(string graph, DateTime startTime)
    {
      try
      {
        int type = GetTypeIndex(graph);
        return (from item in Database.DataLogs where item.Type == type && item.Time > startTime select (double?)item.Value).Average() ?? 0;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    private double MinDataPoint(string graph, DateTime startTime)
    {
      try
      {
        int type = GetTypeIndex(graph);
        return (from item in Database.DataLogs where item.Type == type && item.Time > startTime select (double?)item.Value).Min() ?? 0;
      }
      catch (DbException ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    private double MaxDataPoint(string graph, DateTime startTime)
    {
         try
      {
        int type = GetTypeIndex(graph);
        return (from item in Database.DataLogs where item.Type == type && item.Time > startTime select (double?)item.Value).Max() ?? 0;
      }
      catch (DbException ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }

    /// <summary>
    /// Gets the type index.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable get the type index</exception>
    public int GetTypeIndex(string type)
    {
      try
      {                                                                      
        var q = from types in Database.DataTypes where types.Type == type select types.Index;
        if (q.Count() == 0)
        {
          InsertType(type);
          return (from types in Database.DataTypes where types.Type == type select types.Index).Single();
        }
        return q.First();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable get the type index"), ex);
      }
    }

    /// <summary>
    /// Removes the logs.
    /// </summary>
    /// <param name="timefrom">The timefrom.</param>
    public void RemoveLogs(DateTime timefrom)
    {
      try
      {
        var items = from item in Database.DataLogs where item.Time < timefrom select item;
        Database.DataLogs.DeleteAllOnSubmit(items);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to delete old logs from database"), ex);
      }
    }

    /// <summary>
    /// Removes the entire data set for the given type
    /// </summary>
    /// <param name="type">The type to remove</param>
    public void RemoveDataSet(string type)
    {
      try
      {
        int typeIndex = GetTypeIndex(type);
        var items = from item in Database.DataLogs where item.Type == typeIndex select item;
        Database.DataLogs.DeleteAllOnSubmit(items);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to delete old logs from database"), ex);
      }
    }

    /// <summary>
    /// Cleanups the data set, removing duplicate entries
    /// </summary>
    /// <param name="type">The type.</param>
    public void CleanupDataSet(string type)
    {
      try
      {
        int typeIndex = GetTypeIndex(type);
        IEnumerable<DataLog> items = from item in Database.DataLogs where item.Type == typeIndex select item;

        Collection<DataLog> logs = new Collection<DataLog>();
        foreach (DataLog log in items)
        {
          logs.Add(log);
        }

        Collection<DataLog> duplicatedItems = new Collection<DataLog>();
        for (int i = 0; i < logs.Count; i++)
        {
          DataLog held = logs[i];
          for (int j = i + 1; j < logs.Count; j++)
          {
            if (held.Time == logs[j].Time && !duplicatedItems.Contains(logs[j]))
            {
              duplicatedItems.Add(logs[j]);
            }
          }
        }

        Database.DataLogs.DeleteAllOnSubmit(duplicatedItems);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to delete old logs from database"), ex);
      }
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      GC.SuppressFinalize(this);

      if (Database != null)
      {
        Database.Dispose();
      }
    }

    /// <summary>
    /// Inserts the item.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="time">The time.</param>
    /// <param name="type">The type.</param>
    /// <exception cref="DataAccessException">Unable To insert Item into database</exception>
    public override void InsertItem(double value, DateTime time, string type)
    {
      try
      {
        int typeIndex = GetTypeIndex(type);

        DataLog log = new DataLog();
        log.Time = time;
        log.Type = typeIndex;
        log.Value = value;
        log.Controller = 0;

        InsertItem(log);
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable To insert Item into database"), ex);
      }
    }

    /// <summary>
    /// Inserts the item.
    /// </summary>
    /// <param name="log">The log.</param>
    /// <exception cref="DataAccessException">Unable To insert Item into database</exception>
    public void InsertItem(DataLog log)
    {
      try
      {
        Database.DataLogs.InsertOnSubmit(log);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable To insert Item into database"), ex);
      }
    }

    public void InsertItems(Collection<DataLog> log)
    {
      try
      {
        Database.DataLogs.InsertAllOnSubmit(log);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable To insert Item into database"), ex);
      }
    }

    /// <summary>
    /// Gets the number of data entries.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable get the type index</exception>
    protected override int GetNumberOfDataEntries()
    {
      try
      {
        return Database.DataLogs.Count();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable get the type index"), ex);
      }
    }

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="time">The time.</param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable get a data point</exception>
    protected override Dictionary<int, double> GetDataPoints(DateTime time)
    {
      try
      {
        IQueryable<DataLog> entries = from item in Database.DataLogs where item.Time == time select item;
        Dictionary<int, double> ret = new Dictionary<int, double>();
        foreach (var entry in entries)
        {
          if (!ret.ContainsKey(entry.Type))
          {
            ret.Add(entry.Type, entry.Value);
          }
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable get a data point"), ex);
      }
    }

    /// <summary>
    /// Gets the types.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="DataAccessException">get the types from the database</exception>
    public override Dictionary<int, string> GetTypes()
    {
      try
      {
        Dictionary<int, string> ret = new Dictionary<int, string>();
        foreach (DataType dt in Database.DataTypes)
        {
          ret.Add(dt.Index, dt.Type);
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("get the types from the database"), ex);
      }
    }

    /// <summary>
    /// Gets the dates.
    /// </summary>
    /// <returns></returns>
    protected override IEnumerable<DateTime> GetTimes()
    {
      return (from item in Database.DataLogs select item.Time).Distinct();
    }

    /// <summary>
    /// Inserts the type.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <exception cref="DataAccessException">Unable To insert type into database</exception>
    private void InsertType(string type)
    {
      try
      {
        DataType dt = new DataType();
        dt.Type = type;

        Database.DataTypes.InsertOnSubmit(dt);
        Database.SubmitChanges();
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable To insert type into database"), ex);
      }
    }   

    /// <summary>
    /// Gets the data points.
    /// </summary>
    /// <param name="typeIndex"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    /// <exception cref="DataAccessException">Unable to Read Data Points</exception>
    public Collection<DataLog> GetDataPoints(int typeIndex, int newTypeIndex, IProgressCallback callback)
    {
      try
      {
        Collection<DataLog> ret = new Collection<DataLog>();
          
          IEnumerable<DataLog> items = from item in Database.DataLogs where item.Type == typeIndex select item;

        foreach (var item in items)
        {
            if (callback.IsAborting)
            {
                return ret;
            }
            var newItem = new DataLog();
            newItem.Time = item.Time;
            newItem.Value = item.Value;
            newItem.Type = newTypeIndex;
            ret.Add(newItem);
        }

        return ret;
      }
      catch (Exception ex)
      {
        throw new DataAccessException(Language.GetString("Unable to Read Data Points"), ex);
      }
    }
  }
}
