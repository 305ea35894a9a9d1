// Stand-in for AForge.Video.MJPEGStream of the AForge.NET video library (no registry serves it; the
// rest of AForge.Video lives in logiVis.ControlLib, which compiles this file in). Only the members
// WebCamIndicator uses, written from that caller: it reads an MJPEG stream over HTTP (one response of
// type multipart/x-mixed-replace whose parts are JPEG images) on its own background thread and raises
// NewFrame for every image. Login/Password go out as Basic credentials. Start returns at once. Stop
// may be called from inside a NewFrame handler: it then only signals the reader, which ends once the
// handler has returned. A failed or broken connection ends the reader; it is not retried.
namespace AForge.Video
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;

    public class MJPEGStream
    {
        private const int BufferSize = 512 * 1024;
        private static readonly byte[] JpegStart = new byte[] { 0xFF, 0xD8, 0xFF };

        private string mSource;
        private string mLogin;
        private string mPassword;
        private readonly object mSync = new object();
        private Thread mThread;
        private Thread mStoppedThread;
        private int mStopping;
        private ManualResetEvent mStopEvent;
        private HttpWebRequest mRequest;

        public event NewFrameEventHandler NewFrame;

        public MJPEGStream(string pSource)
        {
            mSource = pSource;
        }

        public string Login
        {
            get { return mLogin; }
            set { mLogin = value; }
        }

        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }

        /// <summary>
        /// Starts a reader thread with a new connection unless one is running already or a Stop is
        /// waiting for the readers (a NewFrame handler's Start then starts nothing).
        /// </summary>
        public void Start()
        {
            lock (mSync)
            {
                if ((mThread != null && mThread.IsAlive) || mStopping > 0)
                {
                    return;
                }
                // Each reader has its own stop event, so a reader that was stopped from its own
                // NewFrame handler keeps its signal when Start runs again inside that handler.
                ManualResetEvent lStopEvent = new ManualResetEvent(false);
                mStopEvent = lStopEvent;
                mThread = new Thread(delegate () { WorkerThread(lStopEvent); });
                mThread.IsBackground = true;
                mThread.Name = "MJPEGStream";
                mThread.Start();
            }
        }

        /// <summary>
        /// Signals the reader to end and breaks off its connection. Called from a NewFrame
        /// handler, it returns at once and the reader ends after the handler. Called from any
        /// other thread, it waits until the reader and one that stopped itself have ended.
        /// </summary>
        public void Stop()
        {
            Thread lThread;
            Thread lStoppedThread;
            lock (mSync)
            {
                if (mThread != null)
                {
                    mStopEvent.Set();
                    if (mRequest != null)
                    {
                        mRequest.Abort();
                        mRequest = null;
                    }
                }
                lThread = mThread;
                mThread = null;
                if (lThread == Thread.CurrentThread)
                {
                    mStoppedThread = lThread;
                    return;
                }
                lStoppedThread = mStoppedThread;
                mStoppedThread = null;
                mStopping++;
            }
            if (lThread != null)
            {
                lThread.Join();
            }
            if (lStoppedThread != null && lStoppedThread != Thread.CurrentThread)
            {
                lStoppedThread.Join();
            }
            lock (mSync)
            {
                mStopping--;
            }
        }

        private void WorkerThread(ManualResetEvent pStopEvent)
        {
            try
            {
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(mSource);
                if (!string.IsNullOrEmpty(mLogin))
                {
                    lRequest.Headers[HttpRequestHeader.Authorization] = "Basic " +
                        Convert.ToBase64String(Encoding.UTF8.GetBytes(mLogin + ":" + mPassword));
                }
                lock (mSync)
                {
                    if (pStopEvent.WaitOne(0))
                    {
                        return;
                    }
                    mRequest = lRequest;
                }
                using (WebResponse lResponse = lRequest.GetResponse())
                using (Stream lStream = lResponse.GetResponseStream())
                {
                    ReadFrames(lStream, GetBoundary(lResponse.ContentType), pStopEvent);
                }
            }
            catch (Exception)
            {
                // Refused, broken or aborted connection, bad content or a failing handler: the
                // reader ends.
            }
        }

        /// <summary>
        /// The boundary parameter of a multipart/x-mixed-replace content type, as bytes. Some
        /// cameras put the leading "--" into the parameter, others only into the body: the text
        /// as given is found in both.
        /// </summary>
        private static byte[] GetBoundary(string pContentType)
        {
            string lType = pContentType ?? "";
            int lIndex = lType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (!lType.StartsWith("multipart/x-mixed-replace", StringComparison.OrdinalIgnoreCase) || lIndex < 0)
            {
                throw new InvalidDataException("Not an MJPEG stream: " + pContentType);
            }
            string lBoundary = lType.Substring(lIndex + "boundary=".Length).Split(';')[0].Trim().Trim('"');
            if (lBoundary.Length == 0)
            {
                throw new InvalidDataException("Empty MJPEG boundary: " + pContentType);
            }
            return Encoding.ASCII.GetBytes(lBoundary);
        }

        /// <summary>
        /// Reads the body and raises NewFrame for each image: an image starts with the JPEG start
        /// marker after a part's headers and ends where the next boundary starts.
        /// </summary>
        private void ReadFrames(Stream pStream, byte[] pBoundary, ManualResetEvent pStopEvent)
        {
            byte[] lBuffer = new byte[BufferSize];
            int lTotal = 0;
            while (!pStopEvent.WaitOne(0))
            {
                if (lTotal == lBuffer.Length)
                {
                    Array.Resize(ref lBuffer, lBuffer.Length * 2);
                }
                int lRead = pStream.Read(lBuffer, lTotal, lBuffer.Length - lTotal);
                if (lRead == 0)
                {
                    throw new EndOfStreamException("MJPEG stream ended");
                }
                lTotal += lRead;

                int lStart;
                int lEnd;
                while ((lStart = ByteArrayUtils.Find(lBuffer, JpegStart, 0, lTotal)) >= 0 &&
                       (lEnd = ByteArrayUtils.Find(lBuffer, pBoundary, lStart, lTotal - lStart)) >= 0)
                {
                    byte[] lFrame = new byte[lEnd - lStart];
                    Array.Copy(lBuffer, lStart, lFrame, 0, lFrame.Length);
                    // Bytes before the boundary (line break, "--") trail the image's end marker;
                    // the decoder ignores them.
                    using (Bitmap lBitmap = new Bitmap(new MemoryStream(lFrame)))
                    {
                        NewFrameEventHandler lHandler = NewFrame;
                        if (lHandler != null && !pStopEvent.WaitOne(0))
                        {
                            lHandler(this, new NewFrameEventArgs(lBitmap));
                        }
                    }
                    Array.Copy(lBuffer, lEnd, lBuffer, 0, lTotal - lEnd);
                    lTotal -= lEnd;
                }
            }
        }
    }
}
