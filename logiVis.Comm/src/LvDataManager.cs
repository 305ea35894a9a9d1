/*
 * Keeps one process-wide manager that turns server names into plugin connections and records the
 * faults those connections report. Server mappings are read from XML, fetched from a URL or given
 * as a string. GetSrvConnection returns a cached connection or builds one from its mapping: it
 * loads the plugin type, hands over this manager as fault recorder, then initializes and starts
 * the connection. Faults go into a fixed-size ring whose tail can be copied into an overflow
 * buffer when the ring wraps; the events for each fault and each copy are queued under
 * mFaultRecorderLock and raised afterwards by one thread at a time. Tag views are registered with
 * the scheduler, and a count of connected views decides when all connections are stopped and
 * dropped.
 */
namespace vellaro.logiVis.Comm
{
    using vellaro.logiVis.Common;
    using vellaro.logiVis.Model;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// As an ILvFaultRecorder, the manager is assigned to each connection it creates, so
    /// connections report faults back to it.
    /// </summary>
    public sealed class LvDataManager : ILvFaultRecorder
    {
        /// <summary>
        /// Number of views that called ConnectView and not yet DisconnectView; it never goes below
        /// zero, and reaching zero in DisconnectView shuts down every connection.
        /// </summary>
        private int mConnectedViews;
        /// <summary>
        /// Live plugin connections, at most one per server name because GetSrvConnection searches
        /// before it creates; emptied when the last view disconnects.
        /// </summary>
        private List<LvSrvConnection> mSrvConnections;
        /// <summary>
        /// Mappings from server name to plugin type, component path and init string; a mapping
        /// named "*" serves as fallback in GetSrvMapping.
        /// </summary>
        private List<LvSrvMapping> mSrvMappings;
        private int mMaxRequestQueueEntries;
        private LvScheduler mScheduler;
        /// <summary>
        /// Guards the ring, its slot index, the overflow buffer, the event queue and the raising
        /// flag. Monitor locks are reentrant, so methods called while it is held may take it again.
        /// </summary>
        private object mFaultRecorderLock;
        /// <summary>
        /// Holds FaultEventArgs and FaultRangeEventArgs in the order AddFaultInOrder created them,
        /// until RaiseFaultEvents dequeues them.
        /// </summary>
        private readonly Queue<EventArgs> mFaultEvents = new Queue<EventArgs>();
        /// <summary>
        /// True while one thread is draining mFaultEvents; read and written only under the lock.
        /// </summary>
        private bool mRaisingFaultEvents;
        /// <summary>
        /// Slot in mFaultRecorder that the next fault takes; it goes back to 0 on reaching
        /// mMaxFaultRecorderEntries, and ClearFault sets it to the list's count.
        /// </summary>
        private int mFaultRecorderIdx;
        private int mMaxFaultRecorderEntries;
        private int mMaxFaultRecorderOverflowBufferEntries;
        /// <summary>
        /// In seconds: a gap at least this long between two consecutive faults enables copying into
        /// the overflow buffer again.
        /// </summary>
        private int mFaultRecorderOverflowBufferResetTime;
        /// <summary>
        /// When false, a wrap of the ring leaves a non-empty overflow buffer as it is.
        /// </summary>
        private bool mFaultRecorderOverflowBufferEnabled;
        private List<LvTagFault> mFaultRecorder;
        /// <summary>
        /// Copy of the ring's last entries taken at a wrap; it holds the same LvTagFault objects
        /// the ring held at that moment.
        /// </summary>
        private List<LvTagFault> mFaultRecorderOverflowBuffer;
        /// <summary>
        /// Built once in the constructor and shown modally by ShowFaultStoreDialog.
        /// </summary>
        private LvFaultStoreDlg mLvFaultStoreDlg;

        public event FaultEventHandler FaultEvent;
        public event FaultRangeEventHandler FaultRangeEvent;
        public event ClearAllFaultsHandler ClearAllFaultsEvent;

        /// <summary>
        /// Private, so Instance is the only way to build the manager. Defaults are set first, so
        /// ReadConfigFile can override any of the four settings it recognizes. The scheduler is
        /// created and started only after that, and the fault store dialog is built last with this
        /// manager.
        /// </summary>
        private LvDataManager()
        {
            this.mSrvMappings = new List<LvSrvMapping>();
            this.mSrvConnections = new List<LvSrvConnection>();
            this.mMaxRequestQueueEntries = 200;
            this.mFaultRecorderLock = new object();
            // Defaults are 1000 ring entries, 200 overflow entries, and a reset time of 3600,
            // which AddFaultInOrder uses as seconds.
            this.mMaxFaultRecorderEntries = 0x3e8;
            this.mMaxFaultRecorderOverflowBufferEntries = 200;
            this.mFaultRecorderOverflowBufferResetTime = 0xe10;
            this.mFaultRecorderOverflowBufferEnabled = true;
            this.mFaultRecorder = new List<LvTagFault>();
            this.mFaultRecorderOverflowBuffer = new List<LvTagFault>();
            // The settings file is named from the calling assembly's CodeBase, a URI string, with
            // ".settings.xml" appended. ReadConfigFile opens it through WebClient. A missing or
            // unreadable file leaves the defaults.
            this.ReadConfigFile(Assembly.GetCallingAssembly().GetName().CodeBase + ".settings.xml");
            this.mScheduler = new LvScheduler(this);
            this.Scheduler.Start();
            this.mLvFaultStoreDlg = new LvFaultStoreDlg(this);
        }

        ~LvDataManager()
        {
            this.mScheduler = null;
            instance = null;
        }

        public void AddFault(Control pControl, DateTime pTimeStamp, string pErrorText)
        {
        }

        /// <summary>
        /// Each server's thread, and the UI thread for a full queue, adds its faults here. A fault is
        /// stored and its events are queued under the lock, so each gets its own index and the queue
        /// holds the events in the order of the indices. They are raised outside the lock.
        /// </summary>
        public void AddFault(LvSrvConnection pPlugin, int pCode, DateTime pTimestamp, params object[] pParams)
        {
            lock (this.mFaultRecorderLock)
            {
                this.AddFaultInOrder(pPlugin, pCode, pTimestamp, pParams);
            }
            // Raised only after the lock is released, so handlers run without holding it.
            this.RaiseFaultEvents();
        }

        /// <summary>
        /// One thread at a time raises the queued events, in order; a thread that finds another one
        /// raising leaves its events to it and returns at once, so it never waits for the dialog,
        /// which invokes the UI thread.
        /// </summary>
        private void RaiseFaultEvents()
        {
            lock (this.mFaultRecorderLock)
            {
                if (this.mRaisingFaultEvents)
                {
                    return;
                }
                this.mRaisingFaultEvents = true;
            }
            try
            {
                while (true)
                {
                    EventArgs lArgs;
                    lock (this.mFaultRecorderLock)
                    {
                        if (this.mFaultEvents.Count == 0)
                        {
                            this.mRaisingFaultEvents = false;
                            return;
                        }
                        lArgs = this.mFaultEvents.Dequeue();
                    }
                    // Only these two kinds are ever enqueued, so anything that is not a
                    // FaultEventArgs is a range event.
                    if (lArgs is FaultEventArgs)
                    {
                        this.FaultEvent?.Invoke(this, (FaultEventArgs)lArgs);
                    }
                    else
                    {
                        this.FaultRangeEvent?.Invoke(this, (FaultRangeEventArgs)lArgs);
                    }
                }
            }
            catch
            {
                // The flag is cleared before rethrowing so a later AddFault can raise again;
                // events not yet dequeued stay queued for that call.
                lock (this.mFaultRecorderLock)
                {
                    this.mRaisingFaultEvents = false;
                }
                throw;
            }
        }

        /// <summary>
        /// Runs under the lock taken by AddFault, so its own locks nest. It stores the fault at the
        /// current slot, decides whether the overflow buffer is armed again, advances the slot, and
        /// at the limit copies the ring's tail into the overflow buffer and wraps to 0. Event
        /// arguments are built only for events that have subscribers at this moment, and they are
        /// queued, not raised.
        /// </summary>
        private void AddFaultInOrder(LvSrvConnection pPlugin, int pCode, DateTime pTimestamp, params object[] pParams)
        {
            LvTagFault item;
            lock (this.mFaultRecorderLock)
            {
                item = new LvTagFault(pCode, pTimestamp, pPlugin.SrvName, pParams);
                // The list grows until the first wrap. After that each slot already exists and is
                // overwritten, so the oldest fault is replaced. Example: with 1000 entries, the
                // 1001st fault lands in slot 0.
                if (this.mFaultRecorder.Count < (this.mFaultRecorderIdx + 1))
                {
                    this.mFaultRecorder.Add(item);
                }
                else
                {
                    this.mFaultRecorder[this.mFaultRecorderIdx] = item;
                }
            }
            FaultEventArgs lFaultArgs = null;
            FaultRangeEventArgs lRangeArgs = null;
            // The event's index is the slot the fault was stored in, read before the increment
            // below.
            if (this.FaultEvent != null)
            {
                lFaultArgs = new FaultEventArgs(this.mFaultRecorderIdx, item, FaultTable.NormalFault);
            }
            // Slot of the previous fault; at slot 0 it falls back to the last list entry. In that
            // fallback the index < mFaultRecorderIdx test is false, so the gap check never
            // compares across a wrap.
            int index = this.mFaultRecorderIdx - 1;
            if (index < 0)
            {
                index = this.mFaultRecorder.Count - 1;
            }
            // Arms the overflow buffer again once the new fault arrives at least the reset time
            // after the one before it. Example with 3600: previous fault at t and new fault at t
            // plus 3600 seconds arms it; t plus 3599 seconds does not.
            if (!this.mFaultRecorderOverflowBufferEnabled && (index < this.mFaultRecorderIdx))
            {
                LvTagFault lPrevFault = this.mFaultRecorder[index];
                DateTime lResetTime = lPrevFault.Timestamp.AddSeconds((double) this.mFaultRecorderOverflowBufferResetTime);
                if (lResetTime.CompareTo(item.Timestamp) <= 0)
                {
                    this.mFaultRecorderOverflowBufferEnabled = true;
                }
            }
            lock (this.mFaultRecorderLock)
            {
                this.mFaultRecorderIdx++;
            }
            // The ring is full: its tail may be copied into the overflow buffer, and then the
            // index wraps to 0.
            if (this.mFaultRecorderIdx >= this.mMaxFaultRecorderEntries)
            {
                int lFirstOverflowStart;
                int lNextOverflowStart;
                // An empty overflow buffer, never filled or emptied by ClearAllFaults or
                // ClearFault, is filled whatever the enabled flag says. An overflow limit of 0
                // turns copying off altogether.
                if ((this.mFaultRecorderOverflowBuffer.Count == 0) && (this.mMaxFaultRecorderOverflowBufferEntries > 0))
                {
                    // Example with 1000 and 200: start is 800 and the buffer receives slots 800 to
                    // 999, which is 200 entries. If the overflow limit exceeds the ring size,
                    // start is clamped to 0 and the whole ring is copied.
                    lFirstOverflowStart = this.mFaultRecorderIdx - this.mMaxFaultRecorderOverflowBufferEntries;
                    if (lFirstOverflowStart < 0)
                    {
                        lFirstOverflowStart = 0;
                    }
                    this.mFaultRecorderOverflowBuffer.Clear();
                    this.mFaultRecorderOverflowBuffer.AddRange(this.mFaultRecorder.GetRange(lFirstOverflowStart, this.mMaxFaultRecorderEntries - lFirstOverflowStart));
                    if (this.FaultRangeEvent != null)
                    {
                        // GetRange returns a new list, so the event carries its own copy rather
                        // than mFaultRecorderOverflowBuffer. Index is 0 because the buffer was
                        // replaced from its start.
                        lRangeArgs = new FaultRangeEventArgs(0, this.mMaxFaultRecorderEntries - lFirstOverflowStart, this.mFaultRecorder.GetRange(lFirstOverflowStart, this.mMaxFaultRecorderEntries - lFirstOverflowStart), FaultTable.OverflowFault);
                    }
                    // No further copies are made until a quiet gap or an emptied buffer allows the
                    // next one.
                    this.mFaultRecorderOverflowBufferEnabled = false;
                }
                else if (this.mFaultRecorderOverflowBufferEnabled && (this.mMaxFaultRecorderOverflowBufferEntries > 0))
                {
                    lNextOverflowStart = this.mFaultRecorderIdx - this.mMaxFaultRecorderOverflowBufferEntries;
                    if (lNextOverflowStart < 0)
                    {
                        lNextOverflowStart = 0;
                    }
                    this.mFaultRecorderOverflowBuffer.Clear();
                    this.mFaultRecorderOverflowBuffer.AddRange(this.mFaultRecorder.GetRange(lNextOverflowStart, this.mMaxFaultRecorderEntries - lNextOverflowStart));
                    if (this.FaultRangeEvent != null)
                    {
                        lRangeArgs = new FaultRangeEventArgs(0, this.mMaxFaultRecorderEntries - lNextOverflowStart, this.mFaultRecorder.GetRange(lNextOverflowStart, this.mMaxFaultRecorderEntries - lNextOverflowStart), FaultTable.OverflowFault);
                    }
                    this.mFaultRecorderOverflowBufferEnabled = false;
                }
                lock (this.mFaultRecorderLock)
                {
                    // The next fault overwrites slot 0.
                    this.mFaultRecorderIdx = 0;
                }
            }
            // Queued while AddFault still holds the lock: the single-fault event goes ahead of the
            // range event it triggered.
            if (lFaultArgs != null)
            {
                this.mFaultEvents.Enqueue(lFaultArgs);
            }
            if (lRangeArgs != null)
            {
                this.mFaultEvents.Enqueue(lRangeArgs);
            }
        }

        /// <summary>
        /// Empties either the ring or the overflow buffer and tells subscribers which one. Nothing
        /// is cleared and no event is raised when the slot index is 0 and the overflow buffer is
        /// empty.
        /// </summary>
        public void ClearAllFaults(FaultTable pFaultTable)
        {
            if ((this.mFaultRecorderIdx != 0) || (this.mFaultRecorderOverflowBuffer.Count != 0))
            {
                switch (pFaultTable)
                {
                    case FaultTable.NormalFault:
                        lock (this.mFaultRecorderLock)
                        {
                            // The index is reset together with Clear, so the next fault appends at
                            // slot 0.
                            this.mFaultRecorderIdx = 0;
                            this.mFaultRecorder.Clear();
                        }
                        // Raised synchronously on the calling thread, outside the lock, with no
                        // sender argument.
                        if (this.ClearAllFaultsEvent != null)
                        {
                            this.ClearAllFaultsEvent(new ClearAllEventArgs(FaultTable.NormalFault));
                        }
                        break;

                    case FaultTable.OverflowFault:
                        lock (this.mFaultRecorderLock)
                        {
                            this.mFaultRecorderOverflowBuffer.Clear();
                        }
                        if (this.ClearAllFaultsEvent != null)
                        {
                            this.ClearAllFaultsEvent(new ClearAllEventArgs(FaultTable.OverflowFault));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Removes one entry by list index and raises no event. An index outside the list makes
        /// List.RemoveAt throw ArgumentOutOfRangeException.
        /// </summary>
        public void ClearFault(int pIndex, FaultTable pFaultTable)
        {
            switch (pFaultTable)
            {
                case FaultTable.NormalFault:
                    lock (this.mFaultRecorderLock)
                    {
                        this.mFaultRecorder.RemoveAt(pIndex);
                        if (this.mFaultRecorder.Count > 0)
                        {
                            // After a removal the next fault appends at the end instead of
                            // overwriting. Example: 5 faults with index 5; removing index 2 leaves
                            // 4 entries and the index becomes 4. After a wrap, with 1000 entries
                            // and index 10, the index becomes 999, so the next fault fills the
                            // freed end slot and wraps the ring.
                            this.mFaultRecorderIdx = this.mFaultRecorder.Count;
                        }
                        else
                        {
                            this.mFaultRecorderIdx = 0;
                        }
                    }
                    break;

                case FaultTable.OverflowFault:
                    lock (this.mFaultRecorderLock)
                    {
                        this.mFaultRecorderOverflowBuffer.RemoveAt(pIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the faults selected in a ListView from the given table.
        /// </summary>
        public void ClearWithIndexCollection(ListView.SelectedIndexCollection pIndexCollection, FaultTable pFaultTable)
        {
            // Held across all removals, so no fault is added between them; ClearFault takes the
            // same lock again, which Monitor allows.
            lock (this.mFaultRecorderLock)
            {
                int count = pIndexCollection.Count;
                for (int i = 0; i < count; i++)
                {
                    // Walks the selection from its last entry to its first. With ascending
                    // indices, each removal shifts only entries above those still to be removed.
                    // Example: a selection of 2 and 5 removes 5, then 2.
                    this.ClearFault(pIndexCollection[(count - i) - 1], pFaultTable);
                }
            }
        }

        /// <summary>
        /// Each call counts one more view and starts the scheduler, which DisconnectView stops when
        /// the count returns to 0.
        /// </summary>
        public void ConnectView()
        {
            this.mConnectedViews++;
            this.Scheduler.Start();
        }

        public void DisconnectView()
        {
            // The count is floored at 0, so extra calls do not make it negative, but each of them
            // still runs the shutdown below.
            if (this.mConnectedViews > 0)
            {
                this.mConnectedViews--;
            }
            if (this.mConnectedViews < 1)
            {
                // Every connection is terminated and then stopped. The list is emptied, so
                // GetSrvConnection creates fresh connections later. The scheduler is stopped after
                // a forced collection that waits for pending finalizers.
                foreach (LvSrvConnection connection in this.mSrvConnections)
                {
                    connection.Terminate();
                    connection.Stop();
                }
                this.mSrvConnections.Clear();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                this.Scheduler.Stop();
            }
        }

        /// <summary>
        /// Prefix set by LoadSrvMapping and LoadSrvMappingString. It is prepended to component
        /// paths and used as the URI for $URI_AUTHORITY$ in ResolveInitString.
        /// </summary>
        public string BasePath { get; private set; }

        /// <summary>
        /// Builds, configures, initializes and starts the plugin connection for a server name.
        /// Every failure leaves as an LvException whose message starts with the server name. An
        /// inner LvException's LvCommError is passed on, or PluginGeneralError when it had none;
        /// other exception types set no LvCommError entry.
        /// </summary>
        internal LvSrvConnection CreateSrvConnection(string pSrvName)
        {
            LvSrvConnection lConnection = null;
            try
            {
                LvSrvMapping lSrvMapping = null;
                if (this.GetSrvMapping(pSrvName, out lSrvMapping))
                {
                    // The type is first looked up by name alone. The mapped component file is
                    // loaded and searched only when that lookup yields null and a component path
                    // is set.
                    Type type = Type.GetType(lSrvMapping.SrvPlugin);
                    if ((type == null) && (lSrvMapping.CompLocation != ""))
                    {
                        try
                        {
                            // Failures map to codes: FileNotFoundException gives
                            // ComponentLocationError, ArgumentException gives
                            // ComponentInvalidError, and a type missing from the assembly gives
                            // PluginInstantiationError, which passes both catches below unchanged.
                            Assembly assembly = Assembly.LoadFrom(lSrvMapping.CompLocation);
                            if (assembly == null)
                            {
                                LvException lException = new LvException(lSrvMapping.CompLocation);
                                lException.DataDict["LvCommError"] = LvCommError.ComponentLoadError;
                                throw lException;
                            }
                            type = assembly.GetType(lSrvMapping.SrvPlugin);
                            if (type == null)
                            {
                                LvException lException = new LvException(lSrvMapping.SrvPlugin);
                                lException.DataDict["LvCommError"] = LvCommError.PluginInstantiationError;
                                throw lException;
                            }
                        }
                        catch (FileNotFoundException)
                        {
                            LvException lException = new LvException(lSrvMapping.CompLocation);
                            lException.DataDict["LvCommError"] = LvCommError.ComponentLocationError;
                            throw lException;
                        }
                        catch (ArgumentException)
                        {
                            LvException lException = new LvException(lSrvMapping.CompLocation);
                            lException.DataDict["LvCommError"] = LvCommError.ComponentInvalidError;
                            throw lException;
                        }
                    }
                    // Null here only when no component path was set; that case becomes
                    // PluginNotDefinedError.
                    if (type != null)
                    {
                        object lInstance = Activator.CreateInstance(type);
                        if (lInstance != null)
                        {
                            // A direct cast: a type that is not an LvSrvConnection throws
                            // InvalidCastException, which the outer catch wraps without an
                            // LvCommError code.
                            lConnection = (LvSrvConnection) lInstance;
                            if (lConnection != null)
                            {
                                // The connection receives its name, resolved init string, base
                                // path, queue limit and this manager as fault recorder before
                                // Initialize runs.
                                lConnection.SrvName = pSrvName;
                                lConnection.InitString = this.ResolveInitString(this.BasePath, lSrvMapping.InitString);
                                lConnection.BasePath = this.BasePath;
                                lConnection.FaultRecorder = this;
                                lConnection.MaxRequestQueueEntries = this.mMaxRequestQueueEntries;
                                try
                                {
                                    // An Initialize or Start failure becomes an LvException with
                                    // the inner message, or the component path when that message
                                    // is empty. It keeps the inner LvCommError when the failure
                                    // was an LvException carrying one, and otherwise gets
                                    // PluginInitComInstError.
                                    lConnection.Initialize();
                                    lConnection.Start();
                                }
                                catch (Exception lInitError)
                                {
                                    string message = lSrvMapping.CompLocation;
                                    if (lInitError.Message.Length > 0)
                                    {
                                        message = lInitError.Message;
                                    }
                                    LvException lException = new LvException(message);
                                    LvCommError lCommError = LvCommError.PluginInitComInstError;
                                    if ((lInitError is LvException) && ((lInitError as LvException).DataDict != null))
                                    {
                                        LvException lLvInitError = (LvException) lInitError;
                                        if (lLvInitError.DataDict.ContainsKey("LvCommError"))
                                        {
                                            lCommError = (LvCommError) lLvInitError.DataDict["LvCommError"];
                                        }
                                    }
                                    lException.DataDict["LvCommError"] = lCommError;
                                    throw lException;
                                }
                                // The connection is not cached here; GetSrvConnection adds it to
                                // mSrvConnections.
                                return lConnection;
                            }
                        }
                    }
                    else
                    {
                        LvException lException = new LvException(lSrvMapping.SrvPlugin);
                        lException.DataDict["LvCommError"] = LvCommError.PluginNotDefinedError;
                        throw lException;
                    }
                }
                else
                {
                    // Neither an exact nor a "*" mapping exists for the name.
                    LvException lException = new LvException("");
                    lException.DataDict["LvCommError"] = LvCommError.PluginMappingInfoError;
                    throw lException;
                }
            }
            catch (Exception lError)
            {
                // This also catches the LvExceptions thrown above, so each one is wrapped once
                // more. Example: server "S1" with inner message "lib.dll" gives "S1 : lib.dll"; an
                // empty inner message leaves just "S1".
                string lMessage = pSrvName;
                if (lError.Message.Length > 0)
                {
                    lMessage = lMessage + " : " + lError.Message;
                }
                LvException lException = new LvException(lMessage);
                if (lError is LvException)
                {
                    LvException lLvError = lError as LvException;
                    if (!lLvError.DataDict.ContainsKey("LvCommError"))
                    {
                        lException.DataDict["LvCommError"] = LvCommError.PluginGeneralError;
                    }
                    else
                    {
                        lException.DataDict["LvCommError"] = lLvError.DataDict["LvCommError"];
                    }
                }
                throw lException;
            }
            // Reached only when Activator.CreateInstance returns null, and then null is returned.
            return lConnection;
        }

        private string ResolveInitString(string pBasePath, string pInitString)
        {
            try
            {
                Uri uri = new Uri(pBasePath);
                string str = pInitString.Replace("$URI_AUTHORITY$", uri.GetLeftPart(UriPartial.Authority));
                // An empty result can only come from an empty init string; it falls through and
                // the input is returned unchanged.
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
            }
            catch (Exception)
            {
            }
            // Also returned when the base path is null or not an absolute URI, because the Uri
            // constructor throws and the error is swallowed.
            return pInitString;
        }

        /// <summary>
        /// Formats the ring in list order. After a wrap the newest faults sit in the lowest slots,
        /// so this order is not time order.
        /// </summary>
        public string[] GetFaults(CultureInfo pCulture)
        {
            return this.GetFaults(pCulture, this.mFaultRecorder);
        }

        public string[] GetFaults(CultureInfo pCulture, List<LvTagFault> pFaults)
        {
            int index = 0;
            string[] strArray;
            lock (this.mFaultRecorderLock)
            {
                // Sized under the lock, so a fault added meanwhile cannot overrun the array.
                strArray = new string[pFaults.Count];
                foreach (LvTagFault fault in pFaults)
                {
                    strArray[index++] = this.GetFault(pCulture, fault);
                }
            }
            return strArray;
        }

        /// <summary>
        /// Builds one tab-separated line: the fault's own ToString, a localized message, then its
        /// non-null parameters. Known codes use resource strings; other codes ask the reporting
        /// plugin's connection for its message.
        /// </summary>
        public string GetFault(CultureInfo pCulture, LvTagFault pLvTagFault)
        {
            string lText = "";
            bool lAppendParams = true;
            lText = lText + pLvTagFault.ToString() + "\t";
            switch ((LvTagFault.Faults) pLvTagFault.Code)
            {
                case LvTagFault.Faults.LvErrorUndefined:
                    lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultUndefined", pCulture);
                    break;

                case LvTagFault.Faults.LvErrorNoResponse:
                    lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultNoResponse", pCulture);
                    break;

                case LvTagFault.Faults.LvErrorInvalidTagID:
                    lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultInvalidID", pCulture);
                    break;

                case LvTagFault.Faults.LvErrorConversion:
                    lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultConversion", pCulture);
                    break;

                case LvTagFault.Faults.LvErrorRequestQueueFull:
                    lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultRequestQueueFull", pCulture);
                    break;

                default:
                {
                    string lPluginText = null;
                    // GetSrvConnection creates and starts a connection when none exists for
                    // PluginID, and throws LvException when that fails. Formatting an unknown code
                    // can therefore start a plugin or throw.
                    LvSrvConnection srvConnection = this.GetSrvConnection(pLvTagFault.PluginID);
                    if (srvConnection != null)
                    {
                        lPluginText = srvConnection.GetErrorMsg(pLvTagFault, pCulture);
                    }
                    // A plugin message replaces the parameters. An empty or missing one falls back
                    // to the undefined-fault text, and the parameters are appended.
                    if ((lPluginText != null) && (lPluginText.Length > 0))
                    {
                        lText = lText + lPluginText;
                        lAppendParams = false;
                    }
                    else
                    {
                        lText = lText + Properties.Resources.ResourceManager.GetString("TagFaultUndefined", pCulture);
                    }
                    break;
                }
            }
            // Example: the no-response code with parameters "T1" and null gives the fault text, a
            // tab, the no-response text, a tab and "T1"; the null is skipped.
            if (lAppendParams)
            {
                foreach (object lParam in pLvTagFault.Params)
                {
                    if (lParam != null)
                    {
                        lText = lText + "\t" + lParam.ToString();
                    }
                }
            }
            return lText;
        }

        /// <summary>
        /// Same formatting for the overflow buffer, in the slot order of the copied tail.
        /// </summary>
        public string[] GetFaultsOverflowBuffer(CultureInfo pCulture)
        {
            return this.GetFaults(pCulture, this.mFaultRecorderOverflowBuffer);
        }

        /// <summary>
        /// Looks up a resource named after the enum member, for example PluginMappingFileLoadError.
        /// A missing, empty or failing lookup yields the UnknownError resource.
        /// </summary>
        public string GetMsgText(LvCommError pErrorcode, CultureInfo pCulture)
        {
            string str = null;
            try
            {
                str = Properties.Resources.ResourceManager.GetString(pErrorcode.ToString(), pCulture);
            }
            catch
            {
            }
            if ((str == null) || (str.Length < 1))
            {
                str = Properties.Resources.ResourceManager.GetString("UnknownError", pCulture);
            }
            return str;
        }

        /// <summary>
        /// An exact name match wins and ends the search; otherwise the last "*" mapping seen is
        /// returned. Example: with mappings "*" then "A", "A" finds "A" and "B" finds "*". Returns
        /// false, with a null mapping, when neither exists.
        /// </summary>
        public bool GetSrvMapping(string pSrvName, out LvSrvMapping pSrvMapping)
        {
            pSrvMapping = null;
            foreach (LvSrvMapping mapping in this.mSrvMappings)
            {
                if (mapping.SrvName == pSrvName)
                {
                    pSrvMapping = mapping;
                    break;
                }
                if (mapping.SrvName == "*")
                {
                    pSrvMapping = mapping;
                }
            }
            return (pSrvMapping != null);
        }

        internal LvSrvConnection GetSrvConnection(LvTagGrp pGrp)
        {
            return this.GetSrvConnection(pGrp.SrvName);
        }

        /// <summary>
        /// Returns the cached connection with this name or creates one. A failed creation throws
        /// before anything is cached, and a null result is not cached.
        /// </summary>
        internal LvSrvConnection GetSrvConnection(string pSrvName)
        {
            foreach (LvSrvConnection connection in this.mSrvConnections)
            {
                if (connection.SrvName == pSrvName)
                {
                    return connection;
                }
            }
            LvSrvConnection lConnection = null;
            lConnection = this.CreateSrvConnection(pSrvName);
            if (lConnection != null)
            {
                this.mSrvConnections.Add(lConnection);
            }
            return lConnection;
        }

        /// <summary>
        /// Creates the single manager on the first call, under a static lock, so concurrent first
        /// calls build only one. The constructor's config read and scheduler start happen inside
        /// that lock.
        /// </summary>
        public static LvDataManager Instance()
        {
            lock (objectlockCheck)
            {
                if (instance == null)
                {
                    instance = new LvDataManager();
                }
                return instance;
            }
        }

        public void LoadSrvMapping(string pBasePath, string pMappingURL)
        {
            this.BasePath = pBasePath;
            string uriString = this.BasePath + pMappingURL;
            try
            {
                Uri uri;
                try
                {
                    uri = new Uri(pMappingURL);
                    // A relative URL makes the Uri constructor throw; that is ignored and the
                    // combined string is kept.
                    if (uri.IsAbsoluteUri)
                    {
                        uriString = pMappingURL;
                    }
                }
                catch
                {
                }
                XmlDocument document = new XmlDocument();
                // With no resolver, the document fetches no external DTDs or entities.
                document.XmlResolver = null;
                Stream lStream = new WebClient().OpenRead(uriString);
                document.Load(lStream);
                lStream.Close();
                // The source URI lets LoadSrvMappingFromXml fill $MAPPINGFILE_PATH$ and
                // $URI_AUTHORITY$.
                this.LoadSrvMappingFromXml(document.DocumentElement, new Uri(uriString));
            }
            catch
            {
                // Any failure, including malformed XML or an unreachable source, becomes
                // PluginMappingFileLoadError with the URL as message.
                LvException exception = new LvException(uriString);
                exception.DataDict["LvCommError"] = LvCommError.PluginMappingFileLoadError;
                throw exception;
            }
        }

        /// <summary>
        /// Loads mappings from an XML string; any failure becomes PluginMappingStringLoadError
        /// carrying the inner message.
        /// </summary>
        public void LoadSrvMappingString(string pBasePath, string pXmlString)
        {
            try
            {
                this.BasePath = pBasePath;
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(pXmlString);
                // No source URI is passed, so $MAPPINGFILE_PATH$ stays in init strings and
                // $URI_AUTHORITY$ is left for ResolveInitString to fill from the base path.
                this.LoadSrvMappingFromXml(document.DocumentElement, null);
            }
            catch (Exception exception)
            {
                LvException lException = new LvException(exception.Message);
                lException.DataDict["LvCommError"] = LvCommError.PluginMappingStringLoadError;
                throw lException;
            }
        }

        /// <summary>
        /// Reads each top-level logiVis.ServerMapping element. Inside it, the value attributes of
        /// the ServerName, ServerPlugin, Component and InitString children are taken, and a later
        /// child with the same name overrides an earlier one. A missing attribute reads as an empty
        /// string.
        /// </summary>
        private void LoadSrvMappingFromXml(XmlElement pXmlElem, Uri pMappingFileUri)
        {
            if (pXmlElem.HasChildNodes)
            {
                foreach (XmlNode node in pXmlElem.ChildNodes)
                {
                    if (!(node is XmlElement))
                    {
                        continue;
                    }
                    XmlElement element = (XmlElement) node;
                    if (element.Name == "logiVis.ServerMapping")
                    {
                        string lSrvName = "";
                        string lSrvPlugin = "";
                        string lCompLocation = "";
                        string lInitString = "";
                        foreach (XmlNode lChildNode in node.ChildNodes)
                        {
                            if (!(lChildNode is XmlElement))
                            {
                                continue;
                            }
                            element = (XmlElement) lChildNode;
                            if (element.Name == "ServerName")
                            {
                                lSrvName = element.GetAttribute("value");
                            }
                            if (element.Name == "ServerPlugin")
                            {
                                lSrvPlugin = element.GetAttribute("value");
                            }
                            if (element.Name == "Component")
                            {
                                lCompLocation = element.GetAttribute("value");
                            }
                            if (element.Name == "InitString")
                            {
                                lInitString = element.GetAttribute("value");
                            }
                        }
                        // Mappings without a server name or plugin type are skipped.
                        if ((lSrvName != "") && (lSrvPlugin != ""))
                        {
                            LvSrvMapping mapping;
                            if (pMappingFileUri != null)
                            {
                                lInitString = lInitString.Replace("$MAPPINGFILE_PATH$", Path.GetDirectoryName(pMappingFileUri.LocalPath));
                                lInitString = lInitString.Replace("$URI_AUTHORITY$", pMappingFileUri.GetLeftPart(UriPartial.Authority));
                            }
                            // The name check matters because GetSrvMapping can return the "*"
                            // fallback; without it a new name would overwrite the wildcard
                            // mapping. A repeated name updates the existing entry in place.
                            if (this.GetSrvMapping(lSrvName, out mapping) && (mapping.SrvName == lSrvName))
                            {
                                mapping.SrvPlugin = lSrvPlugin;
                                // The base path is prepended even to an empty component, so
                                // CompLocation then equals the base path.
                                mapping.CompLocation = this.BasePath + lCompLocation;
                                mapping.InitString = lInitString;
                            }
                            else
                            {
                                LvSrvMapping item = new LvSrvMapping(lSrvName, lSrvPlugin, this.BasePath + lCompLocation, lInitString);
                                this.mSrvMappings.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads optional settings from the given location. Any failure, including a missing file,
        /// is ignored and the defaults stay.
        /// </summary>
        private void ReadConfigFile(string pLocation)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                Stream lStream = new WebClient().OpenRead(pLocation);
                document.Load(lStream);
                this.ReadConfigSettings(document.DocumentElement);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recognizes four child elements by name, each with an integer value attribute, for
        /// example MaxFaultRecorderEntries with value 500. A value Convert.ToInt32 rejects is
        /// skipped and that setting keeps its previous value; unknown elements are ignored.
        /// </summary>
        private void ReadConfigSettings(XmlElement pXmlElem)
        {
            if (pXmlElem.HasChildNodes)
            {
                foreach (XmlNode node in pXmlElem.ChildNodes)
                {
                    if (!(node is XmlElement))
                    {
                        continue;
                    }
                    XmlElement element = (XmlElement) node;
                    if (element.Name == "MaxFaultRecorderEntries")
                    {
                        try
                        {
                            this.mMaxFaultRecorderEntries = Convert.ToInt32(element.GetAttribute("value"));
                        }
                        catch
                        {
                        }
                    }
                    if (element.Name == "MaxFaultRecorderOverflowBufferEntries")
                    {
                        try
                        {
                            this.mMaxFaultRecorderOverflowBufferEntries = Convert.ToInt32(element.GetAttribute("value"));
                        }
                        catch
                        {
                        }
                    }
                    if (element.Name == "MaxRequestQueueEntries")
                    {
                        try
                        {
                            this.mMaxRequestQueueEntries = Convert.ToInt32(element.GetAttribute("value"));
                        }
                        catch
                        {
                        }
                    }
                    if (element.Name == "FaultRecorderOverflowBufferResetTime")
                    {
                        try
                        {
                            this.mFaultRecorderOverflowBufferResetTime = Convert.ToInt32(element.GetAttribute("value"));
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers every readable, non-null tag of each view with the scheduler, which returns
        /// the tag's group. Each distinct group is refreshed once after all views are registered,
        /// and nothing is refreshed when no group results.
        /// </summary>
        public void RegisterTagViews(List<ILvTagView> pTagViews)
        {
            List<LvTagGrp> lGrps = new List<LvTagGrp>();
            foreach (ILvTagView view in pTagViews)
            {
                List<LvTagBase> lTags = null;
                view.GetTags(out lTags);
                if (lTags != null)
                {
                    foreach (LvTagBase lTag in lTags)
                    {
                        if ((lTag != null) && lTag.IsReadable())
                        {
                            LvTagGrp item = this.Scheduler.RegisterTagView(view, lTag);
                            if ((item != null) && !lGrps.Contains(item))
                            {
                                lGrps.Add(item);
                            }
                        }
                    }
                }
            }
            if (lGrps.Count > 0)
            {
                this.Scheduler.RefreshGroups(lGrps);
            }
        }

        public bool SetTagValue(LvTagBase pTag, object pValue)
        {
            return this.Scheduler.SetTagValue(pTag, pValue);
        }

        /// <summary>
        /// Shows the dialog built in the constructor modally, so the call returns when the dialog
        /// closes.
        /// </summary>
        public void ShowFaultStoreDialog()
        {
            this.mLvFaultStoreDlg.ShowDialog();
        }

        /// <summary>
        /// Returns false only for a null list; otherwise the scheduler unregisters the views and
        /// true is returned.
        /// </summary>
        public bool UnRegisterTagViews(List<ILvTagView> pTagViews)
        {
            if (pTagViews == null)
            {
                return false;
            }
            this.Scheduler.UnRegisterTagViews(pTagViews);
            return true;
        }

        internal LvScheduler Scheduler
        {
            get
            {
                return this.mScheduler;
            }
        }
        /// <summary>
        /// Set by Instance and cleared by the finalizer.
        /// </summary>
        private static LvDataManager instance = null;
        private static readonly object objectlockCheck = new object();

        /// <summary>
        /// Carries one newly stored fault and the ring slot it occupies.
        /// </summary>
        public class FaultEventArgs : EventArgs
        {
            private int mIndex;
            private LvTagFault mTagFault;
            private LvDataManager.FaultTable mFaultTable;

            public FaultEventArgs(int pIndex, LvTagFault pTagFault, LvDataManager.FaultTable pFaultTable)
            {
                this.mIndex = pIndex;
                this.mTagFault = pTagFault;
                this.mFaultTable = pFaultTable;
            }

            /// <summary>
            /// Slot in mFaultRecorder at the time the fault was added; after the ring wraps, a
            /// later fault can overwrite that slot.
            /// </summary>
            public int Index
            {
                get
                {
                    return this.mIndex;
                }
            }

            public LvDataManager.FaultTable EventFaultTable
            {
                get
                {
                    return this.mFaultTable;
                }
            }

            public LvTagFault TagFault
            {
                get
                {
                    return this.mTagFault;
                }
            }
        }

        /// <summary>
        /// Carries the overflow buffer's new content after a wrap.
        /// </summary>
        public class FaultRangeEventArgs : EventArgs
        {
            private int mIndex;
            private int mCount;
            private List<LvTagFault> mTagFaults;
            private LvDataManager.FaultTable mFaultTable;

            public FaultRangeEventArgs(int pIndex, int pCount, List<LvTagFault> pTagFaults, LvDataManager.FaultTable pFaultTable)
            {
                this.mIndex = pIndex;
                this.mCount = pCount;
                this.mTagFaults = pTagFaults;
                this.mFaultTable = pFaultTable;
            }

            public int Index
            {
                get
                {
                    return this.mIndex;
                }
            }

            /// <summary>
            /// Equals the number of entries copied in AddFaultInOrder, which is 200 with the
            /// defaults.
            /// </summary>
            public int Count
            {
                get
                {
                    return this.mCount;
                }
            }

            public LvDataManager.FaultTable EventFaultTable
            {
                get
                {
                    return this.mFaultTable;
                }
            }

            /// <summary>
            /// A list separate from the overflow buffer, so later changes to the buffer do not
            /// alter it; the fault objects themselves are shared.
            /// </summary>
            public List<LvTagFault> TagFaults
            {
                get
                {
                    return this.mTagFaults;
                }
            }
        }

        /// <summary>
        /// Names the table that ClearAllFaults emptied.
        /// </summary>
        public class ClearAllEventArgs : EventArgs
        {
            private LvDataManager.FaultTable mFaultTable;

            public ClearAllEventArgs(LvDataManager.FaultTable pFaultTable)
            {
                this.mFaultTable = pFaultTable;
            }

            public LvDataManager.FaultTable EventFaultTable
            {
                get
                {
                    return this.mFaultTable;
                }
            }
        }

        /// <summary>
        /// Takes no sender, unlike the other two handlers.
        /// </summary>
        public delegate void ClearAllFaultsHandler(LvDataManager.ClearAllEventArgs e);

        public delegate void FaultEventHandler(object sender, LvDataManager.FaultEventArgs e);

        public delegate void FaultRangeEventHandler(object sender, LvDataManager.FaultRangeEventArgs e);

        /// <summary>
        /// Selects the ring (NormalFault) or the overflow buffer (OverflowFault) in the clear and
        /// format methods and in event arguments.
        /// </summary>
        public enum FaultTable
        {
            NormalFault,
            OverflowFault
        }

        /// <summary>
        /// One server mapping. LoadSrvMappingFromXml updates these properties in place when a name
        /// repeats, and CreateSrvConnection reads them to build a connection.
        /// </summary>
        public class LvSrvMapping
        {
            public LvSrvMapping(string pSrvName, string pSrvPlugin, string pCompLocation, string pInitString)
            {
                this.SrvName = pSrvName;
                this.SrvPlugin = pSrvPlugin;
                this.CompLocation = pCompLocation;
                this.InitString = pInitString;
            }

            /// <summary>
            /// Component path with the base path already prepended; an empty string skips loading a
            /// component file in CreateSrvConnection.
            /// </summary>
            public string CompLocation { get; set; }

            /// <summary>
            /// Init string with $MAPPINGFILE_PATH$ and $URI_AUTHORITY$ already filled when the
            /// mappings came from a URL; ResolveInitString fills any remaining $URI_AUTHORITY$.
            /// </summary>
            public string InitString { get; set; }

            /// <summary>
            /// Matched exactly by GetSrvMapping, with "*" as the fallback name.
            /// </summary>
            public string SrvName { get; set; }

            public string SrvPlugin { get; set; }
        }
    }
}
