/*
 * Fills a rectangle with a colour chosen from the tag value. LoadControl reads size and location,
 * then asks the base class for the colour of value 0 and creates the brush from it. UpdateView
 * converts each tag value to a double, truncates it to int and looks up its colour. It replaces
 * the brush and queues a repaint only when that colour differs from ActColor. OnPaint fills the
 * invalidated area with the brush, over the container background that OnPaintBackground copies
 * when the back colour is transparent.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Runtime.Versioning;
using System.Xml;
using System.Windows.Forms;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;
using vellaro.logiVis.Model;
using vellaro.logiVis.Common;

namespace vellaro.logiVis.Controls
{
    //-------------------------------
    // LvCtrlDynRectangle
    //
    //
    internal class LvCtrlDynRectangle : LvCtrlBase
    {
        /// <summary>
        /// Stays null until a colour has been found; until then OnPaint leaves only the background.
        /// </summary>
        private SolidBrush		mSolidBrush;
        /// <summary>
        /// Set in LoadControl from the location and size, in container coordinates.
        /// </summary>
        private Rectangle		mRectangle;
        private ILvControlHost mControlHost;
        private Bitmap mRefContainerBackground;

        // Constructor
        // ---------------
        public LvCtrlDynRectangle()
            : base()
        {
            // The tag value is read as a number and mapped to a fill colour.
            this.ItemType = LvTag.LvValueType.DOUBLE;
        }

        //-------------------------------
        // ContainerBackground
        //
        public Bitmap ContainerBackground
        {
            get
            {
                if ((mRefContainerBackground == null) && (mControlHost != null))
                {
                    // Only a non-null result is cached, so a null from the host leads to another
                    // request on the next read.
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }

        //-------------------------------
        // LoadControl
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
                }		// foreach
                // Built only when the node has children, after all of them have been applied.
                mRectangle = new Rectangle(Location.X, Location.Y, Width, Height);
                Color color = Color.Black;
                // Colour for value 0. If none is defined, ActColor keeps its default, Color.Empty,
                // and no brush exists until UpdateView finds a colour.
                if (base.GetDynColor(0, out color))
                {
                    ActColor = color;
                    mSolidBrush = new SolidBrush(ActColor);
                }
            }
        }		//LoadControl

        //-------------------------------
        // UpdateView
        //
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            // SuspendLayout is matched by ResumeLayout on both the success path and the exception
            // path.
            SuspendLayout();
            double dValue;
            int iValue;
            Color color = default(Color);
            try
            {
                // The raw value is converted to a double, then truncated to int for the colour
                // lookup. Any failure returns Incomplete and keeps the current colour.
                dValue = (double)LvTag.ConvertValue(pTag.ValueRaw, LvTag.LvValueType.DOUBLE);
                iValue = (int)dValue;
                // Example: if value 3 maps to the colour already shown, nothing is rebuilt and no
                // repaint is queued. If GetDynColor finds no colour, the current colour stays.
                if (base.GetDynColor(iValue, out color) &&
                    (ActColor != color))
                {
                    ActColor = color;
                    if (mSolidBrush != null)
                        mSolidBrush.Dispose();
                    mSolidBrush = new SolidBrush(ActColor);
                    base.Invalidate();
                }
            }
            catch
            {
                ResumeLayout();
                return LvUpdateViewResult.Incomplete;
            }
            ResumeLayout();
            return LvUpdateViewResult.Ok;
        }		//UpdateView

        //-------------------------------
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

        //-------------------------------
        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the clip rectangle is filled; because the whole control has one colour, that
            // covers every invalidated part.
            if (mSolidBrush != null)
                e.Graphics.FillRectangle(mSolidBrush, e.ClipRectangle);
        }		//OnPaint

        /// <summary>
        /// Aktuelle Farbe lesen
        /// </summary>
        public Color ActColor
        {
            get;
            private set;
        }
    }		//LvCtrlDynRectangle
}		//namespace
