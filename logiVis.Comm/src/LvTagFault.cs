using System;
using vellaro.logiVis.Comm.Properties;

namespace vellaro.logiVis.Comm
{
    /// <summary>
    /// LvTagFault class provides the default LogiVis engine fault codes.
    /// It holds the fault code, the time stamp, the id of the generating plugin
    /// and optional fault parameters.
    /// </summary>
    public class LvTagFault
    {
        //
        // local enum type to
        // specify LogiVis general
        // faults
        //

        #region Faults enumeration
        public enum Faults 
     	{
			/// <summary>
			/// Codes start at 1 and follow in order; they are cast to int and stored as Code, so
			/// reordering changes the recorded numbers.
			/// </summary>
			LvErrorUndefined = 1,			//"Undefined Error"
			LvErrorNoResponse,				//"Can't Read Value From PLC"
			LvErrorInvalidTagID,			//"Invalid Tag Id"
			LvErrorConversion,				//"Can't convert Value From PLC"
			LvErrorRequestQueueFull			//"Request queue is full"
	    };
        #endregion

        #region private and protected member variables
        /// <summary>
        /// the numeric fault code
        /// </summary>
        private int mCode;

        /// <summary>
        /// time of fault recording
        /// </summary>
        private DateTime mTimestamp;

        /// <summary>
        /// id of the plugin generating the fault
        /// </summary>
        private string mPluginID;

        /// <summary>
        /// optional parameters to the fault
        /// </summary>
        private object[] mParams;
        #endregion

		#region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:logiVis.Comm.LvTagFault"/> class.
        /// Default constructor
        /// </summary>
        /// <param name="pCode">tag fault code</param>
        /// <param name="pTimestamp">Time stamp of the tag fault</param>
        /// <param name="pParams">optional fault parameters</param>
        /// <param name="pPluginID">ID of the plugin which generates the fault</param>
	    public LvTagFault(int pCode, DateTime pTimestamp, string pPluginID, params object[] pParams)
	    {
		    mCode = pCode;
		    mTimestamp = pTimestamp;
		    // With no extra arguments this is an empty array; it is null only when null is passed
		    // explicitly.
		    mParams = pParams;
            mPluginID = pPluginID;
	    }
		#endregion

		#region public methods

        /// <summary>
        /// allows to get optional parameters
        /// </summary>
        /// <value>Optional fault parameters</value>
		public object[]	Params
		{
			get
			{
				return mParams;
			}
		}

        /// <summary>
        /// allows to get the fault code
        /// </summary>
        /// <value>fault code</value>
		public int Code
		{
			get
			{
				return mCode;
			}
		}

        /// <summary>
        /// contains the PluginID of the plugin which generates this fault
        /// </summary>
        /// <value>ID of the plugin</value>
        public string PluginID
        {
            get
            {
                return mPluginID;
            }
        }

        /// <summary>
        /// a timestamp when the fault was generated
        /// </summary>
        /// <value>Time stamp when fault was generated</value>
        public DateTime Timestamp
        {
            get
            {
                return mTimestamp;
            }
        }

        /// <summary>
        /// converts the tag fault to text
        /// </summary>
        /// <returns>text of the fault</returns>
        public override string ToString()
        {
            // The code is right-aligned in six characters, then a tab and the timestamp in current
            // culture format; e.g. code 5 gives "     5" before the tab.
            return string.Format("{0,6}\t{1}", mCode, mTimestamp);
        }

		#endregion
	}
}
