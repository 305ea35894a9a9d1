/*
 * Connects the logiVis server to a target through a driver object created at run time from a type
 * name or COM ProgID, and serves tag reads and writes through it. Initialize must run first: it
 * creates the driver, connects it to the target named in InitString and sets the connected flag.
 * HandleRequest writes or reads each tag through the driver's LCIResourceCommunication3 interface,
 * and Terminate disconnects and releases the driver. The flag and every driver call share one
 * lock, so a disconnect cannot run in the middle of a read or write.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using vellaro.logiVis.Common;
using vellaro.logiVis.Model;
using vellaro.logiVis.Comm;

namespace vellaro.logiVis.LvSrvPlugin {
    public class LCITargetCommDriver : LvSrvConnection {

        #region Instanzvariablen
        //Driver
        private LCITargetComm.LCIResourceCommunication mTargetCommDriver = null;
        /// <summary>
        /// Guards mDriverConnected and all driver calls made in HandleRequest and Terminate.
        /// </summary>
        private object mDriverConnectedLock = new object();
        private bool mDriverConnected = false;
        #endregion

        #region Erforderliche Methoden
        /// <summary>
        /// Returns null for every fault, so no localized text is produced here.
        /// </summary>
        public override string GetErrorMsg(LvTagFault pFault, CultureInfo pCulture) {
            return null;
        }

        public override void Initialize() {
            mTargetCommDriver = null;

            string[] lInitSplit = InitString.Split('|');

            // InitString must be "ProgID|target", e.g. "A|B" splits into 2 parts. Any other part
            // count raises PluginInitInitStringError. The ProgID may also be a managed type name.
            if (lInitSplit.Length == 2) {
                //Treiber erzeugen
                Type lDriverType;
                object lDriverInstance;

                // Creation and connection are in separate try blocks so the error code tells them
                // apart: PluginInitComInstError carries the ProgID, PluginInitCommDrvConnectError the target.
                try {
                    // Type.GetType is tried first, and the string is looked up as a COM ProgID
                    // only when that returns null.
                    lDriverType = Type.GetType(lInitSplit[0]) ?? Type.GetTypeFromProgID(lInitSplit[0]);
                    lDriverInstance = Activator.CreateInstance(lDriverType);
                } catch (Exception ex) {
                    LvException lvex = new LvException(lInitSplit[0]);
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitComInstError;
                    throw lvex;
                }

                try {
                    mTargetCommDriver = lDriverInstance as LCITargetComm.LCIResourceCommunication;
                    mTargetCommDriver.Connect(lInitSplit[1]);
                    // The flag is set only after Connect returns, so a failing Connect leaves it
                    // false and HandleRequest skips the driver.
                    lock (mDriverConnectedLock) {
                        mDriverConnected = true;
                    }
                } catch (Exception ex) {
                    LvException lvex = new LvException(lInitSplit[1]);
                    lvex.DataDict["LvCommError"] = LvCommError.PluginInitCommDrvConnectError;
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
                    mTargetCommDriver.Disconnect();
                    // For a COM driver the runtime wrapper is released explicitly, so the
                    // reference does not wait for garbage collection.
                    if (Marshal.IsComObject(mTargetCommDriver)) Marshal.ReleaseComObject(mTargetCommDriver);
                    mDriverConnected = false;
                }
                mTargetCommDriver = null;
            } catch (Exception ex) {
                LvException lvex = new LvException(ex.Message);
                lvex.DataDict["LvCommError"] = LvCommError.PluginTerminationError;
            }
        }

        public override void HandleRequest(LvDataRequest pRequest) {
            //PostDataRequest
            if (pRequest.Direction == LvDataRequest.LvDirection.SEND) {
                // While the flag is false, a tag is skipped without a fault. A failing SetValue
                // records PluginTagWriteError with the tag name and value, and the loop goes on
                // with the next tag.
                foreach (LvTag tag in pRequest.Tags) {
                    try {
                        lock (mDriverConnectedLock) {
                            if (this.mDriverConnected) {
                                ((mTargetCommDriver as LCITargetComm.LCIResourceCommunication3)).SetValue(tag.TagName, tag.ValueRaw);
                            }
                        }
                    } catch (Exception ex) {
                        LvException lvex = new LvException(ex.Message);
                        lvex.DataDict["LvCommError"] = LvCommError.PluginTagWriteError;
                        this.FaultRecorder.AddFault(this, (int)LvCommError.PluginTagWriteError, DateTime.Now, tag.TagName, tag.ValueRaw, lvex.Message);
                    }
                }
            }

            //ReadDataRequest
            if (pRequest.Direction == LvDataRequest.LvDirection.RECEIVE) {
                // Each tag gets Good after a successful GetValue, or Bad with a LvErrorNoResponse
                // fault when the read throws; one failing tag does not stop the loop.
                int tagCount = pRequest.Tags.Count;

                for (int i = 0; i < tagCount; i++) {
                    string tagName = pRequest.Tags[i].TagName;
                    try {
                        lock (mDriverConnectedLock) {
                            if (this.mDriverConnected) {
                                pRequest.Tags[i].ValueRaw = ((mTargetCommDriver as LCITargetComm.LCIResourceCommunication3)).GetValue(tagName);
                            } else {
                                // Finding the driver disconnected ends the whole request. This tag
                                // turns Bad, the later tags keep their previous values and
                                // quality, and RequestHandled is called here so it still runs
                                // exactly once.
                                this.FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorInvalidTagID, DateTime.Now, tagName);
                                pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
                                RequestHandled(pRequest);
                                return;
                            }
                        }
                        pRequest.Tags[i].TagQuality = LvTag.Quality.Good;
                    } catch {
                        this.FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorNoResponse, DateTime.Now, tagName);
                        pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
                    }
                }
            }

            // Reached for SEND, for a completed RECEIVE and for any other direction, so each call
            // hands the request back once.
            RequestHandled(pRequest);

        }
        #endregion

    }

}
