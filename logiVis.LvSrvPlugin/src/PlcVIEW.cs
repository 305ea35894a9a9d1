/*
 * Serves logiVis tag reads and writes through an LCCommunication driver object created at run time
 * from a type name or COM ProgID. Initialize creates the driver, initializes it with "ENG",
 * connects to the target named in InitString and adds one item group, "VisTags". HandleRequest
 * looks each tag up in that group by name and adds it on first use, so the group fills with every
 * tag requested, and later requests reuse those items for WriteSync and ReadSync. Terminate
 * empties the group, removes all groups, disconnects and terminates the driver, then nulls the
 * group so later requests are handed back untouched. The connected flag and the driver calls share
 * one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using vellaro.logiVis.Common;
using vellaro.logiVis.Model;
using vellaro.logiVis.Comm;
using LCCommunication;
using System.Diagnostics;

namespace vellaro.logiVis.LvSrvPlugin {
    public class PlcVIEW : LvSrvConnection {

        #region Instanzvariablen
        //Driver
        private LCCommunication.LCICommDriver mPLCDriver = null;
        private LCCommunication.LCIItemGroup mItemGroup = null;
        /// <summary>
        /// Held around the connected flag, around every item lookup, add, read and write, and
        /// around the teardown in Terminate.
        /// </summary>
        private object mDriverConnectedLock = new object();
        private bool mDriverConnected = false;
        #endregion

        #region Required Methods
        public override string GetErrorMsg(LvTagFault pFault, CultureInfo pCulture) {
            return null;
        }

        public override void Initialize() {
            mPLCDriver = null;

            string[] lInitSplit = InitString.Split('|');

            // InitString must split into exactly two parts, "ProgID|target"; any other count
            // raises PluginInitInitStringError.
            if (lInitSplit.Length == 2) {
                //Treiber erzeugen
                Type lDriverType;
                object lDriverInstance;

                try {
                    // A managed type name is tried first, and the string is treated as a COM
                    // ProgID only when Type.GetType returns null.
                    lDriverType = Type.GetType(lInitSplit[0]) ?? Type.GetTypeFromProgID(lInitSplit[0]);
                    lDriverInstance = Activator.CreateInstance(lDriverType);
                } catch {
                    LvException lvex = new LvException(lInitSplit[0]);
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitComInstError;
                    throw lvex;
                }
                try {
                    // A driver that is not an LCICommDriver fails this cast and is reported as
                    // PluginInitCommDrvInitError with an empty message, the same code as a failing
                    // Initialize call.
                    mPLCDriver = (LCCommunication.LCICommDriver)lDriverInstance;
                    mPLCDriver.Initialize("ENG");
                } catch {
                    LvException lvex = new LvException("");
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitCommDrvInitError;
                    throw lvex;
                }

                try {
                    // Connect gets the second InitString part as the target, and the flag is set
                    // only after it returns.
                    mPLCDriver.Connect(lInitSplit[1]);
                    lock (mDriverConnectedLock) {
                        mDriverConnected = true;
                    }
                } catch {
                    LvException lvex = new LvException(lInitSplit[1]);
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitCommDrvConnectError;
                    throw lvex;
                }

                // use a group for subscription to ensure stability!
                try {
                    // HandleRequest hands requests back untouched while this group is null, so it
                    // must exist before requests arrive.
                    mItemGroup = mPLCDriver.ItemGroups.Add("VisTags");
                } catch {
                    LvException lvex = new LvException("");
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitCommDrvInitError;
                    throw lvex;
                }

                Initialized = true;

            } else {
                LvException lvex = new LvException(InitString);
                lvex.DataDict["LvCommError"] = LvCommError.PluginInitInitStringError;
                throw lvex;
            }
        }

        public override void Terminate() {
            try {
                lock (mDriverConnectedLock) {
                    Trace.WriteLine("logi.cals logi.VIS Communication Driver: Start terminating plcVIEW-Plugin: " + DateTime.Now);

                    int cntItems;
                    // The count is read once, and Remove(1) is then called that many times, e.g.
                    // three times for a group of three items.
                    if (mItemGroup != null)
                        for (cntItems = mItemGroup.Items.Count; cntItems >= 1; cntItems--)
                            mItemGroup.Items.Remove(1);

                    // Runs even when the group is null, and the disconnect follows only after all
                    // groups are removed.
                    mPLCDriver.ItemGroups.RemoveAll();
                    mPLCDriver.Disconnect();
                    mDriverConnected = false;
                    Trace.WriteLine("logi.cals logi.VIS Communication Driver: Finished terminating plcVIEW-Plugin: " + DateTime.Now);
                }

                // Called outside the lock, after the flag is already false, so requests waiting on
                // the lock find the driver disconnected.
                mPLCDriver.Terminate();
                // A null group makes later HandleRequest calls hand the request back immediately.
                mItemGroup = null;
                mPLCDriver = null;
            } catch (Exception ex) {
                // Any failure is traced and caught here, so Terminate returns normally and the
                // fields after the failing step are left unchanged.
                Trace.WriteLine("logi.cals logi.VIS Communication Driver: Error on terminating plcVIEW-Plugin: " + ex.Message);
                LvException lvex = new LvException(ex.Message);
                lvex.DataDict["LvCommError"] = LvCommError.PluginTerminationError;
            }
        }

        public override void HandleRequest(LvDataRequest pRequest) {
            // Hands the request back before any tag is touched.
            if (mItemGroup == null) { RequestHandled(pRequest); return; } // tag subscription group has been removed. CIR has been unloaded.

            //PostDataRequest
            if (pRequest.Direction == LvDataRequest.LvDirection.SEND) {
                LCCommunication.LCIItem lItem = null;

                // Items.Item throws for a name not yet in the group, and the catch then adds it,
                // so the first write to a tag subscribes it.
                foreach (LvTag tag in pRequest.Tags) {
                    try {
                        lock (mDriverConnectedLock) {
                            if (mDriverConnected)
                                lItem = mItemGroup.Items.Item(tag.TagName);
                        }
                    } catch {
                        try {
                            lock (mDriverConnectedLock) {
                                if (mDriverConnected)
                                    lItem = mItemGroup.Items.AddItem(tag.TagName);
                            }
                        } catch (Exception ex) {
                            // The driver refuses the tag: recorded as a failed write.
                            FaultRecorder.AddFault(this, (int)LvCommError.PluginTagWriteError, DateTime.Now, tag.TagName, tag.ValueRaw, ex.Message);
                            continue;
                        }
                    } // retrieve item from group
                    
                    try {
                        lock (mDriverConnectedLock) {
                            // While disconnected, nothing is written and no fault is recorded.
                            if (mDriverConnected && lItem != null) lItem.WriteSync(tag.ValueRaw);
                        }
                    } catch (Exception ex) {
                        LvException lvex = new LvException(ex.Message);
                        lvex.DataDict["LvCommError"] = LvCommError.PluginTagWriteError;
                        // A failing WriteSync records PluginTagWriteError with the tag name and
                        // value, and the loop goes on.
                        FaultRecorder.AddFault(this, (int)LvCommError.PluginTagWriteError, DateTime.Now, tag.TagName, tag.ValueRaw, lvex.Message);
                    }
                }
            }

            //ReadDataRequest
            if (pRequest.Direction == LvDataRequest.LvDirection.RECEIVE) {
                int lTagCount = pRequest.Tags.Count;
                int lTagIndex;

                LCCommunication.LCIItem lItem = null;
                for (lTagIndex = 0; lTagIndex < lTagCount; lTagIndex++) {
                    // Reset for each tag, so a failed lookup cannot reuse the previous tag's item.
                    lItem = null;

                    string lTagName = pRequest.Tags[lTagIndex].TagName;

                    // With no group, the tag gets the text "N/A" as its value and its quality is
                    // left as it was.
                    if (mItemGroup == null) { // tag subscription group has been removed. CIR has probably been unloaded.
                        pRequest.Tags[lTagIndex].ValueRaw = "N/A";

                    } else {
                        // Same lookup-then-add order as for writes; a tag added here stays in the
                        // group for later requests.
                        try {
                            lock (mDriverConnectedLock) {
                                if (mDriverConnected)
                                    lItem = mItemGroup.Items.Item(lTagName);
                            }
                        } catch {
                            try {
                                lock (mDriverConnectedLock) {
                                    if (mDriverConnected)
                                        lItem = mItemGroup.Items.AddItem(lTagName);
                                }
                            } catch {
                                // The driver refuses the tag: it turns BAD and the later tags are
                                // still read.
                                FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorInvalidTagID, DateTime.Now, lTagName);
                                pRequest.Tags[lTagIndex].TagQuality = LvTag.Quality.Bad;
                                continue;
                            }
                        } // retrieve item from group
                        
                        // Quality starts as BAD and the error as NOERROR before ReadSync fills
                        // them through its ref parameters.
                        object lValue = new object();
                        DateTime lTimestamp = new DateTime();
                        LCCommunication.LCQuality lQuality = LCCommunication.LCQuality.LCQUALITY_BAD;
                        LCCommunication.LCError lError = LCCommunication.LCError.LCERR_NOERROR;
                        try {
                            lock (mDriverConnectedLock) {
                                if (mDriverConnected && lItem != null)

                                    // use ReadSync
                                    lItem.ReadSync(ref lValue, ref lTimestamp, ref lQuality, ref lError);

                                else {
                                    // A disconnected driver or a missing item ends the whole
                                    // request. This tag turns Bad, the later tags keep their
                                    // previous values and quality, and RequestHandled runs here so
                                    // it is still called once.
                                    FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorInvalidTagID, DateTime.Now, lTagName);
                                    pRequest.Tags[lTagIndex].TagQuality = LvTag.Quality.Bad;
                                    RequestHandled(pRequest);
                                    return;
                                }
                            }
                            pRequest.Tags[lTagIndex].ValueRaw = lValue;

                            // Only LCQUALITY_BAD maps to Bad, and every other driver quality
                            // counts as Good.
                            switch (lQuality) {
                                case LCCommunication.LCQuality.LCQUALITY_BAD:
                                    pRequest.Tags[lTagIndex].TagQuality = LvTag.Quality.Bad;
                                    break;
                                default:
                                    pRequest.Tags[lTagIndex].TagQuality = LvTag.Quality.Good;
                                    break;
                            }

                            // Error faults are recorded independently of quality, so a tag can be
                            // Good and still log a fault. Errors other than these two record
                            // nothing.
                            switch (lError) {
                                case LCCommunication.LCError.LCERR_READTIMEOUT: //Timeout-Error
                                    FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorNoResponse, DateTime.Now, lTagName);
                                    break;
                                case LCCommunication.LCError.LCERR_RESULTFAIL:
                                    FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorUndefined, DateTime.Now, lTagName, lError);
                                    break;
                            }
                        } catch {
                            // An exception from ReadSync or the steps after it records
                            // LvErrorNoResponse and marks the tag Bad, and the loop goes on with
                            // the next tag.
                            FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorNoResponse, DateTime.Now, lTagName);
                            pRequest.Tags[lTagIndex].TagQuality = LvTag.Quality.Bad;
                        }
                    }
                }
            }

            // Reached unless the request was handed back earlier, so each request is handed back
            // once.
            RequestHandled(pRequest);

        }
        #endregion
    }

}
