using System;
using System.Collections.Generic;
using System.Threading;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.Comm
{
    /// <summary>
    /// Class LvScheduler
    /// </summary>
    internal class LvScheduler
    {
        #region private and protected member variables

        /// <summary>
        /// holds tag groups
        /// </summary>
        private readonly List<LvTagGrp> mTagGrps = new List<LvTagGrp>();

        /// <summary>
        /// thread synchronization
        /// </summary>
        private readonly object mTagGrpListLock = new object();

        /// <summary>
        /// signal start or stop sheduler
        /// </summary>
        private volatile bool bStopScheduler = true;

        /// <summary>
        /// a worker loop runs; set and cleared under the lock of mAutoEvent
        /// </summary>
        private bool bWorkerRunning;

        /// <summary>
        /// automatic event for signaling scheduler status
        /// </summary>
        private readonly AutoResetEvent mAutoEvent;

        /// <summary>
        /// reference to data manager
        /// </summary>
        private LvDataManager mDataManager;

        #endregion

        #region constructor/destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:logiVis.Comm.LvScheduler"/> class.
        /// Default constructor
        /// </summary>
        /// <param name="pDataManager">data manager</param>
        internal LvScheduler(LvDataManager pDataManager)
        {
            // Starts unsignalled; the worker blocks on it between scans and Set wakes it early for
            // a refresh or a stop.
            mAutoEvent = new AutoResetEvent(false);
            DataManager = pDataManager;
        }

        #endregion

        #region public methods

        /// <summary>
        /// allows to adjust and to retrieves the reference to the LvDataManager
        /// </summary>
        /// <value>reference to the LvDataManager</value>
        internal LvDataManager DataManager
        {
            set
            {
                mDataManager = value;
            }
            get
            {
                return mDataManager;
            }
        }

		/// <summary>
		/// registeres a tag view to be executed by the scheduler.
		/// </summary>
		/// <param name="pTagView">The p tag view.</param>
		/// <param name="pTag">The p tag.</param>
		/// <returns></returns>
        public LvTagGrp RegisterTagView(ILvTagView pTagView, LvTagBase pTag)
        {
            LvTagGrp lNewTagGrp;
            // Groups are shared by server name and scan rate; a view joins the first matching
            // group.
            lock (mTagGrpListLock)
            {
                // try to find a tag group which handles
                // request by the same source...
                // is there DataSource available?
                foreach (LvTagGrp lLvTagGrp in mTagGrps)
                {
                    // Only a group of the tag's own server needs its connection; one of that server
                    // without a connection ends registration with null.
                    if (lLvTagGrp.SrvName != pTag.SrvName || DataManager.GetSrvConnection(lLvTagGrp) != null)
                    {
                        if (lLvTagGrp.ScanRate == pTag.ScanRate && lLvTagGrp.SrvName == pTag.SrvName)
                        {
                            // add new tag view to group
                            lLvTagGrp.AddView(pTagView, pTag);
                            return lLvTagGrp;
                        }
                    }
                    else
                    {
                        // no available data source
                        return null;
                    }
                }
            }

            // no group available so add new tag group with again tag view
            lNewTagGrp = new LvTagGrp(pTag.SrvName, pTag.ScanRate);
            // The result is not used; the call is made for the new group before it is listed.
            DataManager.GetSrvConnection(lNewTagGrp);

            lock (mTagGrpListLock)
            {
                // Added under the lock because DoWork walks mTagGrps under the same lock.
                mTagGrps.Add(lNewTagGrp);
            }

            // The view is added after the group is listed, so the worker can see the group before
            // it has any view.
            lNewTagGrp.AddView(pTagView, pTag);
            return lNewTagGrp;
        }

        /// <summary>
        /// Unregister tag groups or remove mentioned tag groups
        /// </summary>
        /// <param name="pTagViews">The p tag views.</param>
        public void UnRegisterTagViews(List<ILvTagView> pTagViews)
        {
            // Under the lock, since RegisterTagView may add a group meanwhile.
            lock (mTagGrpListLock)
            {
                foreach (LvTagGrp lLvTagGrp in mTagGrps)
                {
                    if (!lLvTagGrp.RmvViews(pTagViews))
                    {
                        // A group that stops scanning stays in mTagGrps; RefreshGroups can turn it on
                        // again.
                        lLvTagGrp.PerformRequests = false;
                    }
                }
            }
        }

        /// <summary>
        /// Allow to refresh the defined groups immediately
        /// </summary>
        /// <param name="pGrpList">pGrpList - list of groups to refresh</param>
        public void RefreshGroups(List<LvTagGrp> pGrpList)
        {
            // immediately refresh allowed groups
            foreach (LvTagGrp tagGroup in pGrpList)
            {
                if (tagGroup != null)
                {
                    tagGroup.PerformRequests = true;
                    // AutoResetEvent keeps only one pending signal, so the worker wakes once and
                    // scans every due group.
                    mAutoEvent.Set();
                }

            }
        }

        /// <summary>
        /// writes a LvTagValue to plc by tag object and tag value as parameters
        /// </summary>
        /// <param name="pTag">LvTag</param>
        /// <param name="pValue">String with current values of each tag in LvTag</param>
        public bool SetTagValue(LvTagBase pTag, object pValue)
        {
            LvSrvConnection lServerConnection = DataManager.GetSrvConnection(pTag.SrvName);
            if (lServerConnection != null)
            {
                // Writes bypass the scan cycle; true only means a connection was found, since
                // QueueRequest drops requests for an uninitialized connection.
                lServerConnection.QueueRequest(new LvDataRequest(pTag, pValue));
                return true;
            }

            // could not find server
              
            return false;
        }

        #endregion

        /// <summary>
        /// associateq with stateinfo of thread/task to support thread stop and start.
        /// </summary>
        internal void Stop()
        {
            bStopScheduler = true;
            // Wakes a worker waiting without timeout so it sees the flag and leaves its loop.
            mAutoEvent.Set();
        }

        internal void Start()
        {
            lock (mAutoEvent)
            {
                // A worker that has not yet seen the stop flag goes on, so only one runs.
                if (!bWorkerRunning)
                {
                    bWorkerRunning = true;
                    ThreadPool.QueueUserWorkItem(DoWork, mAutoEvent);
                }
                bStopScheduler = false;
            }
        }

        /// <summary>
        /// true when the worker is to leave its loop; it then no longer counts as running
        /// </summary>
        private bool StopWorker()
        {
            lock (mAutoEvent)
            {
                bWorkerRunning = !bStopScheduler;
                return bStopScheduler;
            }
        }

        /// <summary>
        /// *core function which initiates data transfer
        /// registers macthing groups in arrangement of the shortest group scantime
        /// </summary>
        /// <param name="pStateInfo">stateinfo of thread</param>
        internal void DoWork(object pStateInfo)
        {
            long lNowTicks;
            long lWaitTimeTicks;
            long lWaitTimeForNextEventTicks;
            // 10,000 ticks of 100 ns make one millisecond; ScanRate is multiplied by it, so it
            // counts milliseconds.
            const long lMsTicks = TimeSpan.TicksPerMillisecond;   //mSecond in ticks
            while (!StopWorker())
            {
                // -1 means no active group; if it stays negative the worker waits without timeout
                // until RefreshGroups or Stop signals the event.
                lWaitTimeTicks = lWaitTimeForNextEventTicks = -1;
                // Queued after the lock is left: a full queue records a fault, which the fault
                // store dialog invokes onto the UI thread, and that thread may wait for this lock.
                List<KeyValuePair<LvSrvConnection, LvDataRequest>> lRequests = new List<KeyValuePair<LvSrvConnection, LvDataRequest>>();
                lock (mTagGrpListLock)
                {
                    foreach (LvTagGrp lLvTagGrp in mTagGrps)
                    {
                        if(!lLvTagGrp.PerformRequests)
                        {
                            //group is currently not connected to any views so 
                            //we do not fire requests for this group
                            //ie. no WriteOnlyViews connected
                            continue;
                        }

                        // UTC, so a local clock change such as the end of daylight saving time does
                        // not put LastRequest into the future.
                        lNowTicks = DateTime.UtcNow.Ticks;
                        // One millisecond of slack fires a group already when it is due within the
                        // next millisecond; e.g. ScanRate 500 fires 499 ms or later after
                        // LastRequest.
                        if (lNowTicks + lMsTicks >= lLvTagGrp.LastRequest + (long)lLvTagGrp.ScanRate * lMsTicks)
                        {
                            // Updated even when no initialized connection exists, so such a group
                            // is retried only after a full scan period.
                            lLvTagGrp.LastRequest = lNowTicks;
                            LvSrvConnection lServerConnection = DataManager.GetSrvConnection(lLvTagGrp);
                            if (lServerConnection != null)
                            {
                                if (lServerConnection.Initialized)
                                {
                                    // The request holds only the tags whose views are connected at
                                    // this moment.
                                    lRequests.Add(new KeyValuePair<LvSrvConnection, LvDataRequest>(lServerConnection, new LvDataRequest(lLvTagGrp)));
                                }
                            }
                        }

                        //next waittime for next group...
                        lWaitTimeForNextEventTicks = lLvTagGrp.LastRequest + lLvTagGrp.ScanRate * lMsTicks - lNowTicks;
                        //the group with the shortest scantime determines the next...
                        if (lWaitTimeTicks < 0)
                        {
                            // The shortest time until any group is due becomes the wait; e.g.
                            // groups of 100 ms and 1000 ms just fired give a 100 ms wait. Values
                            // here are never negative, since a group either just fired or is more
                            // than 1 ms from due.
                            lWaitTimeTicks = lWaitTimeForNextEventTicks;
                        }
                        else
                        {
                            if (lWaitTimeTicks > lWaitTimeForNextEventTicks)
                            {
                                lWaitTimeTicks = lWaitTimeForNextEventTicks;
                            }
                        }
                    }
                }

                foreach (KeyValuePair<LvSrvConnection, LvDataRequest> lRequest in lRequests)
                {
                    lRequest.Key.QueueRequest(lRequest.Value);
                }

                //If theres no group registered the thread falls into a infinite wait...
                if (lWaitTimeTicks < 0)
                {
                    //infinite...
                    ((AutoResetEvent) pStateInfo).WaitOne(Timeout.Infinite, false);
                }
                else if (lWaitTimeTicks > 0)
                {
                    ((AutoResetEvent)pStateInfo).WaitOne(new TimeSpan(lWaitTimeTicks), false);
                }
                //Else we have to call next group immediately
                //...no need to wait
            }
        }
    }
}
