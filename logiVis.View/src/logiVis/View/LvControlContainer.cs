/*
 * A WinForms control that hosts a page's controls and paints them over a cached background bitmap
 * built from a colour and an optional image. Setting BackgroundImagePage or BackgroundColor
 * rebuilds that bitmap through BuildBackgroundImage. Setting BackgroundImagePageLayout rebuilds it
 * only when an image is set. ContainerBackground builds the bitmap lazily while it is still null,
 * and OnPaintBackground copies the invalidated region from it. As ILvControlHost, it gives hosted
 * controls access to the owning LvPage: bitmap lookup through the page cache, fault reports to the
 * view's DataManager, page navigation and logging. The owning page must be passed at construction,
 * because GetLvBitmap, OpenPage and the Dispose log lines read it without a null check.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Common;
using vellaro.LcCommon.LcTools;

namespace vellaro.logiVis.View {
   public class LvControlContainer : Control, ILvControlHost {
      /// <summary>
      /// Layout name matched against the switch cases in BuildBackgroundImage. The empty default,
      /// like any name that is not listed, selects tiling.
      /// </summary>
      private string mBackgroundImagePageLayout = "";
      private ILogging mLogger;
      /// <summary>
      /// Source image together with its ImageAttributes. While it is null, only the colour fill is
      /// drawn.
      /// </summary>
      private LvBitmap mBackgroundImagePage;
      /// <summary>
      /// Composed bitmap at container size, replaced on every successful BuildBackgroundImage call.
      /// It stays null until the first build with a positive size.
      /// </summary>
      private Bitmap mBackgroundToDraw;
      /// <summary>
      /// Color.Empty marks that no colour has been set, so both the getter and BuildBackgroundImage
      /// fall back to the "Control" conversion.
      /// </summary>
      private Color mBackgroundColor = Color.Empty;
      private LvPage mParentPage;

      public LvControlContainer(LvPage pLvPage, ILogging pLogger) {
         mParentPage = pLvPage;
         mLogger = pLogger;
      }

      #region --- public ---
      /// <summary>
      /// Rebuilds unconditionally, so assigning null produces a background that is only a colour
      /// fill.
      /// </summary>
      public LvBitmap BackgroundImagePage {
         get { return mBackgroundImagePage; }
         set {
            mBackgroundImagePage = value;
            BuildBackgroundImage();
         }
      }
      /// <summary>
      /// The layout is only read inside the image branch of BuildBackgroundImage, so without an
      /// image there is nothing to rebuild.
      /// </summary>
      public string BackgroundImagePageLayout {
         get { return mBackgroundImagePageLayout; }
         set {
            mBackgroundImagePageLayout = value;
            if (mBackgroundImagePage != null) {
               BuildBackgroundImage();
            }
         }
      }
      /// <summary>
      /// Builds on first access, but can still return null while Width or Height is below 1,
      /// because BuildBackgroundImage returns early in that case.
      /// </summary>
      public Bitmap ContainerBackground {
         get {
            if (mBackgroundToDraw == null) {
               BuildBackgroundImage();
            }
            return mBackgroundToDraw;
         }
      }
      /// <summary>
      /// When no colour is set, returns what LvConverter gives for "Control" with White as the
      /// second argument. BuildBackgroundImage passes LightGray there instead for the same case.
      /// </summary>
      public Color BackgroundColor {
         get {
            if (mBackgroundColor == Color.Empty) {
               return LvConverter.ConvertToColor("Control", Color.White);
            } else {
               return mBackgroundColor;
            }
         }
         set {
            mBackgroundColor = value;
            BuildBackgroundImage();
         }
      }

      /// <summary>
      /// Renders a fresh bitmap sized to the control by filling the client rectangle and then
      /// drawing the image as BackgroundImagePageLayout selects. While the control has no area it
      /// returns at once and keeps any earlier bitmap.
      /// </summary>
      public void BuildBackgroundImage() {
         // Bitmap cannot be created with a zero or negative dimension, so a control that has not
         // been sized yet is skipped.
         if (Width < 1 || Height < 1) { return; }

         mBackgroundToDraw = new Bitmap(Width, Height);
         using (Graphics myGr = Graphics.FromImage(mBackgroundToDraw)) {
            // Because the field is set here, the BackgroundColor getter returns it unchanged.
            if (mBackgroundColor != Color.Empty) {
               SolidBrush myColorbackground = new SolidBrush(this.BackgroundColor);
               myGr.FillRectangle(myColorbackground, this.ClientRectangle);
            } else {
               SolidBrush mySystemColorHelper = new SolidBrush(LvConverter.ConvertToColor("Control", Color.LightGray));
               myGr.FillRectangle(mySystemColorHelper, this.ClientRectangle);
            }
            // The source rectangle always covers the whole image; the layouts differ only in the
            // destination rectangle.
            if (mBackgroundImagePage != null) {
               Rectangle myImageSource =
                  new Rectangle(0,
                                0,
                                BackgroundImagePage.Bitmap.Width,
                                BackgroundImagePage.Bitmap.Height);
               Rectangle myImageDest = Rectangle.Empty;
               switch (BackgroundImagePageLayout) {
                  // Tiling handles "Tile", the empty string and any name not listed below. One
                  // extra tile per axis covers the partial edge. For example, a width of 250 with
                  // a 100-pixel image gives 250 / 100 + 1 = 3 columns at x 0, 100 and 200, and the
                  // last one is clipped by the bitmap edge.
                  default:
                     int myHorizCount = Width / BackgroundImagePage.Bitmap.Width + 1;
                     int myVertCount = Height / BackgroundImagePage.Bitmap.Height + 1;
                     for (int iY = 0; iY < myVertCount; iY++) {
                        for (int iX = 0; iX < myHorizCount; iX++) {
                           myImageDest =
                              new Rectangle(iX * BackgroundImagePage.Bitmap.Width,
                                            iY * BackgroundImagePage.Bitmap.Height,
                                            BackgroundImagePage.Bitmap.Width,
                                            BackgroundImagePage.Bitmap.Height);
                           myGr.DrawImage(BackgroundImagePage.Bitmap,
                                          myImageDest,
                                          myImageSource.X,
                                          myImageSource.Y,
                                          myImageSource.Width,
                                          myImageSource.Height,
                                          GraphicsUnit.Pixel,
                                          BackgroundImagePage.ImageAttributes);
                        }
                     }
                     break;
                  // Centres the image on each axis where it is smaller than the container. On an
                  // axis where it is as large or larger, it stays at 0 and is cut off at the right
                  // or bottom. For example, a width of 500 with a 300-pixel image gives left =
                  // (500 - 300) / 2 = 100.
                  case "Center":
                     int myImageDestTop = 0;
                     int myImageDestLeft = 0;
                     if (Width > BackgroundImagePage.Bitmap.Width) {
                        myImageDestLeft = Math.Abs((Width - BackgroundImagePage.Bitmap.Width)) / 2;
                     }
                     if (Height > BackgroundImagePage.Bitmap.Height) {
                        myImageDestTop = Math.Abs((Height - BackgroundImagePage.Bitmap.Height)) / 2;
                     }
                     myImageDest =
                        new Rectangle(myImageDestLeft,
                                      myImageDestTop,
                                      BackgroundImagePage.Bitmap.Width,
                                      BackgroundImagePage.Bitmap.Height);
                     myGr.DrawImage(BackgroundImagePage.Bitmap,
                                    myImageDest,
                                    myImageSource.X,
                                    myImageSource.Y,
                                    myImageSource.Width,
                                    myImageSource.Height,
                                    GraphicsUnit.Pixel,
                                    BackgroundImagePage.ImageAttributes);
                     break;
                  case "Zoom":
                     // Scales by the width ratio only and centres vertically. For example, an
                     // 800x600 container with a 400x200 image gives factor 2.0, a destination of
                     // 800x400 and top = (600 - 400) / 2 = 100; a taller image gets a negative top.
                     double myZoomfactor = (System.Convert.ToDouble(Width) / System.Convert.ToDouble(BackgroundImagePage.Bitmap.Width));
                     int myTop = (Height - System.Convert.ToInt32(BackgroundImagePage.Bitmap.Height * myZoomfactor)) / 2;
                     myImageDest = new Rectangle(0, myTop, System.Convert.ToInt32(BackgroundImagePage.Bitmap.Width * myZoomfactor), System.Convert.ToInt32(BackgroundImagePage.Bitmap.Height * myZoomfactor));

                     myGr.DrawImage(BackgroundImagePage.Bitmap,
                     myImageDest,
                     myImageSource.X,
                     myImageSource.Y,
                     myImageSource.Width,
                     myImageSource.Height,
                     GraphicsUnit.Pixel,
                     BackgroundImagePage.ImageAttributes);
                     break;
                  // Draws the image at its natural size from the top-left corner; anything beyond
                  // the container is clipped.
                  case "None":
                     myImageDest = new Rectangle(0, 0, BackgroundImagePage.Bitmap.Width, BackgroundImagePage.Bitmap.Height);
                     myGr.DrawImage(BackgroundImagePage.Bitmap,
                                                          myImageDest,
                                                          myImageSource.X,
                                                          myImageSource.Y,
                                                          myImageSource.Width,
                                                          myImageSource.Height,
                                                          GraphicsUnit.Pixel,
                                                          BackgroundImagePage.ImageAttributes);
                     break;

                  // Scales the image to the full container size, ignoring its aspect ratio.
                  case "Stretch":
                     myImageDest = new Rectangle(0, 0, Width, Height);
                     myGr.DrawImage(BackgroundImagePage.Bitmap,
                                    myImageDest,
                                    myImageSource.X,
                                    myImageSource.Y,
                                    myImageSource.Width,
                                    myImageSource.Height,
                                    GraphicsUnit.Pixel,
                                    BackgroundImagePage.ImageAttributes);
                     break;

               }
            }
         }
      }
      #endregion

      #region --- protected ---
      /// <summary>
      /// When disposing, releases the source image's bitmap and the composed background. Exceptions
      /// from the base disposal are logged instead of rethrown. Start and finish are logged when a
      /// logger is present, and that logging needs mParentPage to be set.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Disposing LvControlContainer for page " + mParentPage.PageURL + "..."); }
         if (disposing) {
            if (this.mBackgroundImagePage != null && this.mBackgroundImagePage.Bitmap != null) {
               this.mBackgroundImagePage.Bitmap.Dispose();
            }
            if (this.mBackgroundToDraw != null) {
               this.mBackgroundToDraw.Dispose();
            }
         }
         try {
            base.Dispose(disposing);
            if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Disposing LvControlContainer for page " + mParentPage.PageURL + " finished!"); }
         } catch (Exception ex) {
            if (mLogger != null) { mLogger.Log(this.GetType().ToString(), "DEB", "Error on disposing LvControlContainer for page " + mParentPage.PageURL + " (" + ex.Message + ")!"); }
         }
      }
      /// <summary>
      /// Uses the clip rectangle as both source and destination, so the cached pixels map one to
      /// one and only the invalidated area is copied.
      /// </summary>
      protected override void OnPaintBackground(PaintEventArgs pevent) {
         pevent.Graphics.DrawImage(ContainerBackground,
                                   pevent.ClipRectangle,
                                   pevent.ClipRectangle,
                                   GraphicsUnit.Pixel);
      }
      /// <summary>
      /// Left empty: the container draws nothing beyond its background, and the hosted child
      /// controls paint themselves.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e) {
      }
      #endregion // End of overrides

      #region ILvControlHost Members
      /// <summary>
      /// Lets hosted controls read the same lazily built background the container paints from.
      /// </summary>
      public Bitmap GetContainerBackground() {
         return ContainerBackground;
      }

      /// <summary>
      /// Forwards the fault to the view's DataManager, stamped with the local current time. Without
      /// a parent page, the fault is dropped silently.
      /// </summary>
      public void AddFault(Control pControl, string pFaultText) {
         if (mParentPage != null) {
            mParentPage.MyLvView.DataManager.AddFault(pControl, DateTime.Now, pFaultText);
         }
      }
      /// <summary>
      /// Delegates to the parent page's per-page cache, so repeated calls with the same path return
      /// the same LvBitmap instance.
      /// </summary>
      public LvBitmap GetLvBitmap(string pPath) {
         return mParentPage.GetLvBitmap(pPath);
      }

      /// <summary>
      /// Explicit implementation, so it can only be called through an ILvControlHost reference. It
      /// logs through the view's logger rather than mLogger.
      /// </summary>
      void ILvControlHost.OpenPage(string pPageName) {
         ILogging myLogger = mParentPage.MyLvView.Logger;
         if (myLogger != null) {
            myLogger.Log(this.ToString(), "INF", "Trying to open page " + pPageName);
         }
         mParentPage.MyLvView.OpenPage(pPageName);
      }

      /// <summary>
      /// Messages are dropped when no logger was given at construction.
      /// </summary>
      public void LogMessage(string pSender, string pSeverity, string pMessage) {
         if (mLogger != null) {
            mLogger.Log(pSender, pSeverity, pMessage);
         }
      }

      #endregion
   }
}
