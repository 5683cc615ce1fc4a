/*
 * Contracts between the command worker, the form that receives its results, progress reporting and
 * the settings source.
 */
using System;
using PelneRex.ReefStatus.Communication;
using System.Collections.ObjectModel;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    /// <summary>
    /// Implemented by the form; the command worker calls every method through BeginInvoke, so each
    /// one runs on the UI thread and may update controls directly.
    /// </summary>
    interface ICommandReply
    {
        void LogError(ReefStatusException ex);
        void UpdateDisplayText(string status, string viewText);
        void UpdateInfo(Info info);
        void UpdateSensors(Collection<SensorValue> probes);
        void UpdateDevices(Collection<DeviceValue> collection);
        void CheckAlarm(Collection<SensorValue> data, Collection<DeviceValue> sockets, Info info);
        void LogData(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now);
    }

    public interface ILogger
    {
        void LogError(ReefStatusException ex);
    }

    public interface IProgressCallback
    {
        bool IsAborting { get; }
        object Tag { get; }
        void Begin(int minimum, int maximum);
        void Begin();
        void SetRange(int minimum, int maximum);
        void SetText(string text);
        void StepTo(int value);
        void Increment(int value);
        void End();
    }

    /// <summary>
    /// The command thread's reads, as the web interface calls them.
    /// </summary>
    interface IProtocolCommands
    {
        Collection<SensorValue> GetProbes(bool updateInfo, bool updateValue);
        Collection<SensorValue> GetLevelSensors(bool updateInfo, bool updateValue);
        Collection<DeviceValue> GetSPorts(bool updateInfo, bool updateValue);
        Collection<DeviceValue> GetLPorts(bool updateInfo, bool updateValue);
    }

    /// <summary>
    /// Read again at every connect, so changed values apply to the next connection.
    /// </summary>
    interface ISettings
    {
        PelneRex.ReefStatus.ReefStatusSettings Settings { get; }        
    }
}
