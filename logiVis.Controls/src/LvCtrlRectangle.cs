/*
 * Paints a rectangle filled with the control's ForeColor, with an optional border. LoadControl
 * reads size, location, frame color, frame thickness and border type from child XML elements and
 * passes the rest to LoadProperty. OnPaintBackground fills a transparent BackColor with the
 * matching slice of the container background. OnPaint then fills the client area and draws a 2D or
 * 3D frame according to Border.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.Controls
{
    class LvCtrlRectangle : View.LvCtrlBase
    {
        public enum BorderType
        {
            None,
            Frame2D,
            Frame3D
        }
        private ILvControlHost mControlHost;
        /// <summary>
        /// Container background, fetched from the host on first use and kept once the host returns
        /// one.
        /// </summary>
        private Bitmap mRefContainerBackground;

        public Bitmap ContainerBackground
        {
            get
            {
                if (mRefContainerBackground == null)
                {
                    if (mControlHost != null)
                    {
                        mRefContainerBackground = mControlHost.GetContainerBackground();
                    }
                }
                return mRefContainerBackground;
            }
        }

        /// <summary>
        /// Used only by the Frame2D border.
        /// </summary>
        public Color FrameColor { get; private set; }
        public BorderType Border { get; private set; }
        /// <summary>
        /// Frame2D border width in pixels. Loading keeps it at 1 or more, but without a
        /// FrameThickness element it stays 0 and no frame shows.
        /// </summary>
        public int FrameThickness { get; private set; }

        public LvCtrlRectangle()
        {
        }

        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            mControlHost = pControlHost;
            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList elemList = pXmlElem.ChildNodes;
                foreach (XmlNode xmlNode in elemList)
                {
                    if (xmlNode is XmlElement)
                    {
                        XmlElement lXmlElem = (XmlElement)xmlNode;
                        switch (lXmlElem.Name)
                        {
                            case "Size":
                            case "ClientSize":
                                Size = GetClientSizeFromString(lXmlElem.GetAttribute("value"));
                                break;
                            case "Location":
                                Location = GetLocationFromString(lXmlElem.GetAttribute("value"));
                                break;
                            case "FrameColor":
                                FrameColor = GetColorFromString(lXmlElem.GetAttribute("value"), Color.Black);
                                break;
                            case "FrameThickness":
                                // Unreadable text and values below 1 both give 1, so "0" or "-3"
                                // become 1.
                                try
                                {
                                    FrameThickness = Convert.ToInt32(lXmlElem.GetAttribute("value"));
                                }
                                catch
                                {
                                    FrameThickness = 1;
                                }
                                if (FrameThickness < 1)
                                {
                                    FrameThickness = 1;
                                }
                                break;
                            case "Border":
                                // Enum.Parse also takes the member's number, so "2" gives Frame3D;
                                // an unknown name falls back to None.
                                try
                                {
                                    Border = (BorderType)Enum.Parse(typeof(BorderType), lXmlElem.GetAttribute("value"));
                                }
                                catch (System.ArgumentException)
                                {
                                    Border = BorderType.None;
                                }
                                break;
                            default:
                                LoadProperty(lXmlElem);
                                break;
                        }
                    }
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Fill and frame are laid out from the full client area, so the whole control is
            // repainted after a size change.
            Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackColor == System.Drawing.Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
                }
                else
                {
                    base.OnPaintBackground(e);
                }
            }
            else
            {
                base.OnPaintBackground(e);
            }

        }
        /// <summary>
        /// With Frame2D, the whole area is filled with FrameColor and a smaller ForeColor rectangle
        /// goes on top. At 100x50 with thickness 4, the inner 96x46 sits at (2,2), leaving a
        /// 2-pixel frame on every side. With thickness 3, the inner 97x47 sits at (1,1), leaving 1
        /// pixel at left and top and 2 at right and bottom.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grOut = e.Graphics;
            System.Drawing.SolidBrush bgBrush = new System.Drawing.SolidBrush(ForeColor);
            Rectangle area = ClientRectangle;
            // A Border value outside the three members draws nothing.
            switch (Border)
            {
                case BorderType.Frame3D:
                    grOut.FillRectangle(bgBrush, area);
                    Draw3DBorder(grOut);
                    break;
                case BorderType.None:
                    grOut.FillRectangle(bgBrush, area);
                    break;
                case BorderType.Frame2D:
                    bgBrush.Color = FrameColor;
                    grOut.FillRectangle(bgBrush, area);
                    bgBrush.Color = ForeColor;
                    area.Height = (area.Height - FrameThickness);
                    area.Width = (area.Width - FrameThickness);
                    area.Offset(FrameThickness / 2, FrameThickness / 2);
                    grOut.FillRectangle(bgBrush, area);
                    break;
            }
            bgBrush.Dispose();
        }

        private void Draw3DBorder(Graphics g)
        {
            // Pens.White is 1 pixel wide, so the lines fall on the last pixel row and column.
            int lPenWidth = (int)Pens.White.Width;

            // Dark gray along the top and left, white along the bottom and right. For a 100x50
            // control, the right line runs from (99,0) to (99,49). OnPaint fills first, so these
            // lines stay visible on top.
            g.DrawLine(System.Drawing.Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Width - lPenWidth, ClientRectangle.Top));
            g.DrawLine(System.Drawing.Pens.DarkGray, new Point(ClientRectangle.Left, ClientRectangle.Top), new Point(ClientRectangle.Left, ClientRectangle.Height - lPenWidth));
            g.DrawLine(System.Drawing.Pens.White, new Point(ClientRectangle.Left, ClientRectangle.Height - lPenWidth), new Point(ClientRectangle.Width - lPenWidth, ClientRectangle.Height - lPenWidth));
            g.DrawLine(System.Drawing.Pens.White, new Point(ClientRectangle.Width - lPenWidth, ClientRectangle.Top), new Point(ClientRectangle.Width - lPenWidth, ClientRectangle.Height - lPenWidth));
        }
    }
 }
