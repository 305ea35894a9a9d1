/*
 * Draws a group box: a one-pixel black frame whose top edge is broken by a caption. LoadControl
 * reads caption text, size and location, then creates the text and background brushes from
 * ForeColor and BackColor as they stand after the XML is applied. OnPaint measures the caption,
 * uses half its height both as the offset of the top line and as the caption's left indent, fills
 * the background unless it is transparent, and draws the frame lines and the caption.
 * OnPaintBackground copies the container background beneath the control when the back colour is
 * transparent.
 */
using System.Runtime.Versioning;
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;


namespace vellaro.logiVis.Controls
{
    /// <summary>
    /// Summary description for LvCtrlGroupBox.
    /// Control for logiVis View
    /// GroupBox: UserControl
    /// </summary>
    internal class LvCtrlGroupBox : LvCtrlBase
    {
        // members
        Font mFont;
        /// <summary>
        /// Both brushes are created at the end of LoadControl.
        /// </summary>
        SolidBrush mSolidBrushText;
        SolidBrush mSolidBrushBackground;
        /// <summary>
        /// A new pen is created on each paint.
        /// </summary>
        Pen mPen;
        string mText;
        /// <summary>
        /// Recomputed on each paint from the measured caption height.
        /// </summary>
        int mBorderDistance;
        private ILvControlHost mControlHost;
        private Bitmap mRefContainerBackground;

        // Constructor
        // --------------
        public LvCtrlGroupBox()
            : base()
        {
            mFont = this.Font;
        }

        // Container background image
        // ---------------
        public Bitmap ContainerBackground
        {
            get
            {
                if ((mRefContainerBackground == null) && (mControlHost != null))
                {
                    // Only a non-null result is cached; a null from the host leads to another
                    // request on the next read.
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }

        // Load Control
        //
        public override void LoadControl(System.Xml.XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            mControlHost = pControlHost;

            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList childNodes = pXmlElem.ChildNodes;

                foreach (XmlNode item in childNodes)
                {
                    if (item is XmlElement)
                    {
                        XmlElement xmlElem = (XmlElement)item;
                        switch (xmlElem.Name)
                        {
                            case "Text":
                                this.mText = xmlElem.GetAttribute("value");
                                break;

                            case "Size":
                            case "ClientSize":
                                this.Size = GetClientSizeFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Location":
                                this.Location = GetLocationFromString(xmlElem.GetAttribute("value"));
                                break;

                            default:
                                base.LoadProperty(xmlElem);
                                break;
                        }
                    }
                }
            }
            mSolidBrushText = new SolidBrush(ForeColor);
            mSolidBrushBackground = new SolidBrush(BackColor);
            // The font is read again after the XML is applied, so a font changed while loading is
            // the one used for drawing.
            mFont = this.Font;
        }		//LoadControl

        // OnPaintBackground
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // draw background if it's transparent
            if (BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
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
            //Draw the border 
            mPen = new Pen(Color.Black, 1);
            SizeF textPainted = e.Graphics.MeasureString(mText, mFont);
            // Example: a caption 14 pixels high and 50.2 wide gives a distance of 7. The top line
            // sits at y=7, the left segment runs from 0 to 4, the caption starts at x=7, and the
            // right segment starts at 4 + 53 = 57, just past the caption's end.
            mBorderDistance = Convert.ToInt32(textPainted.Height / 2);

            // fill with background color
            if (this.BackColor != Color.Transparent)
                e.Graphics.FillRectangle(mSolidBrushBackground, ClientRectangle);

            // The side and bottom lines sit on the first and last pixel column and row inside the
            // client area.
            e.Graphics.DrawLine(mPen, 0, mBorderDistance, 0, Height);
            e.Graphics.DrawLine(mPen, Width, Height - 1, 0, Height - 1);
            e.Graphics.DrawLine(mPen, Width - 1, Height, Width - 1, mBorderDistance);
            //left from text
            e.Graphics.DrawLine(mPen, 0, mBorderDistance, mBorderDistance - 3, mBorderDistance);
            //right from text
            e.Graphics.DrawLine(mPen, mBorderDistance - 3 + Convert.ToInt32(textPainted.Width + 3), mBorderDistance, Width, mBorderDistance);

            //Draw the text
            e.Graphics.DrawString(mText, mFont, mSolidBrushText, mBorderDistance, 0);

        }		//OnPaint
    }		// class: LvCtrlGroupBox
}		//namespace
