namespace AForge.Video
{
    using System;

    /// <summary>
    /// Video source error event arguments.
    /// </summary>
    /// 
    /// <remarks>Arguments of video source error event.</remarks>
    /// 
    public class VideoSourceErrorEventArgs : System.EventArgs
    {
        /// <summary>
        /// video source error description
        /// </summary>
        private string description;

        /// <summary>
        /// Initialize class instance
        /// </summary>
        /// 
        /// <param name="description">error description</param>
        /// 
        public VideoSourceErrorEventArgs( string description )
        {
            // The text is stored as given. A null description is accepted, and Description then
            // returns null.
            this.description = description;
        }

        /// <summary>
        /// video source error description
        /// </summary>
        public string Description
        {
            get { return description; }
        }
    }
}
