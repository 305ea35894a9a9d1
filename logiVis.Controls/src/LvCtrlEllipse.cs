/*
 * Draws a filled ellipse in ForeColor, optionally surrounded by a ring in FrameColor. LoadControl
 * reads size, location, frame colour, frame thickness and border type from XML, falling back to
 * black, 1 and None when a value is bad. OnPaint first draws the container background beneath the
 * control, since OnPaintBackground is empty. It then draws either one ellipse or, for Frame2D, a
 * frame-coloured ellipse with a smaller ForeColor ellipse on top. OnResize queues a repaint so the
 * ellipse follows the new size.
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
    internal class LvCtrlEllipse : LvCtrlBase
    {
        public enum BorderType
        {
            None,
            /// <summary>
            /// Frame2D draws the ring by painting a smaller ellipse over a full-size one.
            /// </summary>
            Frame2D
        }

        // Framecolor
        public Color FrameColor
        {
            get;
            private set;
        }

        // Border
        public BorderType Border
        {
            get;
            private set;
        }

        // Thickness of frame
        public int FrameThickness
        {
            // Stays 0 when the XML has no FrameThickness element; the clamp to at least 1 applies
            // only when the element is present.
            get;
            private set;
        }

        // property variables
        private ILvControlHost mControlHost;
        private Bitmap mRefContainerBackground;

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

        // Load control
        // parameter
        //	pXml:	node to load instream variables from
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

                            case "FrameColor":
                                this.FrameColor = GetColorFromString(xmlElem.GetAttribute("value"), Color.Black);
                                break;

                            case "FrameThickness":
                                try
                                {
                                    // Non-numeric text, including an empty or missing attribute,
                                    // throws and falls back to 1; zero and negative values are
                                    // raised to 1 below.
                                    FrameThickness = Convert.ToInt32(xmlElem.GetAttribute("value"));
                                }
                                catch
                                {
                                    FrameThickness = 1;
                                }
                                if (FrameThickness < 1)
                                    FrameThickness = 1;
                                break;

                            case "Border":
                                try
                                {
                                    // Parsing ignores case, so "frame2d" matches. An unknown name
                                    // or an empty attribute throws ArgumentException and falls
                                    // back to None.
                                    Border = (BorderType)Enum.Parse(typeof(BorderType), xmlElem.GetAttribute("value"), true);
                                }
                                catch (ArgumentException)
                                {
                                    Border = BorderType.None;
                                }
                                break;

                            default:
                                base.LoadProperty(xmlElem);
                                break;
                        }
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Without this repaint, a resized control would keep the ellipse drawn for its old
            // size.
            Invalidate();
        }

        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            // draw container background
            if (ContainerBackground != null)
            {
                // The background is copied regardless of BackColor, and the ellipse is painted
                // over it.
                e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
            }

            SolidBrush myBrush = new SolidBrush(this.ForeColor);
            Rectangle rect = new Rectangle(0, 0, Width, Height);

            switch (Border)
            {
                case BorderType.None:
                    e.Graphics.FillEllipse(myBrush, rect);
                    break;

                case BorderType.Frame2D:
                    myBrush.Color = this.FrameColor;
                    e.Graphics.FillEllipse(myBrush, rect);
                    myBrush.Color = this.ForeColor;
                    rect.Height = rect.Height - FrameThickness;
                    rect.Width = rect.Width - FrameThickness;
                    // Example: size 100x60 with thickness 4 gives an inner rectangle of
                    // (2,2,96,56), a 2-pixel ring on every side. With thickness 5 the offset is 2
                    // by integer division and the inner rectangle is 95x55, so the ring is 2
                    // pixels at left and top and 3 at right and bottom.
                    rect.Offset(FrameThickness / 2, FrameThickness / 2);
                    e.Graphics.FillEllipse(myBrush, rect);
                    break;
            }
            // The brush is created and disposed on each paint.
            myBrush.Dispose();

        }		//OnPaint

        // OnPaintBackground
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // dyn. frame oder gar nichts malen
        }		//OnPaintBackground

    }
}		//namespace vellaro.logiVis.Controls
