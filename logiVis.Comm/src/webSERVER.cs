/*
 * A connection plugin that reads and writes tag values through the SOAP runtime service.
 * Initialize splits the init string into the service URL and a target name, and the SOAP client is
 * created on the first HandleRequest and reused after that. Read requests send all tag names in
 * one GetValues call and map the results back to tags by position, setting each tag's value and
 * quality and collecting the problems into aggregated fault records. Write requests send one
 * WriteString per tag, and a failing tag is recorded without stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using vellaro.logiVis.Model;
using vellaro.logiVis.Common;
using vellaro.logiVis.Comm.localhost;

namespace vellaro.logiVis.Comm
{
    class webSERVER : LvSrvConnection
    {
        /// <summary>
        /// Service endpoint taken from the first part of the init string.
        /// </summary>
        private string mURL;
        /// <summary>
        /// Target name sent as the first argument of every service call.
        /// </summary>
        private string mRTS;
        /// <summary>
        /// Created lazily in HandleRequest, so Initialize must have set mURL before the first
        /// request.
        /// </summary>
        private HTTPDRTSComm mComm;

        #region LvSrvConnection Members

        public override void Initialize()
        {
            // Exactly two comma-separated parts are required: "A,B" gives mURL "A" and mRTS "B",
            // while "A" or "A,B,C" throws, so the URL itself cannot contain a comma.
            String[] cmdArray = this.InitString.Split(',');
            if (cmdArray.Length == 2)
            {
                mURL = cmdArray[0];
                mRTS = cmdArray[1];
                this.Initialized = true;
            }
            else
            {
                LvException lvcom = new LvException(this.InitString);
                // The error code travels in DataDict so handlers can tell an init-string fault
                // apart from other LvExceptions.
                lvcom.DataDict["LvCommError"] = LvCommError.PluginInitInitStringError;
                throw lvcom;
            }
        }
        public override void Terminate()
        {
        }
        public override void HandleRequest(LvDataRequest pRequest)
        {
            // If setup throws, the fault is recorded and the request is dropped without
            // RequestHandled being called.
            if (this.mComm == null)
            {
                try
                {
                    mComm = new HTTPDRTSComm();

                    // Set Web Services Url
                    mComm.Url = mURL;
                    // The 5000 ms timeout bounds each blocking SOAP call.
                    mComm.RequestEncoding = System.Text.Encoding.ASCII;
                    mComm.Timeout = 5000;
                }
                catch (Exception ex)
                {
                    this.FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorUndefined, DateTime.Now, ex.Message);
                    return;
                }
            }
            // Only reads are confirmed through RequestHandled; writes return without it.
            if (pRequest.Direction == LvDataRequest.LvDirection.RECEIVE)
            {
                this.GetValues(mComm, pRequest);
                this.RequestHandled(pRequest);
            }
            else
                this.SetValues(mComm, pRequest);
        }
        public override string GetErrorMsg(LvTagFault pFault, System.Globalization.CultureInfo pCulture)
        {
            // No plugin-specific message text is given, so null is returned for every fault.
            return null;
        }
        #endregion
        private void GetValues(HTTPDRTSComm pComm, LvDataRequest pRequest)
        {
            // Each ".." becomes "." before sending, and matches do not overlap, so "A..B" becomes
            // "A.B" and "A...B" becomes "A..B".
            String[] lTagNames = new String[pRequest.Tags.Count];
            for (int i = 0; i < pRequest.Tags.Count; i++)
                lTagNames[i] = pRequest.Tags[i].TagName.Replace("..", ".");

            RTSData[] results = null;
            bool noResult = false;
            try
            {
                results = pComm.GetValues(mRTS, lTagNames);
                // A null response is thrown into the catch below so that it takes the same
                // no-response path as a transport failure.
                if (results == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // Because string[] converts to object[], lTagNames itself becomes the params
                // array, so each name is a separate fault argument.
                this.FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorNoResponse, DateTime.Now, lTagNames);
                noResult = true;
            }

            List<object> conversionFault = new List<object>();
            List<object> faultyTags = new List<object>();

            // results[i] is assumed to belong to Tags[i]; with 3 tags and 2 results, the third tag
            // gets a null value and Bad quality.
            for (int i = 0; i < pRequest.Tags.Count; i++)
            {
                if (!noResult)
                {
                    if (results != null && results.Length > i)
                    {
						try
						{
							// The generic conversion runs first, and string types may then have
							// their raw text replaced.
							pRequest.Tags[i].ValueRaw = LvTagBase.ConvertValue(results[i].iValue, pRequest.Tags[i].TagType);
                            if (pRequest.Tags[i].TagType == LvTagBase.LvValueType.STRING || pRequest.Tags[i].TagType == LvTagBase.LvValueType.ARRAYSTRING)
                            {
                                String s = results[i].iValue as String;
                                // Strips one pair of surrounding quotes, so the text "\"abc\"" is
                                // stored as abc.
                                if (!String.IsNullOrEmpty(s) && s.StartsWith("\"") && s.EndsWith("\""))
                                    pRequest.Tags[i].ValueRaw = s.Substring(1, s.Length - 2);
                            }
							// A null ValueRaw makes ToString throw, which lands in the catch below
							// and is reported as a conversion fault, not here.
							if (results[i].iValue == null || String.IsNullOrEmpty(pRequest.Tags[i].ValueRaw.ToString()))
							{
								pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
								// Each faulty tag adds a triple of name, type and raw value, so
								// the fault arguments come in groups of three.
								faultyTags.Add(pRequest.Tags[i].TagName);
                                faultyTags.Add(pRequest.Tags[i].TagType);
                                faultyTags.Add(results[i].iValue);
							}
							else 
							{
								pRequest.Tags[i].TagQuality = LvTag.Quality.Good;
							}
						}
						catch
						{
							// Conversion failures use the same triple layout as faultyTags but go
							// into a separate fault record.
							pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
							conversionFault.Add(pRequest.Tags[i].TagName);
                            conversionFault.Add(pRequest.Tags[i].TagType);
                            conversionFault.Add(results[i].iValue);
						}
                    }
                    else
                    {
                        pRequest.Tags[i].ValueRaw = null;
                        pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
                    }
                }
                else
                {
                    pRequest.Tags[i].ValueRaw = null;
                    pRequest.Tags[i].TagQuality = LvTag.Quality.Bad;
                }
            }
            // Each category produces at most one fault per call, covering every affected tag
            // together.
            if (faultyTags.Count > 0)
                this.FaultRecorder.AddFault(this, (int)LvTagFault.Faults.LvErrorConversion, DateTime.Now, faultyTags.ToArray());
            if (conversionFault.Count > 0)
                this.FaultRecorder.AddFault(this, 1000, DateTime.Now, conversionFault.ToArray());
        }

        private void SetValues(HTTPDRTSComm pComm, LvDataRequest pRequest)
        {
            // Tags are written one at a time, so a failure on one tag does not stop the writes
            // that follow.
            foreach (LvTag tag in pRequest.Tags)
            {
                short result = 0;
                try
                {
                    // The invariant culture keeps '.' as the decimal separator (1.5 becomes "1.5",
                    // never "1,5"); a null ValueRaw becomes an empty string.
                    String val = Convert.ToString(tag.ValueRaw, CultureInfo.InvariantCulture);
                    if ((tag.TagType == LvTagBase.LvValueType.BOOL) || (tag.TagType == LvTagBase.LvValueType.ARRAYBOOL) || (tag.TagType == LvTagBase.LvValueType.DATE))
                    {
                        // Boolean true converts to "True", which is sent as "TRUE".
                        val = val.ToUpper();
                    }
                    if (LvTagBase.IsNumericType(tag.TagType))
                    {
                        // Lower-casing turns exponent forms such as "1E+20" into "1e+20".
                        val = val.ToLower();
                    }
                    result = pComm.WriteString(mRTS, tag.TagName.Replace("..", "."), val);
                }
                catch
                {
                    // result is still 0 here, because it is assigned only after WriteString
                    // returns and nothing after that assignment can throw.
                    this.FaultRecorder.AddFault(this, 1001, DateTime.Now, tag.TagName, tag.ValueRaw, result);
                }
            }
        }
    }
}
