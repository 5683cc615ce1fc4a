/*
 * Runs all controller traffic on one background worker. UI calls add requests to a queue under a
 * lock on that queue, then signal an auto-reset event, and the worker takes them off one at a time
 * under protocolLock. Each request runs inside a ProtocolAccess scope, which opens the connection
 * if it is closed and afterwards closes it only if it was the one that opened it. Results go back
 * to the form through BeginInvoke, so the worker never waits for the UI. The public Get methods
 * take the same lock, so they and the worker never use the protocol at once.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using PelneRex.ReefStatus.ProfiLux;

namespace PelneRex.ReefStatus
{
    class CommandThread:IDisposable,IProtocolCommands,ILogger
    {
        /// <summary>
        /// Started by the constructor and joined by Stop, so Stop must not be called from this
        /// thread itself or Join would never return.
        /// </summary>
        Thread thread;
        #region Message
        /// <summary>
        /// Request without a payload; only the deduplicated kinds (Log, UpdateAll, DisplayText) are
        /// queued as a plain Message.
        /// </summary>
        class Message
        {
            public enum MessageType
            {
                Key,
                Storm,
                Log,
                UpdateAll,
                DisplayText
            }
            public Message(MessageType type)
            {
                Type = type;
            }
            public MessageType Type { get; private set; }
        }
        /// <summary>
        /// Request with a payload; the worker casts to Command for Key and Storm, so those kinds
        /// must always be queued through this class, with a FaceplateKey or an int duration in
        /// Data.
        /// </summary>
        class Command : Message
        {
            public Command(MessageType type, object data)
                : base(type)
            {
                Data = data;
            }
            public object Data
            {
                get;
                private set;
            }
        }
        #endregion
        #region ProtocolAccess
        /// <summary>
        /// Scope guard for one exchange with the controller: the constructor connects if the
        /// protocol is closed, and Dispose disconnects only in that case. Nested scopes, such as
        /// the worker's scope around a call to GetProbes that opens its own, therefore leave an
        /// already open connection alone. If Connect throws, the object is never created and
        /// Dispose never runs.
        /// </summary>
        class ProtocolAccess : IDisposable
        {
            CommandThread thread;
            /// <summary>
            /// Starts true so that Dispose does nothing unless this scope opened the connection.
            /// </summary>
            bool currentlyConnected = true;
            public ProtocolAccess(CommandThread thread)
            {
                this.thread = thread;
                if (!thread.protocol.IsConnected)
                {
                    thread.Connect();
                    currentlyConnected = false;
                }
            }
            #region IDisposable Members

            public void Dispose()
            {
                GC.SuppressFinalize(this);
                if (!currentlyConnected)
                    thread.Disconnect();
            }

            #endregion
        }
        #endregion

        /// <summary>
        /// Pending requests, oldest first; every access is under lock(messages), and the worker
        /// releases that lock before it takes protocolLock.
        /// </summary>
        Collection<Message> messages = new Collection<Message>();
        PelneRex.ReefStatus.ProfiLux.Protocol protocol = new PelneRex.ReefStatus.ProfiLux.Protocol();
        ManualResetEvent endThread = new ManualResetEvent(false);
        /// <summary>
        /// Auto-reset: each wait uses up one signal, so several Sets before the worker wakes merge
        /// into one wake-up, and that wake-up drains the whole queue.
        /// </summary>
        EventWaitHandle messageAvalable = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Guards every use of protocol by the worker and by callers on other threads; Monitor
        /// locks are reentrant, so the worker may call the public Get methods while it holds this
        /// lock.
        /// </summary>
        object protocolLock = new object();
        ISettings settings;
        ICommandReply replys;

        /// <summary>
        /// The worker starts at once, so settings and replys must be ready before construction;
        /// replys must also be a Form, because results are posted through a cast to Form.
        /// </summary>
        public CommandThread(ISettings settings, ICommandReply replys)
        {
            this.settings = settings;
            this.replys = replys;
            thread = new Thread(new ThreadStart(WorkerThread));
            thread.Start();
        }

        #region IDisposable Members

        /// <summary>
        /// Stop runs first, so the worker has exited before the protocol is disposed and before the
        /// handles it waits on are closed.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Stop();
            if (protocol != null)
                protocol.Dispose();
            if (messageAvalable != null)
                messageAvalable.Close();
            if (endThread != null)
                endThread.Close();
        }

        #endregion

        public bool IsConnected
        {
            get
            {
                return protocol != null && protocol.IsConnected;
            }
        }

        /// <summary>
        /// Picks a network or serial link from the current settings on every call, so changed
        /// settings take effect at the next connect; this object is passed to the protocol as its
        /// last argument.
        /// </summary>
        public void Connect()
        {
            lock (protocolLock)
            {
                if (settings.Settings.NetworkConnection)
                    protocol.Connect(new global::PelneRex.ReefStatus.Communication.NetworkConnection(settings.Settings.Address, settings.Settings.Port, settings.Settings.Timeout), settings.Settings.ControllerAddress, settings.Settings.Pin, this);
                else
                    protocol.Connect(new global::PelneRex.ReefStatus.Communication.PortConnection(settings.Settings.COMPort, settings.Settings.BaudRate, settings.Settings.Timeout), settings.Settings.ControllerAddress, settings.Settings.Pin, this);
            }
        }

        /// <summary>
        /// Queues a display refresh unless one is already pending, so five calls in a row while the
        /// worker is busy produce one request.
        /// </summary>
        public void GetDisplayText()
        {
            lock (messages)
            {
                bool send = true;
                foreach (Message m in messages)
                    if (m.Type == Message.MessageType.DisplayText)
                    {
                        send = false;
                        break;
                    }
                if (send)
                {
                    messages.Add(new Message(Message.MessageType.DisplayText));
                    messageAvalable.Set();
                }
            }
        }

        public void Disconnect()
        {
            lock (protocolLock)
            {
                protocol.Disconnect();
            }
        }

        /// <summary>
        /// Same deduplication: a pending UpdateAll absorbs further calls only until the worker
        /// takes it off the queue. A call made while it is being processed queues a new one.
        /// </summary>
        public void UpdateAll()
        {
            lock (messages)
            {
                bool send = true;
                foreach (Message m in messages)
                    if (m.Type == Message.MessageType.UpdateAll)
                    {
                        send = false;
                        break;
                    }
                if (send)
                {
                    messages.Add(new Message(Message.MessageType.UpdateAll));
                    messageAvalable.Set();
                }
            }
        }

        /// <summary>
        /// Queues one logging pass; a second call is dropped only while the first is still waiting
        /// in the queue.
        /// </summary>
        public void LogParameters()
        {
            lock (messages)
            {
                bool send = true;
                foreach (Message m in messages)
                    if (m.Type == Message.MessageType.Log)
                    {
                        send = false;
                        break;
                    }
                if (send)
                {
                    messages.Add(new Message(Message.MessageType.Log));
                    messageAvalable.Set();
                }
            }
        }

        /// <summary>
        /// Key presses are never deduplicated: three presses queue three Commands, which run in
        /// order.
        /// </summary>
        public void SendKeyCommand(FaceplateKey key)
        {
            lock (messages)
            {
                messages.Add(new Command(Message.MessageType.Key, key));
                messageAvalable.Set();
            }
        }

        /// <summary>
        /// The duration is boxed as an int in Data and unboxed by the worker; every call queues its
        /// own storm request.
        /// </summary>
        public void ThunderStorm(int duration)
        {
            lock (messages)
            {
                messages.Add(new Command(Message.MessageType.Storm, duration));
                messageAvalable.Set();
            }
        }

        private void WorkerThread()
        {
            // WaitAny returns the lowest signalled index, so endThread (index 0) wins when both
            // are set. It is only checked between drains, though, so Stop waits until every queued
            // message has been handled.
            while (ManualResetEvent.WaitAny(new WaitHandle[] { endThread, messageAvalable }) == 1)
            {
                try
                {
                    while (true)
                    {
                        Message message;
                        // Takes the oldest message and releases the queue lock before talking to
                        // the controller, so callers can keep queueing while a slow request runs.
                        lock (messages)
                        {
                            if (messages.Count == 0)
                                break;
                            message = messages[0];
                            messages.RemoveAt(0);
                        }
                        lock (protocolLock)
                        {
                            try
                            {
                                // One scope covers the whole message; the Get calls inside open
                                // nested scopes, which see the connection already open and leave
                                // it open.
                                using (new ProtocolAccess(this))
                                    switch (message.Type)
                                    {
                                        case Message.MessageType.Key:
                                            KeyCommand((FaceplateKey)((Command)message).Data);
                                            break;
                                        case Message.MessageType.Storm:
                                            protocol.Thunderstorm((int)((Command)message).Data, this);
                                            break;
                                        // Log reads only current values (updateInfo false) and,
                                        // unlike UpdateAll, also passes the merged data to LogData
                                        // with the time of reading.
                                        case Message.MessageType.Log:
                                            {
                                                Collection<SensorValue> probes = GetProbes(false, true);
                                                Collection<SensorValue> levels = GetLevelSensors(false, true);
                                                Collection<DeviceValue> sports = GetSPorts(false, true);
                                                Collection<DeviceValue> lports = GetLPorts(false, true);
                                                Info info = GetInfo(false, true);
                                                // AddSensors appends levels to probes and returns
                                                // probes itself: with 4 probes and 2 level sensors,
                                                // data is the probes collection, now holding 6
                                                // items.
                                                Collection<SensorValue> data = AddSensors(probes, levels);
                                                // The merged results are posted to the form with
                                                // BeginInvoke, which queues each call on the UI
                                                // thread and returns at once; the calls run in the
                                                // order they were posted.
                                                Collection<DeviceValue> sockets = AddDevices(sports, lports);
                                                ((Form)replys).BeginInvoke(new UpdateInfoDeligate(replys.UpdateInfo), info);
                                                ((Form)replys).BeginInvoke(new UpdateSensorsDeligate(replys.UpdateSensors), data);
                                                ((Form)replys).BeginInvoke(new UpdateDevicesDeligate(replys.UpdateDevices), sockets);
                                                ((Form)replys).BeginInvoke(new CheckAlarmDeligate(replys.CheckAlarm), data, sockets, info);
                                                ((Form)replys).BeginInvoke(new LogItemDeligate(replys.LogData), data, sockets, DateTime.Now);
                                            }
                                            break;
                                        // UpdateAll re-reads both descriptive info and values
                                        // (true, true) but does not log them.
                                        case Message.MessageType.UpdateAll:
                                            {
                                                Collection<SensorValue> probes = GetProbes(true, true);
                                                Collection<SensorValue> levels = GetLevelSensors(true, true);
                                                Collection<DeviceValue> sports = GetSPorts(true, true);
                                                Collection<DeviceValue> lports = GetLPorts(true, true);
                                                Info info = GetInfo(true, true);
                                                Collection<SensorValue> data = AddSensors(probes, levels);
                                                Collection<DeviceValue> sockets = AddDevices(sports, lports);
                                                ((Form)replys).BeginInvoke(new UpdateInfoDeligate(replys.UpdateInfo), info);
                                                ((Form)replys).BeginInvoke(new UpdateSensorsDeligate(replys.UpdateSensors), data);
                                                ((Form)replys).BeginInvoke(new UpdateDevicesDeligate(replys.UpdateDevices), sockets);
                                                ((Form)replys).BeginInvoke(new CheckAlarmDeligate(replys.CheckAlarm), data, sockets, info);
                                            }
                                            break;
                                        // Both strings are read in the same connection scope and
                                        // posted together, so the form updates status and view
                                        // text in one call.
                                        case Message.MessageType.DisplayText:
                                            {
                                                string status = GetDisplayString();
                                                string viewText = GetViewString();
                                                ((Form)replys).BeginInvoke(new UpdateDisplayTextDeligate(replys.UpdateDisplayText), status, viewText);
                                            }
                                            break;
                                    }
                            }
                            catch (ReefStatusException ex)
                            {
                                // By now the using block has disposed its ProtocolAccess, so a
                                // connection it opened for this message has already gone to
                                // Disconnect. The reset below runs only if the protocol still
                                // reports a connection.
                                LogError(ex);
                                try
                                {
                                    if (protocol.IsConnected)
                                    {
                                        Disconnect();
                                        Connect();
                                    }
                                }
                                catch (ReefStatusException ex2)
                                {
                                    // If reconnecting fails, the error is logged and the link is
                                    // left closed; the next message's ProtocolAccess will try to
                                    // connect again.
                                    LogError(ex2);
                                    Disconnect();
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Both thread-ending exceptions stop the worker without logging.
                    return;
                }
                catch (ThreadInterruptedException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    // Any other exception is logged, and the outer loop goes back to waiting
                    // instead of ending the thread.
                    LogError(new ReefStatusException(Language.GetString("Unknown Error in Command Thread"), ex));
                }
            }
        }

        /// <summary>
        /// Signals the worker, waits for it to finish draining the queue and exit, then closes the
        /// connection.
        /// </summary>
        public void Stop()
        {
            endThread.Set();
            thread.Join();
            Disconnect();
        }

        /// <summary>
        /// When both flags are false, the protocol is first asked without opening a connection; if
        /// that throws ReefStatusException, the call is repeated inside a ProtocolAccess scope.
        /// With either flag true, the first branch is skipped and the call always goes through the
        /// scope. The Get methods below follow the same pattern.
        /// </summary>
        public Info GetInfo(bool fullUpdate, bool updateState)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!fullUpdate && !updateState)
                        return protocol.GetInfo(false, false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetInfo(fullUpdate, updateState, this);
            }
        }

        public Collection<SensorValue> GetProbes(bool updateInfo, bool updateValue)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!updateInfo && !updateValue)
                        return protocol.GetProbes(false, false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetProbes(updateInfo, updateValue, this);
            }
        }

        public Collection<DeviceValue> GetSPorts(bool updateInfo, bool updateValue)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!updateInfo && !updateValue)
                        return protocol.GetSPorts(false, false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetSPorts(updateInfo, updateValue, this);
            }
        }

        public Collection<SensorValue> GetLevelSensors(bool updateInfo, bool updateValue)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!updateInfo && !updateValue)
                        return protocol.GetLevelSensors(false, false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetLevelSensors(updateInfo, updateValue, this);
            }
        }

        public Collection<DeviceValue> GetLPorts(bool updateInfo, bool updateValue)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!updateInfo && !updateValue)
                        return protocol.GetLPorts(false, false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetLPorts(updateInfo, updateValue, this);
            }
        }
        /// <summary>
        /// Matches ICommandReply.LogError, so the error can be posted to the UI thread.
        /// </summary>
        delegate void ErrorLogDeligate(ReefStatusException ex);
        /// <summary>
        /// Posts without waiting, so the worker can call it while holding protocolLock without
        /// blocking on the UI thread.
        /// </summary>
        public void LogError(ReefStatusException ex)
        {
            ((Form)replys).BeginInvoke(new ErrorLogDeligate(replys.LogError), ex);
        }

        /// <summary>
        /// The lock and the scope are reentrant, so when the worker calls this inside its own
        /// scope, the open connection is reused.
        /// </summary>
        public void KeyCommand(FaceplateKey facePlateKey)
        {
            lock (protocolLock)
                using (new ProtocolAccess(this))
                    protocol.KeyCommand(facePlateKey, this);
        }

        /// <summary>
        /// Called outside the worker, this opens its own scope, so one call connects, reads and
        /// disconnects again.
        /// </summary>
        public string GetDisplayString()
        {
            lock (protocolLock)
                using (new ProtocolAccess(this))
                    return protocol.GetDisplayText(this);
        }

        public string GetViewString()
        {
            lock (protocolLock)
                using (new ProtocolAccess(this))
                    return protocol.GetViewText(this);
        }

        /// <summary>
        /// Hands values read earlier to the protocol without opening a connection; only the lock is
        /// taken.
        /// </summary>
        public void UpdateLastSettings(Collection<DeviceValue> deviceValues, Collection<SensorValue> sensorValues, Info info)
        {
            lock (protocolLock)
            {
                protocol.SetDeviceValue(deviceValues);
                protocol.SetSensorValues(sensorValues);
                protocol.SetInfo(info);
            }
        }

        /// <summary>
        /// Same two-step pattern with one flag: GetSPortInfo(false) first tries without connecting,
        /// while GetSPortInfo(true) always goes through a connection scope.
        /// </summary>
        public Collection<SPort> GetSPortInfo(bool fullUpdate)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!fullUpdate)
                        return protocol.GetSPortInfo(false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetSPortInfo(fullUpdate, this);
            }
        }

        public Collection<ProbeSensor> GetProbeInfo(bool fullUpdate)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!fullUpdate)
                        return protocol.GetProbeInfo(false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetProbeInfo(fullUpdate, this);
            }
        }

        public Collection<LPort> GetLPortInfo(bool fullUpdate)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!fullUpdate)
                        return protocol.GetLPortInfo(false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetLPortInfo(fullUpdate, this);
            }
        }

        public Collection<LevelSensor> GetLevelSensorInfo(bool fullUpdate)
        {
            lock (protocolLock)
            {
                try
                {
                    if (!fullUpdate)
                        return protocol.GetLevelSensorInfo(false, this);
                }
                catch (ReefStatusException)
                {
                }
                using (new ProtocolAccess(this))
                    return protocol.GetLevelSensorInfo(fullUpdate, this);
            }
        }

        /// <summary>
        /// Appends col2 to col1 in place and returns col1, leaving col2 unchanged; both must be
        /// non-null, and Add throws if col1 is read-only.
        /// </summary>
        public static Collection<DeviceValue> AddDevices(Collection<DeviceValue> col1, Collection<DeviceValue> col2)
        {
            foreach (DeviceValue d in col2)
                col1.Add(d);
            return col1;
        }

        public static Collection<SensorValue> AddSensors(Collection<SensorValue> col1, Collection<SensorValue> col2)
        {
            foreach (SensorValue d in col2)
                col1.Add(d);
            return col1;
        }

        /// <summary>
        /// Holds one connection scope and the lock for the whole transfer and reports progress
        /// through callback; queued requests wait until it finishes.
        /// </summary>
        public Collection<ItemDataRow> GetDataPoints(IProgressCallback callback)
        {
            lock (protocolLock)
                using (new ProtocolAccess(this))
                    return protocol.GetDataPoints(this, callback);
        }

        /// <summary>
        /// Delegate types matching the ICommandReply methods, used to post each result to the UI
        /// thread with BeginInvoke.
        /// </summary>
        delegate void UpdateInfoDeligate(Info info);
        delegate void UpdateSensorsDeligate(Collection<SensorValue> probes);
        delegate void UpdateDevicesDeligate(Collection<DeviceValue> devices);
        delegate void CheckAlarmDeligate(Collection<SensorValue> data, Collection<DeviceValue> sockets, Info info);
        delegate void UpdateDisplayTextDeligate(string status, string viewText);
        delegate void LogItemDeligate(Collection<SensorValue> data, Collection<DeviceValue> sockets, DateTime now);
    }
}
