namespace vellaro.logiVis.Common
{
    /// <summary>
    /// LvBitmap
    /// </summary>
    public class LvBitmap
    {
        #region Attributes

        /// <summary>
        /// Backing store of the bitmap to display
        /// </summary>
        private System.Drawing.Bitmap mBitmap;

        /// <summary>
        /// Backing store of the image attributes
        /// </summary>
        private System.Drawing.Imaging.ImageAttributes mImageAttributes;

        /// <summary>
        /// Backing store of the picture as a byte array
        /// </summary>
        private byte[] mByteArray;

        /// <summary>
        /// Backing store of the PicturePath property
        /// </summary>
        private string mPicturePath = string.Empty;   

        #endregion Attributes

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPicturePath">Picture path to the bitmap</param>
        public LvBitmap(string pPicturePath)
        {
            mPicturePath = pPicturePath;

            // Any failure while loading yields a 100 by 100 red-cross placeholder instead of an
            // exception.
            try
            {
                // With a null or empty path no load is attempted, so Bitmap stays null and
                // CanAnimate stays false.
                if (mBitmap == null && !string.IsNullOrEmpty(mPicturePath))
                {
                    if (!LvStream.GetByteArrayAndBitmap(mPicturePath, out mByteArray, out mBitmap))
                    {
                        // A false return means the picture could not be read. The placeholder
                        // keeps Bitmap non-null.
                        mBitmap = LvErrorSymbols.DrawNotFoundBitmap(new System.Drawing.Rectangle(0, 0, 100, 100));
                    }

                    // Update the Animation Flag
                    UpdateAnimationFlag();
                }
            }
            catch
            {
                mBitmap = LvErrorSymbols.DrawNotFoundBitmap(new System.Drawing.Rectangle(0, 0, 100, 100));

                // Update the Animation flag
                UpdateAnimationFlag();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pBitmap">Bitmap</param>
        /// <param name="pImageAttributes">ImageAttributes</param>
        public LvBitmap(System.Drawing.Bitmap pBitmap, System.Drawing.Imaging.ImageAttributes pImageAttributes)
        {
            // Goes through the property so that CanAnimate follows the given bitmap.
            Bitmap = pBitmap;
            mImageAttributes = pImageAttributes;
        }

        /// <summary>
        /// This attribute containse the animate flag, this means, that the
        /// image contains more than one frame
        /// </summary>
        public bool CanAnimate { get; private set; }

        /// <summary>
        /// Bitmap to display
        /// </summary>
        public System.Drawing.Bitmap Bitmap
        {
            get
            {
                return mBitmap;
            }
            set
            {
                mBitmap = value;

                // Update the Animation Flag
                UpdateAnimationFlag();
            }
        }
       
        /// <summary>
        /// Updates the animation flag of the resource
        /// </summary>
        private void UpdateAnimationFlag()
        {
            // Must run after every change of mBitmap. It is true only for images ImageAnimator can
            // animate, such as multi-frame GIFs.
            CanAnimate = false;
            if( mBitmap != null )
            {
                if (System.Drawing.ImageAnimator.CanAnimate(mBitmap))
                {
                    CanAnimate = true;
                }
            }
        }

        /// <summary>
        /// The image attribut that is used when drawing the image
        /// </summary>
        public System.Drawing.Imaging.ImageAttributes ImageAttributes
        {
            get
            {
                return mImageAttributes;
            }
            set
            {
                mImageAttributes = value;
            }
        }

        /// <summary>
        /// Gets or sets the picture path to the image
        /// After set, the bitmap is deleted 
        /// </summary>
        public string PicturePath
        {
            get
            {
                return mPicturePath;
            }
            set
            {
                mPicturePath = value;

                // The old bitmap is dropped but not reloaded. Bitmap stays null until ReloadBitmap
                // is called.
                mBitmap = null;
                CanAnimate = false;
            }
        }

        /// <summary>
        /// Reloads the bitmap from the current picture path 
        /// (Needed when the picture path property changes)
        /// </summary>
        public void ReloadBitmap()
        {
            // Unlike the path constructor, no placeholder is substituted here, and mByteArray is
            // left as it was.
            mBitmap = LvStream.GetBitmap(mPicturePath);

            UpdateAnimationFlag();
        }
       
    }
}
