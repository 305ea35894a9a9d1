using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace vellaro.LcCommon.LcTools
{
    #region TCP/IP logging

    /// <summary>
    /// Singleton class for TCP/IP logging (sends log entries via TCP/IP to a logging server).
    /// </summary>
    public sealed class LcTcpLogger : ILogging, IDisposable
    {
        /// <summary>
        /// Guards only creation and settings changes in Instance; sends in Log are not
        /// synchronized.
        /// </summary>
        private static readonly object mObjectlockCheck = new object();
        private static LcTcpLogger mInstance = null;
        private int mLoggingLevel;
        private TcpClient mTCPClient = null;
        private Stream mInOutStream = null;
        private string mLoggingServer;
        private int mPort;
        /// <summary>
        /// Each entry goes out as one ASCII line that ends in CR LF.
        /// </summary>
        private const string mCRLF = "\r\n";

        /// <summary>
        /// Cleared by Disconnect, a failed write and Dispose; the next Log then reconnects.
        /// </summary>
        public bool Connected { get; set; }

        /// <summary>
        /// Returns the shared instance and applies the new level, server and port. A change of
        /// server (compared case-insensitively) or of port closes the current connection. The new
        /// target is connected lazily by the next Log.
        /// </summary>
        public static LcTcpLogger Instance(int pLoggingLevel, string pLoggingServer, int pPort)
        {
            lock (mObjectlockCheck)
            {
                if (mInstance == null)
                {
                    Trace.WriteLine("vellaro.logiVis.View.LvTcpLogger: Creating singleton instance.");
                    mInstance = new LcTcpLogger();
                }
                mInstance.mLoggingLevel = pLoggingLevel;
                // check if settings have changed: disconnect if server or port differ
                bool lDiffer = false;
                // On the first call no server is stored yet, so only the port comparison against 0
                // can trigger Disconnect, which then finds no client to close.
                if (!string.IsNullOrEmpty(mInstance.mLoggingServer)
                    && mInstance.mLoggingServer.ToUpper(CultureInfo.InvariantCulture) != pLoggingServer.ToUpper(CultureInfo.InvariantCulture))
                    lDiffer = true;
                if (mInstance.mPort != pPort)
                    lDiffer = true;
                if (lDiffer)
                    mInstance.Disconnect();
                mInstance.mLoggingServer = pLoggingServer;
                mInstance.mPort = pPort;
                return mInstance;
            }
        }

        /// <summary>
        /// Log an already assembled message entry.
        /// </summary>
        /// <param name="pLogMsg">Log message</param>
        private void Log(string pLogMsg)
        {
            // Every failure here, including an unreachable server, goes only to Trace and never to
            // the caller. While the server is down, each entry tries to connect again.
            try
            {
                if (!Connected)
                    Connect();       // connect last disconnected connection
                if (Connected)
                {
                    ASCIIEncoding lASCII = new ASCIIEncoding();
                    // ASCIIEncoding turns each non-ASCII character into '?'.
                    byte[] lBuffer = lASCII.GetBytes(pLogMsg + mCRLF);
                    mInOutStream.Write(lBuffer, 0, lBuffer.Length);
                    mInOutStream.Flush();
                }
                // failures in opening or writing to TCP will be ignored
            }
            catch (Exception e)
            {
                Trace.WriteLine(ToString() + ": Error on putting log entry: " + e.Message);
                Disconnect();
            }
        }

        private void Connect()
        {
            // The TcpClient constructor resolves the host and connects synchronously, so an
            // unreachable server blocks the logging call until the attempt fails.
            mTCPClient = new TcpClient(mLoggingServer, mPort);
            mInOutStream = mTCPClient.GetStream();
            Connected = true;
        }

        private void Disconnect()
        {
            try
            {
                if (mTCPClient != null)
                {
                    mTCPClient.Close();
                    mTCPClient = null;
                }
                // throw out remmants in socket: Stream, Connect closes itself
                Connected = false;
            }
            catch (Exception e)
            {
                Trace.WriteLine(ToString() + ": Error on shutting down TCP client: " + e.Message);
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

            Log(LcLogging.GetLogMessage(pSender, lSeverity, pMessage));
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

            // pException must not be null. Its Message is read here, outside the try in the
            // private Log, so a null would throw to the caller.
            Log(LcLogging.GetLogMessage(pSender, lSeverity, pMessage + " (" + pException.Message + ")"));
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

            // A FormatException from a bad pFormat or too few arguments is raised here, before the
            // try in the private Log, and reaches the caller.
            Log(LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1 ) );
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

            Log(LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1, pArg2));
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

            Log(LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArg1, pArg2, pArg3));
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

            Log(LcLogging.GetLogMessage(pSender, lSeverity, pFormat, pArgs));
        }

        /// <summary>
        /// Closes the connection only; the static instance remains, and Instance keeps returning
        /// it.
        /// </summary>
        public void Dispose()
        {
            if (mTCPClient != null)
            {
                mTCPClient.Close();
                mTCPClient = null;
            }
            Connected = false;
        }
    }

    #endregion
}
