/*
 * Wraps a Button that fills the control and opens a host page when clicked. An optional picture is
 * shown as the button's background image, and the text follows a chosen mode. PicturePath stores
 * the path in unresolved form and then either clears the picture or calls LoadPicture. LoadPicture
 * resolves the path, builds an LvBitmap and puts its bitmap on the inner button. UpdateButtonText
 * picks the text from ButtonTextMode and the presence of a background image, so it runs after
 * every change to text, mode or picture. Tag values reach SetValue, and GetReferences reports the
 * picture path.
 */
namespace vellaro.logiVis.ControlLib
{
    using vellaro.logiVis.ControlHost;
    using vellaro.logiVis.Model;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;

    using vellaro.logiVis.Common;

	[System.Drawing.ToolboxBitmap(typeof (Button))]
    public class NavigationButton : LvBaseControl, ILvTagView, ILvRefLocator
    {
        #region Members
        private string mBitmapPath;
        private string mButtonText;
        private string mNavigationTarget;

        /// <summary>
        /// Kept alongside the button's BackgroundImage; clearing the path clears both.
        /// </summary>
        private LvBitmap mBitmapToDraw;
        private ILvRefResolver mRefResolver;

        private Bitmap mRefContainerBackground = null;

        /// <summary>
        /// Optional shows the text only while no background image is set; Show and Hide ignore the
        /// picture.
        /// </summary>
        public enum ButtonTextModes
        {
            Optional=1,
            Show=2,
            Hide=3,
        }

        private List<LvTagBase> mTags = new List<LvTagBase>();

        private ButtonTextModes mButtonTextMode = ButtonTextModes.Optional;
        #endregion

        #region Construction
        /// <summary>
        /// Init builds the inner button, so mButton exists before any setter can reach
        /// UpdateButtonText or PictureLayout. The FixedSingle border set there is then replaced
        /// with None.
        /// </summary>
        public NavigationButton()
        {
            this.Init();
            // default cancel for Transparent background effect
            this.BorderStyle = BorderStyle.None;
        }
		#endregion

        #region Public Properties

        [System.ComponentModel.Category("Picture")]
        [System.ComponentModel.DefaultValue(0)]
        [System.ComponentModel.Editor(typeof(FilenameEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        public string PicturePath
        { 
            get { return mBitmapPath; }
            set 
            {
                if (mRefResolver != null)
                {
                    mBitmapPath = mRefResolver.UnresolveLocation(this, value);
                }
                else
                {
                    mBitmapPath = value;
                }

                // A null or empty stored path releases the picture. The bitmap inside LvBitmap is
                // dropped, the button background is cleared and the text is checked again, which
                // brings the text back in Optional mode.
                if (String.IsNullOrEmpty(mBitmapPath))
                {
                    // cleanup image and bitmap
                    if (mBitmapToDraw != null)
                    {
                        mBitmapToDraw.Bitmap = null;
                    }
                    mBitmapToDraw = null;
                    if (mButton != null)
                    {
                        mButton.BackgroundImage = null;
                        this.UpdateButtonText();
                    }
                }
                else
                {
                    // A non-empty path loads at once; LoadPicture logs failures instead of
                    // throwing them from the setter.
                    LoadPicture();
                }
            }
        }

        [System.ComponentModel.Category("Picture")]
        [System.ComponentModel.Browsable(true)]
        public ImageLayout PictureLayout
        {
            // Forwards to the inner button, so the layout is kept there and not in a field of this
            // control.
            get { return this.mButton.BackgroundImageLayout; }
            set { this.mButton.BackgroundImageLayout = value; }
        }



        
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual Properties")]
        public string Navigation
        {
            // The page name handed to ControlHost.OpenPage on click; it is not checked when set.
            get { return this.mNavigationTarget; }
            set { this.mNavigationTarget = value; }
        }

        [System.ComponentModel.Category("Visual Properties")]
        [System.ComponentModel.Browsable(true)]
        public string ButtonText
        {
            get { return this.mButtonText; }
            set 
            { 
                this.mButtonText = value;
                // The text is stored even while hidden, so a later change of ButtonTextMode can
                // show it.
                this.UpdateButtonText();
            }
        }

        private void UpdateButtonText()
        {
            // Example: in Optional mode with a picture loaded the button shows no text; after
            // PicturePath is set to empty, the background becomes null and the stored ButtonText
            // appears. A value outside the enum reaches default and leaves the current text as it
            // is.
            switch (this.ButtonTextMode)
            {
                case ButtonTextModes.Hide:
                    this.mButton.Text = null;
                    break;
                case ButtonTextModes.Show:
                    this.mButton.Text = this.mButtonText;
                    break;
                case ButtonTextModes.Optional:
                    if (this.mButton.BackgroundImage != null)
                    {
                        this.mButton.Text = null;
                    }
                    else
                    {
                        this.mButton.Text = this.mButtonText;
                    }
                    break;
                default:
                    break;
            }
        }


        [System.ComponentModel.Category("Visual Properties")]
        [System.ComponentModel.DefaultValue(ButtonTextModes.Optional)]
        [System.ComponentModel.Browsable(true)]
        public ButtonTextModes ButtonTextMode
        {
            get { return this.mButtonTextMode; }
            set 
            { 
                this.mButtonTextMode = value;
                this.UpdateButtonText();
            }
        }

        
        

        [System.ComponentModel.Browsable(false)]
        public Bitmap ContainerBackground
        {
            get
            {
                if (mRefContainerBackground == null)
                {
                    if (this.ControlHost != null)
                    {
                        mRefContainerBackground = this.ControlHost.GetContainerBackground();
                    }
                }
                return mRefContainerBackground;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public LvBitmap BitmapToDraw
        {
            get { return mBitmapToDraw; }
            set { mBitmapToDraw = value; }
        }

        #endregion

        #region Handling

        /// <summary>
        /// Navigation needs both a host and a non-empty target; each missing case only writes a
        /// trace line.
        /// </summary>
        private void mButton_Click(object sender, EventArgs e)
        {
            if(this.ControlHost != null)
            {
                if(!string.IsNullOrEmpty(mNavigationTarget))
                {
                    Trace.WriteLine(this.ToString() + ": Navigate to " + mNavigationTarget);
                    this.ControlHost.OpenPage(mNavigationTarget);
                }
                else
                {
                    Trace.WriteLine(this.ToString() + ": No navigation target defined!");
                }
            }
            else
            {
                Trace.WriteLine(this.ToString() + ": No control host interface available!");
            }
        }

        /// <summary>
        /// Repaints on resize and move, because the background slice and the stretched bitmap
        /// depend on location and size.
        /// </summary>
        private void NavigationButton_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        private void NavigationButton_Move(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (this.BackColor == Color.Transparent)
            {
                // Copies the container background under the control. At Location (10, 20) with
                // size 80 by 30, source rectangle (10, 20, 80, 30) fills the client rectangle.
                if (ContainerBackground != null)
                {
                    e.Graphics.DrawImage(ContainerBackground, this.ClientRectangle,
                            new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height),
                            GraphicsUnit.Pixel);
                }
                else //if we don't have a ContainerBackground we try at least to draw the BaseClass
                {
                    base.OnPaintBackground(e);
                }
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Stretches the bitmap to Width and Height, applying ImageAttributes when present. The
            // inner button is a child docked to fill, so it is drawn on top of this.
            if ((BitmapToDraw != null) && (BitmapToDraw.Bitmap != null))
            {
                    if (BitmapToDraw.ImageAttributes != null)
                    {
                        e.Graphics.DrawImage(BitmapToDraw.Bitmap,
                            new Rectangle(0, 0, this.Width, this.Height),
                            0, 0, BitmapToDraw.Bitmap.Width, BitmapToDraw.Bitmap.Height,
                            GraphicsUnit.Pixel, BitmapToDraw.ImageAttributes);
                    }
                    else
                    {
                        e.Graphics.DrawImage(BitmapToDraw.Bitmap,
                            new Rectangle(0, 0, this.Width, this.Height),
                            new Rectangle(0, 0, BitmapToDraw.Bitmap.Width, BitmapToDraw.Bitmap.Height),
                            GraphicsUnit.Pixel);
                    }
            }
        }




        private void LoadPicture()
        {
            try
            {
                string lPicturePath = PicturePath;
                
                if (mRefResolver != null)
                {
                    // The stored unresolved path is turned back into a loadable location before
                    // the bitmap is built.
                    lPicturePath = mRefResolver.ResolveLocation(this, PicturePath);
                }
                this.mBitmapToDraw = new LvBitmap(lPicturePath);
                // The button background changes only when the new LvBitmap holds a bitmap.
                if ((mBitmapToDraw != null) && (this.mBitmapToDraw.Bitmap != null))
                {
                    this.mButton.BackgroundImage = mBitmapToDraw.Bitmap;
                }
            }
            catch (Exception lEx)
            {
                // On failure the button loses its background, so Optional mode falls back to
                // showing text, and the error is logged under the control's name.
                this.mButton.BackgroundImage = null;
                if (this.ControlHost != null)
                {
                    this.ControlHost.LogMessage(this.Name, "ERR", lEx.Message);
                }
            }
            // Runs after both outcomes so the text matches the current background image.
            this.UpdateButtonText();
            this.Invalidate();
        }
        #endregion

        #region ILvControlDataExchange Members

        void ILvTagView.ClearError()
        {
        }

        object ILvTagView.GetControl()
        {
            //For some never used functionalities
            return null;
        }

        /// <summary>
        /// GetDynCollectionTags refills the shared mTags list, and the caller receives that same
        /// instance and its count.
        /// </summary>
        uint ILvTagView.GetTags(out List<LvTagBase> pTags)
        {
            //Which tags does this contol read
            this.GetDynCollectionTags(ref mTags);
            pTags = this.mTags;
            return (uint)this.mTags.Count;
        }

        void ILvTagView.ShowError(string pErrorTxt)
        {
        }

        /// <summary>
        /// Applies the tag's raw value, converted to text, to this control under the tag's name.
        /// </summary>
        void ILvTagView.ValueChanged(LvTag pDataTag)
        {
            //value for one variable has changed...
            this.SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
        }
        #endregion

        /// <summary>
        /// After base initialization the picture is reloaded from the stored path. An exception
        /// escaping LoadPicture is logged and clears the bitmap.
        /// </summary>
        public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);

            try
            {
                this.LoadPicture();
            }
            catch (Exception lEx)
            {
                if (this.ControlHost != null)
                {
                    this.ControlHost.LogMessage(this.Name, "ERR", lEx.Message);
                }
                this.mBitmapToDraw = null;
            }
        }

        #region ILvControlDataExchange Members

        public event vellaro.logiVis.Model.LvDataExchange.DataChangedEventHandler DataChanged;

        /// <summary>
        /// Declared with new, so a call made through a base-class reference reaches the base method
        /// and not this field.
        /// </summary>
        public new void SetRefResolver(ILvRefResolver pRefResolver)
        {
            this.mRefResolver = pRefResolver;
        }


        /// <summary>
        /// Null and empty paths are skipped; any other stored value, including whitespace, becomes
        /// the single entry.
        /// </summary>
        public List<string> GetReferences()
        {
            List<string> lPathList = new List<string>();
            if (!String.IsNullOrEmpty(this.PicturePath))
            {
                lPathList.Add(this.PicturePath);
            }
            return lPathList;
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in InitializeComponent and added to Controls, so the base disposal of child
        /// controls also covers it.
        /// </summary>
        private System.Windows.Forms.Button mButton;
	
        /// <summary>
        /// Disposes the components container created in InitializeComponent, then leaves child
        /// controls such as mButton to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the inner button is set up and added, then resumed without
        /// forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.SuspendLayout();

            // control attributes
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Size = new System.Drawing.Size(178, 168);

            // inner button of this user control
            this.mButton = new System.Windows.Forms.Button();
            this.mButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mButton.Location = new System.Drawing.Point(0, 0);
            this.mButton.Name = "mButton";
            this.mButton.Size = new System.Drawing.Size(136, 40);
            this.mButton.TabIndex = 0;
            this.mButton.Click += new System.EventHandler(this.mButton_Click);

            this.Controls.Add(this.mButton);

            this.Resize += new System.EventHandler(this.NavigationButton_Resize);
            this.Move += new EventHandler(this.NavigationButton_Move);

            this.ResumeLayout(false);

        }

        private void Init()
        {
            this.InitializeComponent();
            if (this.Name != null)
            {
                this.Name = null;//1.11.2010 Wird schlicht im Inits berschrieben
            }
        }




		#endregion
    }
}
