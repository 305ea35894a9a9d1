/*
 * Shows one of a list of images, chosen by the numeric value of a tag. LoadControl reads size,
 * location and an "Images" list from XML, where each entry becomes an image with an inclusive
 * Min..Max value range, and then shows the image for value 0. UpdateView converts each tag value
 * to a double, truncates it to int and passes it to ShowImage. ShowImage picks the first image
 * whose range contains that value, starts or stops frame animation and queues a repaint. OnPaint
 * stretches the current bitmap over the client area, and OnNextFrame repaints when the animator
 * reports a new frame of that bitmap; mBitmapToDraw and mLastPictureIndex carry the state between
 * these steps.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;
using vellaro.logiVis.Model;
using vellaro.logiVis.Common;

namespace vellaro.logiVis.Controls
{
    /// <summary>
    /// Bitmap anchor control for logiVis View
    /// Shows an image depending on the tag value
    /// </summary>
    internal class LvCtrlBitmapAnchor : LvCtrlBase
    {
        // LvImage to draw
        private LvBitmap mBitmapToDraw;
        // Synchronization Object #51096;
        private readonly object BitmapLock = new object();

        // property variables
        private ILvControlHost mControlHost;
        /// <summary>
        /// Cached container background, fetched from the host the first time ContainerBackground is
        /// read after LoadControl has set mControlHost.
        /// </summary>
        private Bitmap mRefContainerBackground;
        /// <summary>
        /// Images in the order they were read. The order matters because GetDynImage returns the
        /// first range that contains a value, so where ranges overlap the earlier entry wins.
        /// </summary>
        private List<vellaro.logiVis.View.LvDynImage> mImgList = new List<vellaro.logiVis.View.LvDynImage>();

        // remember last picture
        private int mLastPictureIndex = -1;

        public LvCtrlBitmapAnchor()
            : base()
        {
            // The tag value is read as a number and used to select an image.
            this.ItemType = LvTag.LvValueType.DOUBLE;
        }

        // Liste der dyn. Bilder
        public List<vellaro.logiVis.View.LvDynImage> ImgList
        {
            // Returns the live list, so entries added through this property take part in image
            // selection.
            get { return mImgList; }
        }

        /// <summary>
        /// BitmapToDraw
        /// </summary>
        public LvBitmap BitmapToDraw
        {
            get { return mBitmapToDraw; }
            // Setting the bitmap here bypasses ShowImage, so neither mLastPictureIndex nor the
            // animation state is updated.
            set { this.mBitmapToDraw = value; }
        }

        // Container background image
        // ---------------
        public Bitmap ContainerBackground
        {
            get
            {
                // Only a non-null result is kept, so a host that returns null is asked again on
                // the next read.
                if ((mRefContainerBackground == null) && (mControlHost != null))
                {
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }

        // LoadControl
        //
        public override void LoadControl(System.Xml.XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            // Stored before the children are parsed, because ReadDynImages passes the host to each
            // LvDynImage and ContainerBackground needs it.
            mControlHost = pControlHost;

            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList childNodes = pXmlElem.ChildNodes;

                foreach (XmlNode item in childNodes)
                {
                    if (item is XmlElement)
                    {
                        XmlElement xmlElem = (XmlElement)item;
                        // Elements are applied in document order, so a later Size or Location
                        // overrides an earlier one; unknown names go to LoadProperty in the base
                        // class.
                        switch (xmlElem.Name)
                        {
                            case "Size":
                            case "ClientSize":
                                this.Size = GetClientSizeFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Location":
                                this.Location = GetLocationFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Images":
                                // ShowImage(0) runs right after the images are read, so the
                                // control starts with the image whose range contains 0, or with
                                // none if no range does.
                                ReadDynImages(xmlElem);
                                // init with first image
                                ShowImage(0);
                                break;

                            default:
                                base.LoadProperty(xmlElem);
                                break;
                        }
                    }
                }
            }
        }		//LoadControl

        // UpdateView
        //
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            double dValueAct;
            int iValue;

            try
            {
                dValueAct = (double)LvTag.ConvertValue(pTag.ValueRaw, LvTag.LvValueType.DOUBLE);
                // The cast truncates toward zero: 2.9 selects the range that contains 2, and -0.5
                // becomes 0.
                iValue = (int)dValueAct;
                ShowImage(iValue);
            }
            catch
            {
                // A failed conversion, or an exception while switching images, is reported as
                // Incomplete instead of reaching the caller.
                return LvUpdateViewResult.Incomplete;
            }
            return LvUpdateViewResult.Ok;
        }		//UpdateView

        /// <summary>
        /// Example with ranges [0..0] and [1..5], last index 0, value 3: the match is index 1, so
        /// animation of the old bitmap stops, the new bitmap is stored, a repaint is queued and the
        /// last index becomes 1. Value 9 finds no range, which clears the bitmap and resets the
        /// index to -1.
        /// </summary>
        private void ShowImage(int pValue)
        {
            // find image
            int imgIdx = GetDynImage(pValue);
            // The animation of the image shown so far stops when another one, or none, takes its
            // place; Animate below starts it again when it is shown again.
            if ((imgIdx != mLastPictureIndex) && (mBitmapToDraw != null))
            {
                vellaro.logiVis.Common.ImageAnimator.StopAnimate(mBitmapToDraw.Bitmap, new EventHandler(this.OnNextFrame));
            }
            if (imgIdx > -1)
            {
                // did it change?
                if (mLastPictureIndex != imgIdx)
                {
                    lock (BitmapLock)
                    {
                        // The swap is done under BitmapLock.
                        mBitmapToDraw = ImgList[imgIdx].Img;
                    }
                    this.Invalidate();
                    // remember last pic index
                    mLastPictureIndex = imgIdx;
                }
            }
            else
            {
                // With no matching range the bitmap is cleared, so OnPaint draws nothing over the
                // background.
                mBitmapToDraw = null;
                mLastPictureIndex = -1;
                this.Invalidate();
            }
            // Animate is called on every pass that ends with an animatable bitmap, even when the
            // index did not change.
            if (mBitmapToDraw != null && mBitmapToDraw.CanAnimate)
            {
                // Animate images that are animated
                vellaro.logiVis.Common.ImageAnimator.Animate(mBitmapToDraw.Bitmap, new EventHandler(this.OnNextFrame));
            }
        }

        // get Index of a matching dyn. image
        public int GetDynImage(int pValue)
        {
            // Linear scan with inclusive bounds: with Min 0 and Max 10, both 0 and 10 match.
            // Returns -1 when the list is empty or no range contains the value.
            for (int i = 0; i < ImgList.Count; i++)
            {
                if ((pValue >= ImgList[i].Min) && (pValue <= ImgList[i].Max))
                {
                    return i;
                }
            }
            return -1;
        }


        // getDynBitmap
        //
        public bool GetDynImage(int pValue, out LvBitmap pBitmap)
        {
            // Uses the same first-match rule as the index overload but hands back the image
            // itself.
            pBitmap = null;
            foreach (LvDynImage img in ImgList)
            {
                if ((pValue >= img.Min) && (pValue <= img.Max))
                {
                    try
                    {
                        pBitmap = img.Img;
                    }
                    catch (Exception ex)
                    {
                        MyLvView().ShowErrorMessage(ex.Message);
                    }
                    // True is returned on a match even if reading Img threw; in that case pBitmap
                    // stays null and the message goes to the view.
                    return true;
                }
            }
            return false;
        }		//GetDynImage

        // draw background
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // draw background if it's transparent
            if (BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    // Copies the part of the container background that lies under this control,
                    // using Location as the source offset. For example, at location (40,20) with
                    // size 100x30 the source rectangle is (40,20,100,30).
                    e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
                }
                else
                    base.OnPaintBackground(e);
            }
            else
                base.OnPaintBackground(e);
        }		//OnPaintBackground

        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            if (BitmapToDraw != null && BitmapToDraw.Bitmap != null)
            {
                // The whole bitmap is stretched to the client size, and its ImageAttributes are
                // applied when it has them.
                vellaro.logiVis.Common.ImageAnimator.UpdateFrames(BitmapToDraw.Bitmap);
                // with ImageAttributes?
                if (BitmapToDraw.ImageAttributes != null)
                    e.Graphics.DrawImage(BitmapToDraw.Bitmap,
                        new Rectangle(0, 0, Width, Height), 0, 0, BitmapToDraw.Bitmap.Width, BitmapToDraw.Bitmap.Height,
                        GraphicsUnit.Pixel, BitmapToDraw.ImageAttributes);
                else
                    // draw w/o Attributes
                    e.Graphics.DrawImage(BitmapToDraw.Bitmap,
                        new Rectangle(0, 0, Width, Height), new Rectangle(0, 0, BitmapToDraw.Bitmap.Width, BitmapToDraw.Bitmap.Height),
                        GraphicsUnit.Pixel);
            }
        }

        // Eventhandler for Next Frame from Animation
        //
        private void OnNextFrame(object o, EventArgs e)
        {

            vellaro.logiVis.Common.AnimateEventArgs lAnimateArgs = e as vellaro.logiVis.Common.AnimateEventArgs;
            // Frame events for any other image, such as one no longer shown, are ignored. They
            // come on the animation thread, so a throw here would end the program.
            LvBitmap lBitmap = BitmapToDraw;
            if ((lAnimateArgs == null) || (lBitmap == null) || (lAnimateArgs.Img != lBitmap.Bitmap))
            {
                return;
            }

            this.Invalidate();
        }

        // Dyn. Bilder auslesen
        private void ReadDynImages(System.Xml.XmlElement pXmlElem)
        {
            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList childNodes = pXmlElem.ChildNodes;

                // read images
                //
                foreach (XmlNode lImageNode in childNodes)
                {
                    int imgMax = 0;
                    int imgMin = 0;
                    string imgPath = null;
                    if (LvDynImage.ReadDynImage(lImageNode, out imgMin, out imgMax, out imgPath))
                    {
                        // ReadDynImage decides for each child node whether it is a valid entry,
                        // and rejected nodes are skipped. Images are appended, so a second Images
                        // element extends the list rather than replacing it.
                        ImgList.Add(new LvDynImage(imgMin, imgMax, imgPath, MyLvView().ProjURLBase, mControlHost));
                    }
                }
            }
        }		//ReadDynImages

        /// <summary>
        /// Stops the animation of the image shown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (mBitmapToDraw != null))
            {
                // Stops the animation of the bitmap that is shown now, which is the one ShowImage
                // last started.
                vellaro.logiVis.Common.ImageAnimator.StopAnimate(mBitmapToDraw.Bitmap, new EventHandler(this.OnNextFrame));
            }
            // call base
            base.Dispose(disposing);
        }
    }		//LvCtrlBitmapAnchor
}		//Namespace
