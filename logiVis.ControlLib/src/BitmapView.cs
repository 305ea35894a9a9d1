/*
 * Displays one bitmap stretched over the control, with imitated transparency taken from the host's
 * container background. PicturePath stores the path in the resolver's unresolved form and then
 * calls LoadPicture. LoadPicture resolves the path again, builds an LvBitmap and repaints; load
 * errors go to the host log instead of propagating. Initialize reloads the picture after base
 * initialization, and the ILvTagView members pass tag values to SetValue. GetReferences reports
 * the stored path to the host.
 */
namespace vellaro.logiVis.ControlLib
{
    using vellaro.logiVis.ControlHost;
    using vellaro.logiVis.Model;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Forms;

    using vellaro.logiVis.Common;

	[System.ComponentModel.Designer(typeof(BitmapViewDesigner))]
	[System.Drawing.ToolboxBitmap(typeof (PictureBox))]
    public class BitmapView : LvBaseControl, ILvTagView, ILvRefLocator
    {
        #region Members
        private string mBitmapPath;
        private LvBitmap mBitmapToDraw;
        /// <summary>
        /// Set through SetRefResolver; while it is null, paths are stored and loaded exactly as
        /// given.
        /// </summary>
        private ILvRefResolver mRefResolver;

        /// <summary>
        /// Cache for ContainerBackground: the background is fetched from the host once and then
        /// reused, so later changes to the host background are not seen.
        /// </summary>
        private Bitmap mRefContainerBackground = null;

        /// <summary>
        /// A reused list that GetTags refills and hands out by reference.
        /// </summary>
        private List<LvTagBase> mTags = new List<LvTagBase>();
        #endregion

        #region Construction
        /// <summary>
        /// InitializeComponent sets a FixedSingle border, and the constructor then replaces it with
        /// None, which makes the designer draw its dashed outline.
        /// </summary>
        public BitmapView()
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
            // The setter loads immediately, so a path assigned before the resolver is set is
            // stored and loaded without conversion.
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

                LoadPicture();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public Bitmap ContainerBackground
        {
            // Returns null while no ControlHost is available; the first non-null result is kept
            // for good.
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
        /// Resize and Move both repaint, because the stretched bitmap depends on size and the
        /// background slice depends on location.
        /// </summary>
        private void BitmapView_Resize(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }

        private void BitmapView_Move(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }


        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Copies in the part of the container background that lies under this control. At
            // Location (40, 30) with size 100 by 50, source rectangle (40, 30, 100, 50) is drawn
            // into the client rectangle.
            if (this.BackColor == Color.Transparent)
            {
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
            // Without a loaded bitmap nothing is drawn over the background. The bitmap is scaled
            // to Width and Height regardless of aspect ratio, and the overload taking
            // ImageAttributes applies them when they are present.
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
                // PicturePath holds the unresolved form, and the resolver turns it back into a
                // loadable location before LvBitmap is built.
                string lPicturePath = PicturePath;
                
                if (mRefResolver != null)
                {
                    lPicturePath = mRefResolver.ResolveLocation(this, PicturePath);
                }
                this.mBitmapToDraw = new LvBitmap(lPicturePath);
            }
            catch (Exception lEx)
            {
                // A load failure is logged under the control's name and swallowed. mBitmapToDraw
                // keeps its previous value, since it is assigned only after construction succeeds.
                if (this.ControlHost != null)
                {
                    this.ControlHost.LogMessage(this.Name, "ERR", lEx.Message);
                }
            }
            // The control repaints on success and failure alike.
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
        /// GetDynCollectionTags refills mTags, and the caller receives that same instance along
        /// with its count.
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
        /// The raw tag value is converted to text and applied to this control under the tag's name.
        /// </summary>
        void ILvTagView.ValueChanged(LvTag pDataTag)
        {
            //value for one variable has changed...
            this.SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
        }
        #endregion

        public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);

            // If an exception escapes LoadPicture, it is logged and the bitmap is cleared, so
            // OnPaint draws nothing.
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
        /// Declared with new, so a call made through a base-class reference goes to the base method
        /// and leaves this field unchanged.
        /// </summary>
        public new void SetRefResolver(ILvRefResolver pRefResolver)
        {
            this.mRefResolver = pRefResolver;
        }


        /// <summary>
        /// Null, empty and whitespace-only paths are left out; otherwise the list holds exactly the
        /// stored, unresolved path.
        /// </summary>
        public List<string> GetReferences()
        {
            List<string> lPathList = new List<string>();
            if ((this.PicturePath != null) && (!String.IsNullOrEmpty(this.PicturePath.Trim())))
            {
                lPathList.Add(this.PicturePath);
            }
            return lPathList;
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // control attributes
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Size = new System.Drawing.Size(178, 168);

            
            this.Resize += new System.EventHandler(this.BitmapView_Resize);
            this.Move += new EventHandler(this.BitmapView_Move);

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
