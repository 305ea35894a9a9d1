using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// AnimateEventArgs
    /// </summary>
    public class AnimateEventArgs : EventArgs
    {
        private int mFrameCount;
        private int mActiveFrame;
        private Thread mThread;
        private Image mImage;

        /// <summary>
        /// Handlers run on the WorkerThread, not on the UI thread that adds them.
        /// </summary>
        private List<EventHandler> mHandlers = new List<EventHandler>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pImage">Image to animate</param>
        public AnimateEventArgs(Image pImage)
        {
            mImage = pImage;
            // Frames are counted along the time dimension, and GetNextFrame cycles from 0 to
            // mFrameCount - 1.
            mFrameCount = pImage.GetFrameCount(System.Drawing.Imaging.FrameDimension.Time);
        }

        /// <summary>
        /// The live list is returned, so callers add and remove handlers on it directly, under a
        /// lock on the list once the WorkerThread runs.
        /// </summary>
        public List<EventHandler> EventHandlers
        {
            get
            {
                return mHandlers;
            }
        }       

        public Image Img
        {
            get
            {
                return mImage;
            }
        }

        public Thread RunThread
        {
            get
            {
                return mThread;
            }
            set
            {
                mThread = value;
            }
        }

        /// <summary>
        /// Gets the number of the next active frame
        /// </summary>
        /// <returns>Number of Frame</returns>
        public int GetNextFrame()
        {
            // Wraps after the last frame. With three frames, successive calls return 1, 2, 0, 1. A
            // single-frame image always returns 0.
            if (mActiveFrame < mFrameCount - 1)
            {
                mActiveFrame++;
            }
            else
            {
                mActiveFrame = 0;
            }
            
            return mActiveFrame;
        }
    }

    /// <summary>
    /// Worker Thread to animate gif bitmaps
    /// </summary>
    internal class WorkerThread
    {
        private AnimateEventArgs animateEventArgs;
        /// <summary>
        /// One sleep interval in milliseconds per tick, used in order and repeated. It must hold at
        /// least one entry.
        /// </summary>
        private int[] delay;

        public WorkerThread(AnimateEventArgs aniEvtArgs, int[] delay)
        {
            animateEventArgs = aniEvtArgs;
            this.delay = delay;
        }

        public void LoopHandler()
        {
            try
            {
                Int32 i = 0;
                while (true)
                {
                    // Sleeps before each tick, so the first handler call comes after delay[0].
                    Thread.Sleep(delay[i++]);

                    EventHandler[] handlers;
                    lock (animateEventArgs.EventHandlers)
                    {
                        handlers = animateEventArgs.EventHandlers.ToArray();
                    }
                    foreach (EventHandler handler in handlers)
                    {
                        // Sender is always null, and every handler gets the same shared args.
                        handler(null, animateEventArgs);
                    }
                    if (i == delay.Length)
                    {
                        i = 0;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Aborting the thread is how the loop stops. ResetAbort lets the thread end
                // without rethrowing.
                Thread.ResetAbort();
            }
        }
    }
}
