/*
 * Event arguments that carry one Bitmap, set at construction and read back through the read-only
 * Frame property.
 */
namespace AForge.Video
{
    using System;
    using System.Drawing;

    public class NewFrameEventArgs : EventArgs
    {
        // new frame
        private Bitmap frame;


        // Construction
        public NewFrameEventArgs( Bitmap pFrame )
        {
            frame = pFrame;
        }

        // Frame property
        public Bitmap Frame
        {
            get { return frame; }
        }
    }
}
