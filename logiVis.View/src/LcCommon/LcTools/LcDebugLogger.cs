using System;
using System.Diagnostics;

namespace vellaro.LcCommon.LcTools
{
    #region Debug logging

    /// <summary>
    /// Singleton class for debug logging.
    /// </summary>
    public sealed class LcDebugLogger : ILogging
    {
        /// <summary>
        /// Guards only the creation of the single instance and the level update in Instance; the
        /// Log methods take no lock.
        /// </summary>
        private static readonly object mObjectlockCheck = new object();
        private static LcDebugLogger mInstance = null;
        private int mLoggingLevel;

        /// <summary>
        /// Returns the one shared instance and creates it on the first call. Every call overwrites
        /// the level, so the most recent caller's mask applies to everyone holding the instance.
        /// </summary>
        public static LcDebugLogger Instance(int pLoggingLevel)
        {
            lock (mObjectlockCheck)
            {
                if (mInstance == null)
                {
                    mInstance = new LcDebugLogger();
                }
                // A bit mask built from LcLogging.Level, e.g. Error|Warning = 0x8|0x4 = 0xC.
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
            // Filtering runs as in the other loggers, so a null pSeverity throws here too. Entries
            // that pass are dropped and nothing is written anywhere.
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // we simply do nothing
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
            // pException is never read, so null is accepted here.
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // we simply do nothing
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
            // The format and its arguments are never evaluated, so a bad pFormat does not throw
            // here.
            if (!LcLogging.GetValidSeverity(mLoggingLevel, pSeverity, out lSeverity))
                return;
            // we simply do nothing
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
            // we simply do nothing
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
            // we simply do nothing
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
            // we simply do nothing
        }
    }

    #endregion
}
