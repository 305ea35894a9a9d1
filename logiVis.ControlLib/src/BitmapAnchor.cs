/*
 * Implements a WinForms control that picks one of several pictures from the integer value of a tag
 * and draws it with a chosen layout, together with the list type that holds those pictures.
 * Initialize builds the tag from the connection properties and loads one bitmap per collection
 * entry through the control host. ValueChanged then picks the first entry whose Min..Max range
 * holds the value, or falls back to the default picture. Painting goes through an off-screen
 * buffer that DrawBitmapBuffer refills on every paint, and TileBitmap does the tiling.
 * BitmapAnchorImages keeps its items in the owner's mImageArray and raises Changed on edits, which
 * the control uses in design mode to rewrite paths and refresh the preview.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.Designer;
using vellaro.logiVis.Common;
using vellaro.logiVis.Designer.Common;


namespace vellaro.logiVis.ControlLib
{
    /// <summary>
    /// Shows a picture selected by the value of a tag.
    /// </summary>
    [ToolboxBitmap(typeof(System.Windows.Forms.PictureBox)),
    Designer(typeof(BitmapAnchorDesigner))]
    public class BitmapAnchor : LvBaseControl, ILvTagView, ILvRefLocator
    {
        #region Enums
        /// <summary>
        /// How the picture is placed. AutoSize resizes the control to the bitmap, and
        /// DrawBitmapBuffer then draws it at 0,0 in its natural size, as Normal does with Left/Top
        /// alignment.
        /// </summary>
        public enum ImageLayout
        {
            Normal,
            Tile,
            Center,
            Stretch,
            Zoom,
            AutoSize
        }

        public enum VerticalAlignment
        {
            Top,
            Center,
            Bottom
        }

        /// <summary>
        /// Corner of the target area where TileBitmap places its first tile; tiling proceeds away
        /// from that corner.
        /// </summary>
        public enum EdgePosition
        {
            UpperLeft,
            UpperRight,
            LowerLeft,
            LowerRight
        }
        #endregion

        #region Class Attributes
        private xhmiAccessRights mAccessRights;
        private xhmiItemType mItemType;
        /// <summary>
        /// Backing store of the Pictures collection: BitmapAnchorImages reads and writes this same
        /// list through InnerArray, so both always see the same items.
        /// </summary>
        public System.Collections.ArrayList mImageArray = new ArrayList();
        private uint mScanRate = 500;
        private string mServerName = string.Empty;
        private string mItemName = string.Empty;
        private List<LvTagBase> mTags = new List<LvTagBase>();
        /// <summary>
        /// int.MinValue is used as the "nothing received yet" marker, so the first tag value, even
        /// the -1 that an unconvertible value becomes, is never skipped as unchanged.
        /// </summary>
        private int mLastValue = int.MinValue;
        /// <summary>
        /// Filled in Initialize with one bitmap per entry of mImageArray and in the same order, so
        /// index i here belongs to picture i; ValueChanged relies on that pairing.
        /// </summary>
        private List<LvBitmap> mLvBitmapList = new List<LvBitmap>();
        /// <summary>
        /// -1 means no range matched so far and the default picture is shown; otherwise it is the
        /// index of the picture currently drawn.
        /// </summary>
        private int mLastPictureIndex = -1;
        private BitmapAnchorImages mImages;
        private string mDefBitmapPath;
        private ILvRefResolver mRefResolver;
        private LvBitmap mBitmapToDraw;
        /// <summary>
        /// Cached copy of the host container's background, fetched once by ContainerBackground and
        /// used to fake transparency.
        /// </summary>
        private Bitmap mRefContainerBackground;

        /// <summary>
        /// Off-screen image that holds one full frame; created lazily at the current size and set
        /// to null on resize so the next paint recreates it.
        /// </summary>
        private Bitmap mBitmapBuffer;

        /// <summary>
        /// A single delegate instance is kept so that StopAnimate can unregister exactly the
        /// handler that Animate registered.
        /// </summary>
        private EventHandler mFrameChangedEH;

        private HorizontalAlignment mHorizontalAlignment;
        private VerticalAlignment mVerticalAlignment;

        private ImageLayout mPictureLayout = ImageLayout.Stretch;

        private IContainer components = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Field initializers have already created mImageArray when the body runs, so the
        /// collection created here can bind to it at once.
        /// </summary>
        public BitmapAnchor()
        {
            Init();
            mFrameChangedEH = new EventHandler(OnNextFrame);

            mImages = new BitmapAnchorImages(this);
            // Subscribing to Changed lets design-time edits of the collection rerun path handling
            // and refresh the preview picture.
            this.Pictures.Changed += new EventHandler(OnImagesChanged);
        }
        #endregion

        #region Properties
        [Category("Picture")]
        [DefaultValue(0)]
        [Editor(typeof(BitmapAnchorFilenameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DefaultPicture
        {
            get {
                return mDefBitmapPath;
            }
            // The value is stored in the form UnresolveLocation returns; ShowDefaultPicture
            // resolves it back before loading the file.
            set {
                if (mRefResolver != null) {
                    mDefBitmapPath = mRefResolver.UnresolveLocation(this, value);
                } else {
                    mDefBitmapPath = value;
                }
                ShowDefaultPicture();
            }
        }

        [Category("Picture")]
        [DefaultValue(ImageLayout.Stretch)]
        public ImageLayout PictureLayout
        {
            get { return mPictureLayout; }
            // The whole client area is invalidated because every layout draws differently;
            // AutoSize additionally resizes the control at once.
            set {
                mPictureLayout = value;
                Invalidate(ClientRectangle);
                if (mPictureLayout == ImageLayout.AutoSize) {
                    AutoSizeControl();
                }
            }
        }

        [Category("Picture")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment PictureAlignmentHorizontal
        {
            get { return mHorizontalAlignment; }
            set {
                mHorizontalAlignment = value;
                Invalidate(ClientRectangle);
            }
        }

        [Category("Picture")]
        [DefaultValue(VerticalAlignment.Top)]
        public VerticalAlignment PictureAlignmentVertical
        {
            get { return mVerticalAlignment; }
            set {
                mVerticalAlignment = value;
                Invalidate(ClientRectangle);
            }
        }

        [Category("Picture")]
        [DefaultValue(0)]
        [Editor(typeof(CollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public BitmapAnchorImages Pictures
        {
            // The constructor already creates mImages, so the lazy branch only matters if the
            // field is null at that point.
            get
            {
                if (mImages == null) {
                    mImages = new BitmapAnchorImages(this);
                }
                return mImages;
            }
        }

        [DefaultValue(typeof(uint), "500")]
        [LCategory("PropCatConnectionProperties")]
        public uint ScanRate
        {
            get { return this.mScanRate; }
            set { this.mScanRate = value; }
        }

        [DefaultValue(xhmiAccessRights.OPCRead)]
        [LCategory("PropCatConnectionProperties")]
        public xhmiAccessRights AccessRights
        {
            get { return this.mAccessRights; }
            set { this.mAccessRights = value; }
        }

        [DefaultValue("")]
        [LCategory("PropCatConnectionProperties")]
        public string ServerName
        {
            get { return mServerName; }
            set { mServerName = value; }
        }

        [LCategory("PropCatConnectionProperties")]
        [DefaultValue("")]
        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        [DefaultValue(xhmiItemType.undef)]
        [LCategory("PropCatConnectionProperties")]
        public xhmiItemType ItemType
        {
            get { return this.mItemType; }
            set { this.mItemType = value; }
        }

        [Browsable(false)]
        public LvBitmap BitmapToDraw
        {
            get { return mBitmapToDraw; }
            set {
                mBitmapToDraw = value;
                if (PictureLayout == ImageLayout.AutoSize) {
                    AutoSizeControl();
                }
            }
        }

        /// <summary>
        /// Gets the background image of the LogiVis container control hosting this control.
        /// The image is requested from the control host once and kept afterwards.
        /// </summary>
        /// <value>The container background.</value>
        [Browsable(false)]
        public Bitmap ContainerBackground
        {
            // The host is asked only while the cache is empty, so a background fetched once stays
            // in use for the control's lifetime.
            get {
                if ((mRefContainerBackground == null) && (ControlHost != null)) {
                    mRefContainerBackground = ControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }
        #endregion

        #region Methods
        #region Methods (control specific)
        /// <summary>
        /// Fired by ImageAnimator when an animated image's frame time has passed; advances the
        /// frame and forces a repaint so the new frame is drawn.
        /// </summary>
        private void OnNextFrame(object o, EventArgs e)
        {
            System.Drawing.ImageAnimator.UpdateFrames(BitmapToDraw.Bitmap);
            Invalidate();
        }

        /// <summary>
        /// Called when [images changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnImagesChanged(object sender, EventArgs e)
        {
            // Called when images are changed in the designer;
            try {
                // For images added to the collection at design time there's no reference locator available
                //  here stored inside the collection object. We got it here to register it with the images
                //  and, therefore, do call navigation to their file name properties.
                //  See BitmapAnchorImages.Add()
                if (DesignMode) {
                    // Each path is rewritten through UnresolveLocation so it is stored in the same
                    // form as DefaultPicture; without a resolver paths stay as entered.
                    if (this.mRefResolver != null) {
                        foreach (BitmapAnchorImage i in mImageArray) {
                            i.Path = this.mRefResolver.UnresolveLocation(this, i.Path);
                        }
                    }
                    // Refreshes the preview so the designer shows the default picture or, lacking
                    // one, the last picture in the collection.
                    ShowDefaultPicture();
                }
            } catch (Exception exc) {
                // Errors are only logged, and only when a host is present; in the designer that
                // host may be null, so the exception is then dropped.
                if (ControlHost != null) {
                    ControlHost.LogMessage(Name, "ERR", exc.Message);
                }
            }
        }
        /// <summary>
        /// Invoked at first time to pass down information about project url basis 
        /// to have the full and qualified name mapped against the system. Not a design initiative.
        /// </summary>
        /// <param name="pProjectURLBase">The directory identified by the project url.</param>
        /// <param name="pControlHost">Reference to the LogiVis container where this control is deployed in.</param>
        /// <param name="pLoggingEnabled">True if debug logging enabled. False otherwise.</param>
        public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            LvTagBase t;

            base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);

            // A tag is created only when both the item name and the server name are set; otherwise
            // the control reacts only to the tags GetTags adds.
            if (!string.IsNullOrEmpty(this.mItemName) && !string.IsNullOrEmpty(this.mServerName)) {
                t = new LvTagBase();
                // Both enum conversions go by member name, so Enum.Parse throws unless the xhmi
                // value's name also exists in the LvTagBase enum.
                t.AccessRights = (LvTagBase.LvAccessRights)System.Enum.Parse(typeof(LvTagBase.LvAccessRights), this.mAccessRights.ToString());
                t.TagName = this.mItemName;
                t.ScanRate = this.mScanRate;
                t.SrvName = this.mServerName;
                t.TagType = (LvTagBase.LvValueType)System.Enum.Parse(typeof(LvTagBase.LvValueType), this.mItemType.ToString());
                mTags.Add(t);
            }

            // Without a host no bitmaps are loaded, so mLvBitmapList stays empty; the loop keeps
            // the list index equal to the collection index.
            if (ControlHost != null) {
                for (int i = 0; i < this.mImageArray.Count; i++) {
                    if (this.mRefResolver != null) {
                        // Stored paths are resolved to full locations before the host is asked for
                        // the bitmap.
                        mLvBitmapList.Add(ControlHost.GetLvBitmap(this.mRefResolver.ResolveLocation(this, this.mImages[i].Path)));
                    } else {
                        mLvBitmapList.Add(ControlHost.GetLvBitmap(this.mImages[i].Path));
                    }
                }
            }
            // Shows the default picture until the first tag value selects one of the collection's
            // pictures.
            ShowDefaultPicture();
        }


        /// <summary>
        /// Sizes the control to the bitmap's pixel size; does nothing while no bitmap is loaded.
        /// </summary>
        private void AutoSizeControl()
        {
            if (BitmapToDraw != null && BitmapToDraw.Bitmap != null) {
                Width = BitmapToDraw.Bitmap.Width;
                Height = BitmapToDraw.Bitmap.Height;
            }
        }
        #endregion

        #region Methods (drawing)
        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
        /// <remarks>
        /// Overridden to do nothing; the background is drawn into the double buffer by OnPaint.
        /// </remarks>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do not paint a background; otherwise we got flashy action here.
        }

        /// <summary>
        /// Raises the System.Windows.Forms.Control.Paint event.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.PaintEventArgs that contains the event data.</param>
        /// <remarks>
        /// Raises the System.Windows.Forms.Control.Paint event. This
        /// method is overrided to use a double buffer.
        /// </remarks>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The buffer is fully redrawn on every paint, and only the clip rectangle is copied to
            // the screen, using the same coordinates for source and target.
            DrawBitmapBuffer();
            e.Graphics.DrawImage(
                this.mBitmapBuffer,
                e.ClipRectangle,
                e.ClipRectangle,
                GraphicsUnit.Pixel);
        }

        private void DrawBitmapBuffer()
        {
            Rectangle srcRect;
            Rectangle destRect;
            int width;
            int height;

            // Created at the control's size on the first paint after construction or after a
            // resize, which sets the field back to null.
            if (this.mBitmapBuffer == null) {
                mBitmapBuffer = new Bitmap(Width, Height);
            }

            using (Graphics g = Graphics.FromImage(mBitmapBuffer)) {
                // Clearing first makes sure that parts not covered by the picture show BackColor
                // instead of the previous frame.
                g.Clear(BackColor);

                // A transparent control copies the part of the container background under it,
                // using its Location as source offset; e.g. a control at (40, 30) sized 100x50
                // copies the background rectangle (40, 30, 100, 50).
                if (BackColor == Color.Transparent) { // support for transparent controls on the container control
                    if (ContainerBackground != null) {
                        g.DrawImage(
                            ContainerBackground,
                            ClientRectangle,
                            new Rectangle(Location.X, Location.Y, Width, Height),
                            GraphicsUnit.Pixel);
                    } else {
                        // Without a container image the standard background painting is done into
                        // the buffer instead of onto the screen.
                        base.OnPaintBackground(new PaintEventArgs(g, ClientRectangle));
                    }
                }

                if (BitmapToDraw != null && BitmapToDraw.Bitmap != null) {
                    width = 0;
                    height = 0;
                    // Size is read under a lock on the bitmap; every draw in this class locks the
                    // same object.
                    lock (BitmapToDraw.Bitmap) {
                        width = BitmapToDraw.Bitmap.Width;
                        height = BitmapToDraw.Bitmap.Height;
                    }
                    srcRect = new Rectangle(0, 0, width, height);
                    destRect = new Rectangle(0, 0, width, height);

                    // Tiling maps the two alignments to a start corner: Right picks a right
                    // corner, Left and Center pick a left one, and only Bottom picks a lower
                    // corner, so vertical Center tiles from the top.
                    if (PictureLayout == ImageLayout.Tile) {
                        EdgePosition edgePosition = EdgePosition.UpperLeft;
                        switch (PictureAlignmentHorizontal) {
                        case HorizontalAlignment.Right:
                            if (PictureAlignmentVertical == VerticalAlignment.Bottom) {
                                edgePosition = EdgePosition.LowerRight;
                            } else {
                                edgePosition = EdgePosition.UpperRight;
                            }
                            break;

                        case HorizontalAlignment.Left:
                        case HorizontalAlignment.Center:
                            if (PictureAlignmentVertical == VerticalAlignment.Bottom) {
                                edgePosition = EdgePosition.LowerLeft;
                            }
                            break;
                        }

                        // Buffer size is passed as the area to fill and the control size as the
                        // total size; they match while the buffer is recreated after each resize.
                        TileBitmap(g, this.BitmapToDraw, this.mBitmapBuffer.Width, this.mBitmapBuffer.Height,
                            Width, Height, edgePosition, false, false);
                    } else {
                        // Normal keeps the natural size and shifts the picture; Left and Top leave
                        // the offset at 0. E.g. a 50 px wide picture centred in a 200 px control
                        // gets X = (200 - 50) / 2 = 75.
                        if (PictureLayout == ImageLayout.Normal) {
                            switch (PictureAlignmentHorizontal) {
                            case HorizontalAlignment.Center:
                                destRect.X = (Width - width) / 2;
                                break;

                            case HorizontalAlignment.Right:
                                destRect.X = (Width - width);
                                break;
                            }

                            switch (PictureAlignmentVertical) {
                            case VerticalAlignment.Center:
                                destRect.Y = (Height - height) / 2;
                                break;

                            case VerticalAlignment.Bottom:
                                destRect.Y = (Height - height);
                                break;
                            }
                        }

                        if (PictureLayout == ImageLayout.Stretch) {
                            destRect.Width = Width;
                            destRect.Height = Height;
                        }

                        // Center ignores the alignment properties; a picture larger than the
                        // control gets a negative offset and is cropped evenly, e.g. 300 px in 200
                        // px gives X = -50.
                        if (PictureLayout == ImageLayout.Center) {
                            destRect.X = (Width - width) / 2;
                            destRect.Y = (Height - height) / 2;
                        }

                        // Zoom scales by the smaller of the two ratios and centres along the other
                        // axis. E.g. a 400x100 picture in a 200x100 control: rateWidth 0.5,
                        // rateHeight 1.0, so width 200, height (int)(100 * 0.5) = 50, Y = (100 -
                        // 50) / 2 = 25.
                        if (PictureLayout == ImageLayout.Zoom) {
                            double rateWidth = (double)Width / width;
                            double rateHeight = (double)Height / height;

                            if ((rateWidth - rateHeight) < 0) { // exceeds by width
                                destRect.Width = Width;
                                destRect.Height = (int)(srcRect.Height * rateWidth);
                                destRect.Y = (Height - destRect.Height) / 2;
                            } else { // exceeds by height
                                destRect.Height = Height;
                                destRect.Width = (int)(srcRect.Width * rateHeight);
                                destRect.X = (Width - destRect.Width) / 2;
                            }
                        }

                        // The overload taking ImageAttributes is used only when the bitmap carries
                        // attributes, so colour changes made by the application are applied while
                        // drawing.
                        if (BitmapToDraw.ImageAttributes != null) { // application specified image attributes
                            lock (BitmapToDraw.Bitmap) {
                                g.DrawImage(BitmapToDraw.Bitmap,
                                    destRect,
                                    srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
                                    GraphicsUnit.Pixel,
                                    BitmapToDraw.ImageAttributes);
                            }
                        } else {
                            lock (BitmapToDraw.Bitmap) {
                                g.DrawImage(BitmapToDraw.Bitmap,
                                    destRect,
                                    srcRect,
                                    GraphicsUnit.Pixel);
                            }
                        } // if no image attributes were described.
                    }
                } // if bitmap is present
            } // using
        } // DrawBitmapBuffer()

        /// <summary>
        /// Tiles onto graphics device context g.
        /// </summary>
        /// <param name="pGraphics">The graphics device context where tiling bitmap to.</param>
        /// <param name="pSrcImg">The source bitmap to tile.</param>
        /// <param name="pWidth">Width of the destination output target in pixel.</param>
        /// <param name="pHeight">Height of the destination output target in pixel.</param>
        /// <param name="pTotalWidth">Width of the associated graphics device context in pixel.</param>
        /// <param name="pTotalHeight">Height of the associated graphics device context in pixel.</param>
        /// <param name="pStartPosition">The start position (absolute) the tiling should use.</param>
        /// <param name="pStretchHorizontal">True if source bitmap should be stretched down to match
        /// destination output horizontal width. False otherwise.</param>
        /// <param name="pStretchVertical">True if source bitmap should be stretched down to match 
        /// destination output vertical hight. False otherwise.</param>
        public static void TileBitmap(Graphics pGraphics, LvBitmap pSrcImg, int pWidth, int pHeight,
                    int pTotalWidth, int pTotalHeight, EdgePosition pStartPosition, bool pStretchHorizontal, bool pStretchVertical)
        {
            int srcWidth = 0;
            int srcHeight = 0;
            Rectangle srcRect;
            Rectangle destRect;
            int originX;
            int originY;
            int horiCount;
            int horiX;
            int vertCount;
            int vertX;
            int xStep;
            int yStep;
            int startHoriCount;
            bool exitLoop;

            // The source size is read once under the bitmap lock; srcRect and destRect start as
            // one whole tile at the origin.
            lock (pSrcImg.Bitmap) {
                srcWidth = pSrcImg.Bitmap.Width;
                srcHeight = pSrcImg.Bitmap.Height;
            }

            srcRect = new Rectangle(0, 0, srcWidth, srcHeight);
            destRect = new Rectangle(0, 0, srcWidth, srcHeight);

            originX = 0;
            originY = 0;
            horiX = 0;
            vertX = 0;
            horiCount = 0;
            vertCount = 0;
            xStep = 1;
            yStep = 1;

            // UpperLeft keeps the defaults: origin 0,0, stepping right and down. The other corners
            // move the origin to the far edge and step with -1, and they start the tile count at 1
            // so the first tile ends at that edge.
            switch (pStartPosition) {
            case EdgePosition.LowerLeft:
                originY = pTotalHeight; // lower left corner (start to tile upwards)
                yStep = -1;
                vertCount = 1;
                destRect.Y = pTotalHeight - Math.Max(srcHeight, pHeight);
                break;

            case EdgePosition.UpperRight:
                originX = pTotalWidth; // upper right corner (start to tile toward left)
                horiCount = 1;
                xStep = -1;
                horiX = srcWidth;
                break;

            case EdgePosition.LowerRight:
                originX = pTotalWidth;
                originY = pTotalHeight; // lower right corner (start to tile upwards and toward left)
                horiCount = 1;
                vertCount = 1;
                xStep = -1;
                yStep = -1;
                destRect.Y = pTotalHeight - Math.Max(srcHeight, pHeight);
                break;
            }

            // Remembered so that every new row starts counting tiles from the same value as the
            // first row.
            startHoriCount = horiCount;
            exitLoop = false;
            // Each pass draws one tile and then moves along the row; the loop ends only once both
            // horiX and vertX have reached the target size, so a stretch flag ends its dimension
            // in one pass.
            do {
                if (pStretchHorizontal) {
                    horiX = pWidth;
                    destRect.X = 0;
                    destRect.Width = pTotalWidth;
                } else {
                    // horiX is the distance from the origin to the far side of this tile. E.g.
                    // UpperRight, target 100 wide, tile 40: tiles land at X = 60 and X = 20, then
                    // horiX 120 exceeds 100, so a 20 px slice from source X = 20 is drawn at X =
                    // 0.
                    horiX = srcWidth * (horiCount++);
                    if (horiX > pWidth) {
                        destRect.Width = srcWidth - (horiX - pWidth);
                        // Tiling leftwards keeps the right part of the source for the last,
                        // partial tile, so tiles line up with the right edge.
                        if (xStep < 0) { // special, starting at the right side of the target aera
                            srcRect.X = srcRect.Width - destRect.Width;
                        }
                        srcRect.Width = destRect.Width;
                        horiX = pWidth;
                    }
                    destRect.X = originX + horiX * xStep;
                }

                if (pStretchVertical) {
                    vertX = pHeight;
                    destRect.Y = 0;
                    destRect.Height = pTotalHeight;
                }

                if (pSrcImg.ImageAttributes != null) { // application specified image attributes
                    lock (pSrcImg.Bitmap) {
                        pGraphics.DrawImage(pSrcImg.Bitmap,
                            destRect,
                            srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height,
                            GraphicsUnit.Pixel,
                            pSrcImg.ImageAttributes);
                    }
                } else {
                    lock (pSrcImg.Bitmap) {
                        pGraphics.DrawImage(pSrcImg.Bitmap, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }

                // When the row is full the column state is reset and the next row is positioned; a
                // partial last row is cut the same way as a partial last tile, keeping the lower
                // part of the source when tiling upwards.
                if (horiX >= pWidth && vertX >= pHeight) {
                    exitLoop = true;
                } else if (horiX >= pWidth) { // new row is required
                    horiX = 0;
                    srcRect.Width = destRect.Width = srcWidth;
                    srcRect.X = 0;
                    horiCount = startHoriCount;
                    vertX = srcHeight * (vertCount++);
                    if (vertX > pHeight) {
                        destRect.Height = srcHeight - (vertX - pHeight);
                        if (yStep < 0) { // special, starting at the bottom of the target aera
                            srcRect.Y = srcRect.Height - destRect.Height;
                        }
                        srcRect.Height = destRect.Height;
                        vertX = pHeight;
                    }
                    destRect.Y = originY + vertX * yStep;
                }
            } while (!exitLoop);
        }

        /// <summary>
        /// Shows the default picture.
        /// </summary>
        private void ShowDefaultPicture()
        {
            // Works on a local copy, so the design-time fallback below never overwrites the stored
            // default path.
            string filenameDesign = mDefBitmapPath;

            // In the designer a control without a default picture previews the last picture of the
            // collection instead of staying empty.
            if (DesignMode && string.IsNullOrEmpty(filenameDesign) && mImageArray.Count > 0) {
                BitmapAnchorImage img = (BitmapAnchorImage)this.mImageArray[mImageArray.Count - 1];
                filenameDesign = img.Path;
            }
            // With no path at all the current bitmap is kept, and only a repaint is requested.
            if (!string.IsNullOrEmpty(filenameDesign)) {
                if (mRefResolver != null) {
                    filenameDesign = mRefResolver.ResolveLocation(this, filenameDesign);
                }

                // Animation of the old bitmap is stopped before replacing it, so no frame events
                // arrive for a bitmap no longer shown.
                if (this.mBitmapToDraw != null) {
                    System.Drawing.ImageAnimator.StopAnimate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
                }
                // Assigned through the property so AutoSize layout resizes the control to the new
                // picture.
                BitmapToDraw = new LvBitmap(filenameDesign);
                if (this.mBitmapToDraw.CanAnimate) {
                    System.Drawing.ImageAnimator.Animate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
                }
            }
            this.Invalidate();
        }
        #endregion

        #region Methods (interface)
        #region Methods (interface ILvTagView)
        void ILvTagView.ClearError()
        {
            // Nothing to do here. Simply defined here to satisfy interface. See ILvTagView 
            //  definition for further details.
        }

        object ILvTagView.GetControl()
        {
            // Nothing to do here. Simply defined here to satisfy interface. See ILvTagView 
            //  definition for further details.
            return (null);
        }

        /// <summary>
        /// mTags is passed to GetDynCollectionTags by reference first, and the count returned is
        /// that of the list after the call.
        /// </summary>
        uint ILvTagView.GetTags(out List<LvTagBase> pTags)
        {
            // called by LogiVis framework to scan for existing tags during initialisation phase

            GetDynCollectionTags(ref mTags);
            pTags = mTags;
            return ((uint)mTags.Count);
        }

        void ILvTagView.ShowError(string pErrorTxt)
        {
            // Nothing to do here. Simply defined here to satisfy interface. See ILvTagView 
            //  definition for further details.
        }

        void ILvTagView.ValueChanged(LvTag pDataTag)
        {
            // Only the control's own item drives the picture; the other tags are dynamic properties.
            if (pDataTag.TagName != mItemName) {
                SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
                return;
            }
            int newValue = -1;
            // The raw value is converted to LONG and then to Int32 with invariant culture; a
            // failed conversion yields null, leaving -1.
            object objVal = LvTagBase.ConvertValue(pDataTag.ValueRaw, LvTagBase.LvValueType.LONG);

            if (objVal != null) {
                newValue = Convert.ToInt32(objVal, CultureInfo.InvariantCulture);
            }
            if (LoggingEnabled) {
                ControlHost.LogMessage(Name, "DEB", "New tag value=" + newValue + "(current value=" + mLastValue + ")");
            }
            // A repeated value returns at once, so neither SetValue nor the picture search runs
            // for it.
            if (mLastValue == newValue) {
                // no changes 
                return;
            }
            mLastValue = newValue;
            SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());

            // Ranges are checked in collection order with both ends inclusive, and the first match
            // wins: with ranges 0..10 and 5..20 the value 7 picks index 0.
            for (int i = 0; i < mImages.Count; i++) {
                if (newValue >= mImages[i].Min && newValue <= mImages[i].Max) {
                    // Selecting the picture already shown changes nothing and skips the repaint.
                    if (i != mLastPictureIndex) {
                        if (this.mBitmapToDraw != null) {
                            System.Drawing.ImageAnimator.StopAnimate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
                        }
                        // The field is assigned directly, so the AutoSize resize in the
                        // BitmapToDraw setter does not run on this path.
                        this.mBitmapToDraw = this.mLvBitmapList[i];
                        this.mLastPictureIndex = i;
                        if (this.mBitmapToDraw.CanAnimate) {
                            System.Drawing.ImageAnimator.Animate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
                        }
                        this.Invalidate();
                    }
                    return;
                }
            }
            // When no range matches, the control returns to the default picture, but only if it
            // had left it; repeated misses do nothing more.
            if (this.mLastPictureIndex != -1) {
                if (this.mBitmapToDraw != null) {
                    System.Drawing.ImageAnimator.StopAnimate(this.mBitmapToDraw.Bitmap, this.mFrameChangedEH);
                }
                this.mLastPictureIndex = -1;
                this.mBitmapToDraw = null;
                this.ShowDefaultPicture();
            }
        }
        #endregion

        #region Methods (interface ILvRefLocator)

        public event vellaro.logiVis.Model.LvDataExchange.DataChangedEventHandler DataChanged;

        /// <summary>
        /// Invoked by CollectionEditor to re-register owning control a second time if required. 
        /// Executed in context to Collection editing and property resetting. 
        /// </summary>
        /// <param name="pRefResolver"></param>
        public void SetRefResolver(ILvRefResolver pRefResolver)
        {
            // The resolver is also handed to the collection so that items added later are
            // registered with it.
            mRefResolver = pRefResolver;
            if (mImages != null) {
                mImages.SetRefResolver(pRefResolver);
            }
        }

        /// <summary>
        /// Invoked by importer utility to have any picture asset path name being converted
        /// from existing project reference to BLOB reference for serialization.
        /// </summary>
        /// <returns>A collection of object references.</returns>
        public List<string> GetReferences()
        {
            List<string> list = new List<string>();

            // The default path comes first, followed by each picture path in collection order; the
            // default is included even when unset.
            list.Add(mDefBitmapPath);
            if (mImages != null) {
                foreach (BitmapAnchorImage img in mImages) {
                    list.Add(img.Path);
                }
            }
            return list;
        }
        #endregion
        #endregion
        #endregion
        #region Basic plumbing Stuff

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                // The off-screen buffer holds a GDI+ bitmap and is released here together with the
                // designer components.
                if (mBitmapBuffer != null) {
                    mBitmapBuffer.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // BitmapAnchor
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.Size = new System.Drawing.Size(199, 172);
            this.Resize += new System.EventHandler(this.BitmapAnchor_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// AutoSize layout snaps the control back to the bitmap size; dropping the buffer makes the
        /// next paint create it at the new size.
        /// </summary>
        private void BitmapAnchor_Resize(object sender, EventArgs e)
        {
            if (PictureLayout == ImageLayout.AutoSize) {
                AutoSizeControl();
            }
            mBitmapBuffer = null;
            Invalidate();
        }

        private void Init()
        {
            // Applies the designer settings: initial size 199x172, no auto scaling and the Resize
            // handler.
            InitializeComponent();
            if (Name != null) {
                Name = null;
            }
        }
    }

    /// <summary>
    /// Collection of the pictures of a <see cref="BitmapAnchor"/>. Raises <see cref="Changed"/>
    /// when the collection changes.
    /// </summary>
    public class BitmapAnchorImages : IList
    {
        private ILvRefResolver mRefResolver;
        private BitmapAnchor mOwner;
        private EventHandler mObservs;
        private bool mPictureLoaded;

       
        /// <summary>
        /// The owner supplies the storage: every list operation works on the owner's mImageArray
        /// through InnerArray.
        /// </summary>
        public BitmapAnchorImages(BitmapAnchor pOwner)
        {
            this.mOwner = pOwner;
        }

        /// <summary>
        /// Notifies subscribers of Changed; BitmapAnchor is one, from its constructor.
        /// </summary>
        public void OnChanged()
        {
            if (mObservs != null) {
                mObservs(this, EventArgs.Empty);
            }
        }

        public BitmapAnchorImage this[int index]
        {
            get
            {
                if (index < 0 || index >= this.InnerArray.Count) {
                    throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture,
                        "Invalid Argument {0}: {1}", "index", index));
                }
                return ((BitmapAnchorImage)InnerArray[index]);
            }
            set
            {
                // Null items are rejected; the range check demands an existing index, so the
                // indexer can replace but not append.
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (index < 0 || index >= InnerArray.Count) {
                    throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture,
                        "Invalid Argument {0}: {1}", "index", index));
                }
                InnerArray[index] = value;
                OnChanged();
            }
        }

        internal ArrayList InnerArray
        {
            get { return mOwner.mImageArray; }
        }


        internal void SetRefResolver(ILvRefResolver pRefResolver)
        {
            this.mRefResolver = pRefResolver;
        }

        #region Collection Members


        /// <summary>
        /// Explicit accessors keep the handlers in mObservs, which OnChanged invokes.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                mObservs += value;
            }
            remove
            {
                mObservs -= value;
            }
        }

        #endregion

        #region IList Members

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (BitmapAnchorImage)value;
            }
        }

        /// <summary>
        /// Before enumerating, the last item is recorded in BitmapAnchorFilenameEditor.mLastImage;
        /// on an empty list the index is -1, the exception is caught and traced, and enumeration
        /// still proceeds.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            try
            {
                BitmapAnchorFilenameEditor.mLastImage = (BitmapAnchorImage)InnerArray[InnerArray.Count - 1];
            }
            catch (Exception thrown)
            {
                System.Diagnostics.Trace.WriteLine(this.ToString() + ": Error: " + thrown.Message);
            }
            return this.InnerArray.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return this.InnerArray.Count;
            }
        }

        public void RemoveAt(int index)
        {
            // Same bounds rule as the indexer; each successful removal raises Changed.
            if ((index < 0) || (index >= this.InnerArray.Count)) {
                throw new ArgumentOutOfRangeException(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "Invalid Argument {0}: {1}", "index", index));
            }

            InnerArray.RemoveAt(index);
            OnChanged();
        }

        /// <summary>
        /// An item not in the list is ignored silently.
        /// </summary>
        public void Remove(object value)
        {
            int index = InnerArray.IndexOf(value, 0);

            if (index != -1) {
                RemoveAt(index);
            }
        }

        public void Insert(int index, object value)
        {
            BitmapAnchorImage bai = null;

            if (value == null) {
                throw new ArgumentNullException("value");
            }
            // Unlike the indexer, index may equal Count, which appends at the end.
            if ((index < 0) || (index > this.InnerArray.Count)) {
                throw new ArgumentOutOfRangeException(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "Invalid Argument {0}: {1}", "index", index));
            }
            // Items get the owner and resolver before insertion, so their path handling works as
            // soon as they are in the list.
            if (this.mRefResolver != null) {
                bai = value as BitmapAnchorImage;
                if (bai != null) {
                    bai.SetRefResolver(this.mOwner, this.mRefResolver);
                }
            }
            InnerArray.Insert(index, value);
            OnChanged();
        }

        public int IndexOf(object value)
        {
            // Null throws instead of returning -1, so Contains(null) throws as well.
            if (value == null) {
                throw new ArgumentNullException(String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    "Invalid Argument {0}: {1}", "value", "null"));
            }
            return InnerArray.IndexOf(value, 0);
        }


        #endregion

        #region ICollection Members

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Clear()
        {
            InnerArray.Clear();
        }

        public bool Contains(object value)
        {
            return (IndexOf(value) != -1);
        }

        /// <summary>
        /// Copies the items into dest starting at position index, in list order.
        /// </summary>
        void ICollection.CopyTo(Array dest, int index)
        {
            int count = InnerArray.Count;
            for (int i = 0; i < count; i++) {
                dest.SetValue(InnerArray[i], i + index);
            }
        }

        #endregion
        #region ICollection Members

        /// <summary>
        /// Used when the collection editor adds an item: it is appended, given the owner's resolver
        /// if it is a BitmapAnchorImage, and Changed is raised; the return value is the new index.
        /// </summary>
        int IList.Add(object item)
        {
            // The reference locator has been passed down from its owner control
            //  to this collection and has been stored here.
            // Now we apply it to items added to the collection. 
            int i = InnerArray.Add(item);
            BitmapAnchorImage bai = item as BitmapAnchorImage;

            if (mRefResolver != null && bai != null) {
                bai.SetRefResolver(mOwner, mRefResolver);
            }
            if (bai != null && !string.IsNullOrEmpty(bai.Path) && !mPictureLoaded) {
                mPictureLoaded = true;
            }
            OnChanged();
            return i;
        }

        #endregion

        #region IList Members

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region ICollection Members

        bool ICollection.IsSynchronized
        {
            get
            {
                return false;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }
        #endregion


    }
}
