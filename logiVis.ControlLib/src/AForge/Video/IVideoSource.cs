namespace AForge.Video
{
    // NewFrame event handler
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
    // VideoSourceError event handler
    public delegate void VideoSourceErrorEventHandler(object sender, VideoSourceErrorEventArgs eventArgs);

    // Video source interface    
    public interface IVideoSource
    {
        /// <summary>
        /// New frame event.
        /// </summary>
        ///
        /// <remarks><para>Notification event, which is fired when new frame is available from the video source.</para>
        /// 
        /// <para><note>Since video source may have multiple clients, each client is responsible for
        /// making a copy (cloning) of the passed video frame, because the video source disposes its
        /// own original copy after notifying of clients.</note></para>
        /// </remarks>
        /// 		
        event NewFrameEventHandler NewFrame;

        /// <summary>
        /// Video source error event.
        /// </summary>
        /// 
        /// <remarks>This event is used to notify clients about any type of errors occurred in
        /// video source object, for example internal exceptions.</remarks>
        /// 
        event VideoSourceErrorEventHandler VideoSourceError;

        /// <summary>
        /// Video source.
        /// </summary>
        ///
        /// <remarks>Video source is represented by a string, which depends on concrete
        /// implementation, e.g. it may be a file name, an URL, etc.</remarks>
        /// 
        string Source { get; set; }

        /// <summary>
        /// Received frames count.
        /// </summary>
        /// 
        /// <remarks>Number of frames the video source provided from the moment of the last
        /// access to the property.
        /// 
        /// <para><note>Usually this property is used to get number frames video source
        /// provided during certain time period by calling this property two times
        /// in row (with sleeping time period in between), where the first call is used
        /// to reset the counter.</note></para>
        /// </remarks>
        /// 
        int FramesReceived { get; }
		
        /// <summary>
        /// Received bytes count.
        /// </summary>
        /// 
        /// <remarks>Number of bytes the video source provided from the moment of the last
        /// access to the property.
        /// 
        /// <para><note>Usually this property is used to get number bytes video source
        /// provided during certain time period by calling this property two times
        /// in row (with sleeping time period in between), where the first call is used
        /// to reset the counter.</note></para>
        /// </remarks>
		/// 
        int BytesReceived { get; }

        /// <summary>
        /// User defined value.
        /// </summary>
        /// 
        /// <remarks>The property allows to assosiate some user value with this video source.</remarks>
        /// 
        object UserData { get; set; }

        /// <summary>
        /// State of the video source object.
        /// </summary>
        /// 
        /// <remarks><para>The property indicates if the video source is currently running - obtaining
        /// new frames from its source. The property is set to <see langword="true"/> after calling
        /// <see cref="Start">Start</see> method and is set to <see langword="false"/> after
        /// calling <see cref="Stop">Stop</see> or <see cref="SignalToStop">SignalToStop</see>
        /// methods.</para>
        /// </remarks>
        /// 
        bool IsRunning { get; }
		
        /// <summary>
        /// Start video source.
        /// </summary>
        ///
        void Start();
		
        /// <summary>
        /// Signal video source to stop its work.
        /// </summary>
        /// 
        /// <remarks>Signals video source to stop its background thread, stop to
        /// provide new frames and free resources.</remarks>
        /// 
		void SignalToStop();
		
        /// <summary>
        /// Wait for video source has stopped.
        /// </summary>
        /// 
        /// <remarks>Waits for source stopping after it was signaled to stop using
        /// <see cref="SignalToStop"/> method.</remarks>
        ///
		void WaitForStop();
		
        /// <summary>
        /// Stop video source.
        /// </summary>
        /// 
        /// <remarks><para>Stops video source aborting its thread.</para>
        /// 
        /// <para><note>Since the method aborts background thread, its usage is highly not preferred
        /// and should be done only if there are no other options. The correct way of stopping camera
        /// is <see cref="SignalToStop">signaling it stop</see> and then
        /// <see cref="WaitForStop">waiting</see> for background thread's completion.</note></para>
        /// </remarks>
        ///
		void Stop();
	}
}
