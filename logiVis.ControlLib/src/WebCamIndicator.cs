/*
 * Shows live frames from an MJPEG network camera in a picture box, with Start and Stop buttons
 * below it, and also acts as a tag view for the host. The constructor builds the child controls
 * through Init and InitializeComponent, and LayoutControls places them again on every resize. A
 * Start click builds a new AForge MJPEGStream from the URL, login and password, and hooks
 * video_NewFrame to it. That handler clones each frame and passes it to the UI thread, and when
 * RefreshRate is above zero it stops, sleeps and restarts the stream to limit how often frames
 * arrive. The Stop button and Dispose both stop the current stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using vellaro.logiVis.Model;
using vellaro.logiVis.ControlHost;
using System.Windows.Forms;


namespace vellaro.logiVis.ControlLib
{
    /// <summary>
    /// The toolbox takes its icon from the named bitmap, and the given designer type handles the
    /// control on a design surface.
    /// </summary>
    [ToolboxBitmap("WebCamIndicator.bmp")]
    [Designer(typeof(vellaro.logiVis.ControlLib.WebCamIndicatorDesigner))]
    public class WebCamIndicator : LvBaseControl, ILvTagView
    {
        /// <summary>
        /// Gap in pixels between the buttons and the control's edges; for a 291-pixel-high control
        /// with a 23-pixel button, the buttons' top edge is at 291 - 3 - 23 = 265.
        /// </summary>
        private const int mMargin = 3;

        /// <summary>
        /// Replaced by a new stream on every Start click; the old one is stopped first.
        /// </summary>
        private AForge.Video.MJPEGStream mStream;

        /// <summary>
        /// Dispose only disposes this when it is non-null; InitializeComponent here does not create
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PictureBox mPictureBox;
        private Button mButtonStart;
        private Button mButtonStopp;
        /// <summary>
        /// GetTags refills this same list and hands out that instance, so callers all share one
        /// list.
        /// </summary>
        private List<LvTagBase> mTags = new List<LvTagBase>();


        /// <summary>
        /// Read only when Start is clicked, so a changed URL takes effect on the next Start.
        /// </summary>
        private string mURL;
        /// <summary>
        /// Copied onto the stream at Start together with the password, so later changes wait for
        /// the next Start.
        /// </summary>
        private string mLogin;
        private string mPassword;
        /// <summary>
        /// Milliseconds, compared against TotalMilliseconds in video_NewFrame; zero turns
        /// throttling off.
        /// </summary>
        private UInt32 mRefreshRate;
        /// <summary>
        /// Start of the current refresh period, set on Start, on each throttled restart and when a
        /// period has passed.
        /// </summary>
        private DateTime mDTStart;
        /// <summary>
        /// Time of the latest frame, written on the stream's callback thread.
        /// </summary>
        private DateTime mDTEnd;

        public WebCamIndicator()
            : base()
        {
            // Init creates mButtonStart and mButtonStopp, so it must run before the lines below
            // touch them.
            this.Init();

            this.Resize += new EventHandler(WebCamIndicator_Resize);

            // set font properties
            mButtonStart.Font = this.Font;
            // With AutoSize and GrowAndShrink the buttons fit their text, and LayoutControls reads
            // their resulting Width and Height.
            mButtonStart.AutoSize = true;
            mButtonStopp.AutoSize = true;
            mButtonStart.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mButtonStopp.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        void WebCamIndicator_Resize(object sender, EventArgs e)
        {
            this.LayoutControls();
        }

        #region Properties

        #region public Bitmap ContainerBackground

        // the bitmap of the parent container
        private Bitmap mRefContainerBackground;
        /// <summary>
        /// Fetched from the host on first access and then kept; while no host is set, or the host
        /// returns null, later reads ask again.
        /// </summary>
        [Browsable(false)]
        public Bitmap ContainerBackground
        {
            get
            {
                if (this.mRefContainerBackground == null && this.ControlHost != null)
                {
                    this.mRefContainerBackground = this.ControlHost.GetContainerBackground();
                }
                return this.mRefContainerBackground;
            }
        }
        #endregion public Bitmap ContainerBackground

        #region [Category("Appearance")] public Font Font

        /// <summary>
        /// Hides the base Font: the getter reads the Start button, and the setter gives both
        /// buttons the same font.
        /// </summary>
        [Category("Appearance")]
        public new Font Font
        {
            get
            {
                return this.mButtonStart.Font;
            }
            set
            {
                this.mButtonStart.Font = value;
                this.mButtonStopp.Font = this.mButtonStart.Font;
            }
        }
        #endregion [Category("Appearance")] public Font Font


        #region public string URL

        [Category("WebCam")]
        [DefaultValue(0)]
        public string URL
        {
            get
            {
                return this.mURL;
            }
            set
            {
                this.mURL = value;
            }
        }
        #endregion


        #region public string Login

        [Category("WebCam")]
        [DefaultValue(0)]
        public string Login
        {
            get
            {
                return this.mLogin;
            }
            set
            {
                this.mLogin = value;
            }
        }
        #endregion

        #region public string Password

        [Category("WebCam")]
        [DefaultValue(0)]
        public string Password
        {
            get
            {
                return this.mPassword;
            }
            set
            {
                this.mPassword = value;
            }
        }
        #endregion

        #region public UInt32 RefreshRate

        /// <summary>
        /// With zero every frame is shown without pauses; other values set the minimum time between
        /// frames in milliseconds.
        /// </summary>
        [Category("WebCam")]
        [DefaultValue(0)]
        public UInt32 RefreshRate
        {
            get
            {
                return this.mRefreshRate;
            }
            set
            {
                this.mRefreshRate = value;
            }
        }
        #endregion

        #endregion Properties


        private void mButtonStart_Click(object sender, EventArgs e)
        {
            try
            {
                // A stream of an earlier Start is stopped and let go, so one stream feeds the box.
                if (mStream != null)
                {
                    // Unhooked before stopping so the old stream's frames no longer reach
                    // video_NewFrame, which stops and restarts whatever mStream holds.
                    mStream.NewFrame -= new AForge.Video.NewFrameEventHandler(video_NewFrame);
                    mStream.Stop();
                }
                // create MJPEG video source
                mStream = new AForge.Video.MJPEGStream(mURL);
                mStream.Login = this.mLogin;
                mStream.Password = this.mPassword;
                mStream.NewFrame += new AForge.Video.NewFrameEventHandler(video_NewFrame);

                // Stamped just before Start, so the first frame's elapsed time includes connection
                // time.
                mDTStart = DateTime.Now;
                // start the video source
                mStream.Start();
            }
            catch (Exception exception)
            {
                // Errors from building or starting the stream are logged only when a host is set;
                // without one they are dropped.
                if (this.ControlHost != null)
                {
                    this.ControlHost.LogMessage(Name, "ERR", exception.Message);
                }
            }
        }

        /// <summary>
        /// Does nothing before the first Start; the stopped stream stays in mStream and is replaced
        /// on the next Start.
        /// </summary>
        private void mButtonStopp_Click(object sender, EventArgs e)
        {
            if (mStream != null)
            {
                mStream.Stop();
            }
        }

        // New frame received by the player
        private void video_NewFrame(object sender, AForge.Video.NewFrameEventArgs eventArgs)
        {
            // Runs on the stream's thread, not the UI thread.
            mDTEnd = DateTime.Now;

            // Clone the frame because the video source disposes its own frame after notifying
            // clients. Without the copy, the picture box would hold a disposed bitmap. The box is
            // set on the UI thread, which disposes the frame it replaces.
            System.Drawing.Image lImage = (System.Drawing.Image)eventArgs.Frame.Clone();
            // BeginInvoke queues the update on the UI thread and returns at once; the old image is
            // disposed only after the box holds the new one.
            this.BeginInvoke(new MethodInvoker(delegate ()
            {
                System.Drawing.Image lOldImage = mPictureBox.Image;
                mPictureBox.Image = lImage;
                if (lOldImage != null)
                {
                    lOldImage.Dispose();
                }
            }));
            if (this.RefreshRate > 0)
            {
                // The elapsed time is measured from mDTStart, which is set when the stream is
                // started and when a frame comes after the period. For example, with RefreshRate
                // 500 and a frame arriving 120 ms after start, the stream stops, sleeps 380 ms and
                // starts again.
                TimeSpan lElapsed = mDTEnd - mDTStart;

                // The pause, stop and restart all run on the stream's callback thread, inside this
                // handler.
                if (lElapsed.TotalMilliseconds < this.RefreshRate)
                {
                    mStream.Stop();
                    // The branch ensures the remainder is positive; Convert.ToInt32 rounds the
                    // double milliseconds to the nearest integer.
                    System.Threading.Thread.Sleep(Convert.ToInt32(this.mRefreshRate - (mDTEnd - mDTStart).TotalMilliseconds));
                    mDTStart = DateTime.Now;
                    mStream.Start();
                }
                else
                {
                    // A new period starts at this frame: with RefreshRate 500 and a frame 650 ms
                    // after mDTStart, the next period is measured from this frame.
                    mDTStart = mDTEnd;
                }
            }
        }

        /// <summary>
        /// Shows a clone of the caller's bitmap, so the caller keeps its own; unlike video_NewFrame
        /// this sets the box without going through BeginInvoke.
        /// </summary>
        public void newPicture(System.Drawing.Bitmap pBitmap)
        {
            mPictureBox.Image = (System.Drawing.Image)pBitmap.Clone();
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            /* While WebCamIndicator control transparency is not implemented,
             * the background with a transparent parent has to be painted seperatly
             */

            if (this.BackColor == Color.Transparent)
            {
                if (this.ContainerBackground != null)
                {
                    // The source rectangle uses the control's Location in parent coordinates, so a
                    // control at (40, 20) of size 328 by 291 copies parent pixels 40 to 368 across
                    // and 20 to 311 down.
                    e.Graphics.DrawImage(
                                this.ContainerBackground,                   //image to draw
                                this.ClientRectangle,                       // destination rectangle
                                new Rectangle(
                                    this.Location.X, this.Location.Y,
                                    this.Width, this.Height),               // source rectangle
                                GraphicsUnit.Pixel);
                    // Skips base painting so the copied background stays.
                    return;
                }

            }

            // Used when the control is not transparent or the host gives no background.
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Left empty so nothing is drawn over the background; the child controls paint themselves.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        #region ILvTagView implementation

        #region public void ClearError()

        void ILvTagView.ClearError()
        {
            // do nothing
        }
        #endregion public void ClearError()

        #region public object GetControl()

        /// <summary>
        /// exposes this control
        /// </summary>
        /// <returns></returns>
        object ILvTagView.GetControl()
        {
            // Returns null rather than this control.
            return null;
        }
        #endregion public object GetControl()

        #region public UInt32 GetTags(out List<LvTagBase> pTags)

        /// <summary>
        /// returns the tags of this control and their count
        /// </summary>
        /// <param name="pTags"></param>
        /// <returns></returns>
        UInt32 ILvTagView.GetTags(out List<LvTagBase> pTags)
        {
            // GetDynCollectionTags fills mTags through the ref parameter before it is handed out
            // and counted.
            GetDynCollectionTags(ref mTags);
            pTags = mTags;

            return (UInt32)mTags.Count;
        }
        #endregion public UInt32 GetTags(out List<LvTagBase> pTags)

        #region public void ShowError(string pErrorTxt)

        void ILvTagView.ShowError(string pErrorTxt)
        {
            // do nothing
        }
        #endregion public void ShowError(string pErrorTxt)

        #region public void ValueChanged(LvTag pDataTag)

        /// <summary>
        /// Handles the event, if a datum changed
        /// </summary>
        /// <param name="pDataTag"></param>
        void ILvTagView.ValueChanged(LvTag pDataTag)
        {
            // Passes the raw value as a string to SetValue under the tag's name; a null ValueRaw
            // makes ToString throw.
            this.SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
        }
        #endregion public void ValueChanged(LvTag pDataTag)

        #endregion ILvTagView implementation

        #region ILvControlAPI implementation

        #region public void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)

        public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);
        }
        #endregion public void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)

        #region public event DataChangedEventHandler DataChanged

        // exposed event
        public event vellaro.logiVis.Model.LvDataExchange.DataChangedEventHandler DataChanged;
        #endregion public event DataChangedEventHandler DataChanged

        #endregion ILvControlAPI implementation

        #region protected override void Dispose( bool disposing )

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A running stream would go on writing into the disposed picture box.
            if (disposing && mStream != null)
            {
                // Stops the stream only when disposing, not when called from a finalizer.
                mStream.Stop();
            }
            base.Dispose(disposing);
        }
        #endregion protected override void Dispose( bool disposing )

        #region private void InitializeComponent()

        /// <summary>
        /// Builds the two buttons and the picture box; the red back color shows until the first
        /// frame arrives.
        /// </summary>
        private void InitializeComponent()
        {
            this.mButtonStart = new Button();
            this.mButtonStopp = new Button();
            this.mPictureBox = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // mButtonStart
            // 
            this.mButtonStart.Size = new System.Drawing.Size(75, 23);
            this.mButtonStart.Name = "mButtonStart";
            this.mButtonStart.TabIndex = 1;
            this.mButtonStart.Text = "Start";
            this.mButtonStart.UseVisualStyleBackColor = true;
            this.mButtonStart.Click += new System.EventHandler(this.mButtonStart_Click);
            // 
            // mButtonStopp
            // 
            this.mButtonStopp.Size = new System.Drawing.Size(75, 23);
            this.mButtonStopp.Name = "mButtonStopp";
            this.mButtonStopp.TabIndex = 2;
            this.mButtonStopp.Text = "Stop";
            this.mButtonStopp.UseVisualStyleBackColor = true;
            this.mButtonStopp.Click += new System.EventHandler(this.mButtonStopp_Click);
            // 
            // mPictureBox
            // 
            this.mPictureBox.Location = new System.Drawing.Point(0, 0);
            this.mPictureBox.BackColor = Color.Red;
            this.mPictureBox.Name = "mPictureBox";
            this.mPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.mPictureBox.TabIndex = 0;
            this.mPictureBox.TabStop = false;
            // 
            // WebCamIndicator
            // 

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.mButtonStopp);
            this.Controls.Add(this.mButtonStart);
            this.Controls.Add(this.mPictureBox);
            this.Name = "WebCamIndicator";
            this.Size = new System.Drawing.Size(328, 291);

            ((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion private void InitializeComponent()

        #region private void Init()

        private void Init()
        {
            this.InitializeComponent();
            // InitializeComponent sets the name "WebCamIndicator", which this clears again.
            if (this.Name != null)
            {
                this.Name = null;
            }

            // Places the children for the starting 328 by 291 size before the first resize event.
            this.LayoutControls();

            this.Invalidate();
        }
        #endregion private void Init()

        #region LayoutControls()

        /// <summary>
        /// For a 328 by 291 control with 23-pixel buttons: the picture box gets 328 by 262, Start
        /// sits at (3, 265), and a 75-pixel-wide Stop sits at (250, 265).
        /// </summary>
        private void LayoutControls()
        {
            // set size and position eg. of the value bitmap
            this.mPictureBox.Size = new Size(this.Width, this.Height - mButtonStart.Height - 6);
            this.mButtonStart.Location = new Point(mMargin, this.Height - mMargin - mButtonStart.Height);
            // Both buttons use the Start button's height for their vertical position.
            this.mButtonStopp.Location = new Point(this.Width - mMargin - mButtonStopp.Width, this.Height - mMargin - mButtonStart.Height);
        }
        #endregion LayoutControls()

    }
}
