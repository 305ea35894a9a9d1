using System;
using System.Collections.Generic;


namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Exception with customizable data collection
    /// </summary>
    public class LvException : Exception
    {
        /// <summary>
        /// Dictionary to store additional expception data
        /// </summary>
        private Dictionary<String, Object> mDataDictionary = new Dictionary<string, object>();

        /// <summary>
        /// Constructor
        /// </summary>
        public LvException() : base()
        { 
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMessage">Exception message</param>
        public LvException(String pMessage) : base(pMessage)
        { 
        }
        
        /// <summary>
        /// Returns the dictionary
        /// </summary>
        public Dictionary<String, Object> DataDict
        {
            // Separate from the inherited Exception.Data, so entries added here are not visible
            // through Data. It is created with the instance, so it is never null.
            get
            {
                return this.mDataDictionary;
            }
        }
    }
}
