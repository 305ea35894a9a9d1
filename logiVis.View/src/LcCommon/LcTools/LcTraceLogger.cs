using System;
using System.Diagnostics;

namespace vellaro.LcCommon.LcTools
{
    #region Windows Trace logging

    /// <summary>
    /// Singleton class for Windows Trace logging.
    /// </summary>
    public sealed class LcTraceLogger : ILogging
    {
        /// <summary>
        /// Guards only creation and the level update in Instance; the Log methods take no lock.
        /// </summary>
        private static readonly object mObjectlockCheck = new object();
        private static LcTraceLogger mInstance = null;
        private int mLoggingLevel;

        /// <summary>
        /// Returns the shared instance and creates it on the first call. Each call overwrites the
        /// level, so the last caller's mask applies wherever the instance is held.
        /// </summary>
        public static LcTraceLogger Instance(int pLoggingLevel)
        {
            lock (mObjectlockCheck)
            {
                if (mInstance == null)
                {
                    // Written only once, when the instance is created.
                    Trace.WriteLine("vellaro.LcCommon.LcTools.LcTraceLogger: Creating singleton instance.");
                    mInstance = new LcTraceLogger();
                }
                mInstance.mLoggingLevel = pLoggingLevel;
                return mInstance;
            }
        }

        /// <summary>
        /// Log fomatted message entry.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pMessage">Entry message</param>
        public void Log(string pSender, string pSeverity, object pMessage)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // Trace.WriteLine writes to every listener in Trace.Listeners.
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pMessage) );
        }

        /// <summary>
        /// Log fomatted message entry with exception.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pMessage">Formatted entry message</param>
        /// <param name="pException">Exception.</param>
        public void Log(string pSender, string pSeverity, object pMessage, Exception pException)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // pException must not be null, since its Message is read while the entry is built. The
            // text becomes "message (exception message)".
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pMessage + " (" + pException.Message + ")" ) );
        }

        /// <summary>
        /// Log fomatted message entry.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pFormat">Entry format string</param>
        /// <param name="pArg1">Entry format argument 1.</param>
        public void Log(string pSender, string pSeverity, string pFormat, object pArg1)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // A FormatException from a bad pFormat or too few arguments reaches the caller;
            // nothing here catches it.
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1 ) );
        }

        /// <summary>
        /// Log fomatted message entry.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pFormat">Entry format string</param>
        /// <param name="pArg1">Entry format argument 1.</param>
        /// <param name="pArg2">Entry format argument 2.</param>
        public void Log(string pSender, string pSeverity, string pFormat, object pArg1, object pArg2)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1, pArg2 ) );
        }

        /// <summary>
        /// Log fomatted message entry.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pFormat">Entry format string</param>
        /// <param name="pArg1">Entry format argument 1.</param>
        /// <param name="pArg2">Entry format argument 2.</param>
        /// <param name="pArg3">Entry format argument 3.</param>
        public void Log(string pSender, string pSeverity, string pFormat, object pArg1, object pArg2, object pArg3)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1, pArg2, pArg3 ) );
        }

        /// <summary>
        /// Log fomatted message entry.
        /// </summary>
        /// <param name="pSender">Name of sender of enry.</param>
        /// <param name="pSeverity">Severity of entry.</param>
        /// <param name="pFormat">Entry format string</param>
        /// <param name="pArgs">Entry format argument 1, 2, 3, etc.</param>
        public void Log(string pSender, string pSeverity, string pFormat, params object[] pArgs)
        {
            string lSeverity;
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            Trace.WriteLine( LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArgs ) );
        }
    }

    #endregion
}
