using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

namespace vellaro.logiVis.Common
{
    /// <summary>
    /// Animates multi-frame images (animated GIF). Each image gets one AnimateEventArgs and one
    /// WorkerThread that calls the handlers whenever a frame is due; UpdateFrames then moves the
    /// image to that frame.
    /// </summary>
    public static class ImageAnimator
    {
        // GDI+ property holding one Int32 per frame: the frame delay in 1/100 seconds
        private const int PropertyTagFrameDelay = 0x5100;
        // delay used when the image gives none (or 0)
        private const int DefaultDelay = 100;

        private static readonly object sLock = new object();
        private static readonly Dictionary<Image, ImageState> sImages = new Dictionary<Image, ImageState>();

        /// <summary>
        /// State of one animated image
        /// </summary>
        private class ImageState
        {
            public AnimateEventArgs Args;
            // The handlers of the callers; the WorkerThread calls only OnTick, so callers can be
            // added while it runs.
            public List<EventHandler> Handlers = new List<EventHandler>();
            // frame changes that are due and not yet made by UpdateFrames
            public int DueFrames;

            public void OnTick(object o, EventArgs e)
            {
                EventHandler[] lHandlers;
                lock (sLock)
                {
                    DueFrames++;
                    lHandlers = Handlers.ToArray();
                }
                foreach (EventHandler lHandler in lHandlers)
                {
                    lHandler(o, e);
                }
            }
        }

        /// <summary>
        /// Starts animating an image. The handler is called (on the animation thread, with an
        /// AnimateEventArgs) each time a new frame is due. A handler already added is not added again.
        /// </summary>
        /// <param name="pImage">Image to animate</param>
        /// <param name="pOnFrameChanged">Handler called when a frame is due</param>
        public static void Animate(Image pImage, EventHandler pOnFrameChanged)
        {
            lock (sLock)
            {
                ImageState lState;
                if (!sImages.TryGetValue(pImage, out lState))
                {
                    lState = new ImageState();
                    lState.Args = new AnimateEventArgs(pImage);
                    lState.Args.EventHandlers.Add(new EventHandler(lState.OnTick));
                    sImages.Add(pImage, lState);

                    WorkerThread lWorker = new WorkerThread(lState.Args, GetFrameDelays(pImage));
                    lState.Args.RunThread = new Thread(new ThreadStart(lWorker.LoopHandler));
                    lState.Args.RunThread.IsBackground = true;
                    lState.Args.RunThread.Start();
                }
                if (!lState.Handlers.Contains(pOnFrameChanged))
                {
                    lState.Handlers.Add(pOnFrameChanged);
                }
            }
        }

        /// <summary>
        /// Removes a handler added by Animate. An image with no handler left stops animating: its
        /// WorkerThread is aborted, which is how its loop ends. A later Animate starts it again.
        /// </summary>
        /// <param name="pImage">Image animated</param>
        /// <param name="pOnFrameChanged">Handler to remove</param>
        public static void StopAnimate(Image pImage, EventHandler pOnFrameChanged)
        {
            Thread lThread = null;
            lock (sLock)
            {
                ImageState lState;
                if (pImage == null || !sImages.TryGetValue(pImage, out lState))
                {
                    return;
                }
                lState.Handlers.Remove(pOnFrameChanged);
                if (lState.Handlers.Count == 0)
                {
                    sImages.Remove(pImage);
                    lThread = lState.Args.RunThread;
                }
            }
            // Outside the lock, which the thread takes on each tick
            if (lThread != null)
            {
                lThread.Abort();
            }
        }

        /// <summary>
        /// Moves an animated image to the frame that is due. Images not animated are left as they are.
        /// </summary>
        /// <param name="pImage">Image</param>
        public static void UpdateFrames(Image pImage)
        {
            lock (sLock)
            {
                ImageState lState;
                if (pImage == null || !sImages.TryGetValue(pImage, out lState) || lState.DueFrames == 0)
                {
                    return;
                }
                int lFrame = 0;
                for (; lState.DueFrames > 0; lState.DueFrames--)
                {
                    lFrame = lState.Args.GetNextFrame();
                }
                pImage.SelectActiveFrame(FrameDimension.Time, lFrame);
            }
        }

        /// <summary>
        /// Gets the delay of each frame in milliseconds. GDI+ gives all delays in one property; Mono's
        /// gives the delay of the active frame only, so each frame is selected there.
        /// </summary>
        private static int[] GetFrameDelays(Image pImage)
        {
            int lFrameCount = Math.Max(1, pImage.GetFrameCount(FrameDimension.Time));
            int[] lDelays = new int[lFrameCount];
            bool lHasDelays = Array.IndexOf(pImage.PropertyIdList, PropertyTagFrameDelay) >= 0;
            for (int i = 0; i < lFrameCount; i++)
            {
                lDelays[i] = DefaultDelay;
                if (lHasDelays)
                {
                    byte[] lValues = pImage.GetPropertyItem(PropertyTagFrameDelay).Value;
                    int lOffset = i * 4;
                    if (lValues.Length < lFrameCount * 4)
                    {
                        pImage.SelectActiveFrame(FrameDimension.Time, i);
                        lValues = pImage.GetPropertyItem(PropertyTagFrameDelay).Value;
                        lOffset = 0;
                    }
                    if (lValues.Length >= lOffset + 4 && BitConverter.ToInt32(lValues, lOffset) > 0)
                    {
                        lDelays[i] = BitConverter.ToInt32(lValues, lOffset) * 10;
                    }
                }
            }
            // AnimateEventArgs counts from frame 0
            pImage.SelectActiveFrame(FrameDimension.Time, 0);
            return lDelays;
        }
    }
}
