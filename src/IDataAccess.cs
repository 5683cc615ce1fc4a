/*
 * The log database as the program uses it: values are stored under a type name (the item's
 * name), each type having an integer index in the types table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    public interface IDataAccess : IDisposable
    {
        Stats GetStats(string graph, DateTime startTime);

        Collection<DataPoint> GetDataPoints(string graph, bool descending);

        Collection<DataPoint> GetDataPoints(string graph, DateTime startTime, bool descending);

        /// <summary>
        /// Reads every entry of the type typeIndex, giving each copy the type newTypeIndex
        /// (used to copy one database into another).
        /// </summary>
        Collection<DataLog> GetDataPoints(int typeIndex, int newTypeIndex, IProgressCallback callback);

        Dictionary<int, string> GetTypes();

        /// <summary>
        /// The index of the named type, added to the types table when missing.
        /// </summary>
        int GetTypeIndex(string type);

        void InsertItem(double value, DateTime time, string type);

        void InsertItems(Collection<DataLog> log);

        /// <summary>
        /// Removes all entries older than the given time.
        /// </summary>
        void RemoveLogs(DateTime timefrom);

        void RemoveDataSet(string type);

        void AddLog(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now);

        void AddLog(Collection<ItemDataRow> rows, IProgressCallback callback);

        void Import(string fileName, IProgressCallback callback);

        void Export(string fileName, IProgressCallback callback);
    }
}
