using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using vellaro.logiVis.Comm.Properties;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.Comm
{
    /// <summary>
    /// Base class of connections. This is the interface for 3rd Party plugins
    /// </summary>
    public abstract class LvSrvConnection
    {
        #region private and protected member variables

        /// <summary>
        /// reference to the fault recorder responsible for this connection
        /// </summary>
        private ILvFaultRecorder mIFaultRecorder;

        /// <summary>
        /// name of the server/device
        /// </summary>
        private string mSrvName;

        /// <summary>
        /// thread synchronization
        /// </summary>
        private readonly AutoResetEvent mAutoEvent = new AutoResetEvent(false);

        /// <summary>
        /// controls the data transfer loop
        /// </summary>
        private volatile bool bStopRequesting = true;

        /// <summary>
        /// a DoWork loop runs; set and cleared under the lock of mAutoEvent
        /// </summary>
        private bool bWorkerRunning;

        /// <summary>
        /// outgoing dataop queue
        /// </summary>
        private readonly Queue<LvDataRequest> mSndRequestQueue = new Queue<LvDataRequest>();

        /// <summary>
        /// incoming dataop queue
        /// </summary>
        private readonly Queue<LvDataRequest> mRcvRequestQueue = new Queue<LvDataRequest>();

        /// <summary>
        /// maximum queue entries
        /// </summary>
        private int mMaxRequestQueueEntries = 200;

        #endregion

        #region abstract and virtual methods

        /// <summary>
        /// process requests managed by request queue
        /// </summary>
        /// <param name="pRequest">LvDataRequest containing direction and the tags to be handled</param>
        public abstract void HandleRequest(LvDataRequest pRequest); //->implemented in 3rd Party plugins

        /// <summary>
        /// initialize connection-> called by LogiVis
        /// </summary>
        public abstract void Initialize(); 

        /// <summary>
        /// terminates connection -> called by LogiVis
        /// </summary>
        public abstract void Terminate(); 

        /// <summary>
        /// allows to get the error description by its error code
        /// </summary>
        /// <returns>error description</returns>
        public abstract string GetErrorMsg(LvTagFault pFault, CultureInfo pCulture); // for resolving LogiVis error codes

        #endregion

        #region internal events

        /// <summary>
        /// get and set name of the server
        /// </summary>
        /// <value>server name</value>
        public string SrvName
        {
            get
            {
                return mSrvName;
            }
            set
            {
                mSrvName = value;
            }
        }

		/// <summary>
		/// reference to the fault recorder responsible for this connection
		/// </summary>
		/// <value>fault recorder</value>
		public ILvFaultRecorder FaultRecorder
		{
			get
			{
				return mIFaultRecorder;
			}
			set
			{
			    mIFaultRecorder = value;
			}
		}

		/// <summary>
		/// the call backs are used for logging purposes 
		/// should be called by HandleRequest() after the every request has been handled
		/// </summary>
		/// <param name="pRequest">The p request.</param>
		public void RequestHandled(LvDataRequest pRequest)
		{
			int				i;
			LvTag			lSrvTag;

			// Meant to be called by the plugin once per handled request; stamps it and notifies
			// each tag.
			pRequest.HandledTimestamp = DateTime.Now.Ticks;
			for(i = 0; i < pRequest.Tags.Count; i++ )
			{
				lSrvTag = pRequest.Tags[i];
				lSrvTag.RequestHandled();
            }
		}
		/// <summary>
		/// QueueRequest will be used to enqueue requests. ensures that the maximum of queue entries will be adhered
		/// processed by DoWork() of Thread-Pool
		/// </summary>
		/// <param name="pRequest"></param>
		internal void QueueRequest(LvDataRequest pRequest)
		{
            // Requests for an uninitialized connection are dropped without recording a fault.
            if (Initialized)
            {
                // Read once so a concurrent change of the limit can't alter it during the check.
                int lMaxRequestQueueEntries = MaxRequestQueueEntries;
                // The limit is floored at 10, so zero or negative settings still allow ten queued
                // requests per direction.
                if (lMaxRequestQueueEntries < 10)
                {
                    lMaxRequestQueueEntries = 10;
                }
                bool lFaultFlag = false;
                // Send and receive keep separate queues and limits, so a backlog of scan reads
                // cannot block writes.
                Queue<LvDataRequest> lRequestQueue = mSndRequestQueue;

                if (pRequest.Direction == LvDataRequest.LvDirection.RECEIVE)
                {
                    lRequestQueue = mRcvRequestQueue;
                }

                // The queue itself is the lock, the same object DoWork locks.
                lock (lRequestQueue)
                {
                    if (lRequestQueue.Count < lMaxRequestQueueEntries)
                    {
                        // Add the wait callback to the work queue. 
                        lRequestQueue.Enqueue(pRequest);
                        // Wakes the worker at once instead of after its 100 ms pause.
                        mAutoEvent.Set();
                    }
                    else
                    {
                        lFaultFlag = true;
                    }
                }
                // The fault is recorded outside the lock and the rejected request is discarded;
                // FaultRecorder must be set before a queue can fill.
                if (lFaultFlag)
                {
                    string lQueueName = Resources.SndQueueFull;
                    if (pRequest.Direction == LvDataRequest.LvDirection.RECEIVE)
                    {
                        lQueueName = Resources.RcvQueueFull;
                    }
                    FaultRecorder.AddFault(this,
                                           (int) LvTagFault.Faults.LvErrorRequestQueueFull,
                                           DateTime.Now,
                                           SrvName,
                                           lQueueName);
                }
            }
		}

		/// <summary>
		/// let the DoWork() loop break
		/// </summary>
		internal void Stop()
		{
			bStopRequesting = true;
		    mAutoEvent.Set();
		}

        /// <summary>
        /// starts dowork loop
        /// </summary>
        internal void Start()
        {
            lock (mAutoEvent)
            {
                // A worker that has not yet seen the stop flag goes on, so only one calls
                // HandleRequest. The event passed as state is the one QueueRequest and Stop signal.
                if (!bWorkerRunning)
                {
                    bWorkerRunning = true;
                    ThreadPool.QueueUserWorkItem(DoWork, mAutoEvent);
                }
                bStopRequesting = false;
            }
        }

        /// <summary>
        /// true when the worker is to leave its loop; it then no longer counts as running
        /// </summary>
        private bool StopWorker()
        {
            lock (mAutoEvent)
            {
                bWorkerRunning = !bStopRequesting;
                return bStopRequesting;
            }
        }
		/// <summary>
		/// Thread-Pool function waits for Rcv or Snd-Requests
		///   1. Take request from send request queue
		///   2. Take request from receive request queue
		/// </summary>
		/// <param name="pStateInfo">stateInfo is an AutoResetEvent</param>
		internal void DoWork(Object pStateInfo)
		{
			// Each pass handles at most one write and one read, then waits up to 100 ms; without
			// new signals a backlog drains at about one of each per 100 ms.
			while(!StopWorker())
			{
				// Exceptions are swallowed so the loop survives a failing request; a throw while
				// writing skips the read for that pass.
				try
				{
					LvDataRequest lReadRequestObj = null;

                    //write requests take precedence because they are performed by the slave immediately. 
                    //In the most cases the write request wont get an answer. This may result in a response timeout
                    LvDataRequest lWriteRequestObj = null;
			        lock(mSndRequestQueue)
				    {
					    // process pending write requests first
                        if (mSndRequestQueue.Count > 0)
                        {
                            lWriteRequestObj = mSndRequestQueue.Dequeue();
                        }
				    }
			        if(lWriteRequestObj != null)
			        {
			            HandleRequest(lWriteRequestObj);
			        }

					// process receive requests in order
					lock(mRcvRequestQueue)
					{
						if(mRcvRequestQueue.Count > 0)
						{
							lReadRequestObj = mRcvRequestQueue.Dequeue();
						}
					}
                    if(lReadRequestObj != null)
                    {
                        // if request has passed the Request-Queue to slow we remove it
                        // this could happend if we are not able to lock mRcvRequestQueue 
                        if ((DateTime.Now.Ticks - lReadRequestObj.RequestedTimestamp) / TimeSpan.TicksPerMillisecond <= 120000L) //2 Min
                        {
                            // Receive requests queued more than 120000 ms ago are discarded
                            // unhandled, so RequestHandled is never called for them; e.g. one
                            // dequeued 121 s after queuing is skipped.
                            HandleRequest(lReadRequestObj);
                        }
                    }
				}
				catch(Exception)
				{
					//catch exception and ignore
				}
				// wait for 100ms
				((AutoResetEvent)pStateInfo).WaitOne(100, false);
			}
		}

		#endregion

		#region public events
		/// <summary>
		/// gets or sets maximum queue entries
		/// </summary>
		/// <value>maximim queue entries</value>
		public int MaxRequestQueueEntries
		{
			get
			{
				return mMaxRequestQueueEntries;
			}
			set
			{
				mMaxRequestQueueEntries = value;
			}
		}

		/// <summary>
		/// gets or sets the mBasePath
		/// </summary>
		/// <value>The base path.</value>
		public string BasePath
		{
			get;
            set;
		}

	    /// <summary>
	    /// gets or sets the Initialized property, which signals a initialized-State
	    /// </summary>
	    /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
	    public bool Initialized
	    {
	        // Must be true before QueueRequest accepts any request; the scheduler also checks it
	        // before queuing reads.
	        get;
	        set;
	    }

		/// <summary>
		/// gets or sets "NetIPaddress:Port"
		/// </summary>
		/// <value>The init string.</value>
		public string InitString
		{
			get;
            set;
		}
		#endregion
    }
}
