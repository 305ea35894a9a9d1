/*
 * Fills the control's client area with an ellipse whose colour follows the tag value. The
 * constructor sets the item type to double. LoadControl reads size and location, passes other
 * elements to the base and starts the colour at the loaded ForeColor. UpdateView rounds the value
 * and asks GetDynColor for a colour, repainting only when the colour changes. If no dynamic colour
 * matches, the last colour stays. OnResize repaints, and OnPaintBackground copies the host's
 * container bitmap when BackColor is transparent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.Controls
{
    internal class LvCtrlDynEllipse : LvCtrlBase
    {
        private Bitmap mRefContainerBackground = null;
        private ILvControlHost mControlHost = null;

        public LvCtrlDynEllipse()
            : base()
        {
            // Marks this control's item type as double in the base.
            base.ItemType = LvTagBase.LvValueType.DOUBLE;
        }
        #region IUsrCtrl Member

        /// <summary>
        /// <para>Gets the container background.</para>
        /// <para>@since 4.7</para>
        /// </summary>
        /// <value> The container back ground. </value>
        public Bitmap ContainerBackground
        {
            get
            {
                if (mRefContainerBackground == null && mControlHost != null)
                {
                    // The container bitmap is fetched lazily and kept once the host returns one.
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }

        /// <summary>
        /// <para>Load settings from xml child node pXmlElem</para>
        /// <para>@since 3.5</para>
        /// </summary>
        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            mControlHost = pControlHost;
            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList lChildNodeList = pXmlElem.ChildNodes;
                XmlElement lChildElem;
                foreach (XmlNode node in lChildNodeList)
                {
                    if (node is XmlElement)
                    {
                        lChildElem = (XmlElement)node;
                        switch (lChildElem.Name)
                        {
                            case "Size":
                            case "ClientSize":
                                base.Size = GetClientSizeFromString(lChildElem.GetAttribute("value"));
                                break;
                            case "Location":
                                base.Location = GetLocationFromString(lChildElem.GetAttribute("value"));
                                break;
                            default:
                                base.LoadProperty(lChildElem);
                                break;
                        }
                    }
                }
                // The starting colour is the loaded ForeColor. This runs only when the element has
                // children; otherwise ActColor keeps its default value.
                this.ActColor = this.ForeColor;
            }
        }

        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            this.SuspendLayout();
            try
            {
                // The value is read as double and then rounded by Convert.ToInt32, which rounds
                // halves to even: 2.5 gives 2, 3.5 gives 4.
                double lRawVal = (double)LvTag.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
                int lVal = Convert.ToInt32(lRawVal);
                Color lColor;
                // When no dynamic colour matches, the current colour is kept. A repaint is
                // requested only when the colour actually changes.
                if (GetDynColor(lVal, out lColor))
                {
                    if (this.ActColor != lColor)
                    {
                        this.ActColor = lColor;
                        this.Invalidate();
                    }
                }
            }
            catch
            {
                // Any conversion or colour lookup failure is reported as Error; layout is
                // resumed on both paths.
                this.ResumeLayout();
                return LvUpdateViewResult.Error;
            }
            this.ResumeLayout();
            return LvUpdateViewResult.Ok;
        }

        protected override void OnResize(EventArgs e)
        {
            // Invalidates after a resize so the ellipse is redrawn to fit the new bounds.
            base.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (this.BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    // A transparent control copies the part of the container bitmap at its own
                    // Location, so the corners outside the ellipse show the container.
                    e.Graphics.DrawImage(ContainerBackground, this.ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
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

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush lBackBrush = new SolidBrush(this.ActColor);

            // The ellipse is inscribed in the full control bounds, so a square control shows a
            // circle.
            Rectangle lRect = new Rectangle(0, 0, Width, Height);
            e.Graphics.FillEllipse(lBackBrush, lRect);
            lBackBrush.Dispose();
        }

        #endregion

        /// <summary>
        /// OnPaint fills with this colour. It is changed only by LoadControl and UpdateView.
        /// </summary>
        public Color ActColor { get; private set; }
    }
}
