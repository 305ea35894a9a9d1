/*
 * Draws a bar that fills part of the control in proportion to a tag value between a minimum and a
 * maximum. Horizontal bars fill from the left edge and vertical bars fill up from the bottom.
 * LoadControl reads the size, location, orientation and range from XML and keeps the host.
 * UpdateView turns the tag's raw value into a clamped integer through the Value setter. When that
 * integer differs from the last one drawn, it picks a colour from GetDynColor, or blue, and
 * invalidates so OnPaint fills the matching share of the client area. When BackColor is
 * transparent, OnPaintBackground copies the host's container bitmap, which is fetched once and
 * then cached.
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
    internal class LvCtrlBar : LvCtrlBase
    {

        #region Class Specific


        /// <summary>
        /// OnPaint reads this to choose the fill direction. Left unset, it is the enum's zero
        /// value, Horizontal.
        /// </summary>
        Orientation mOrientation;

        /// <summary>
        /// The Minimum and Maximum setters keep 0 &lt;= mMin &lt;= mMax. Whenever either bound
        /// moves, they pull mVal back inside the range.
        /// </summary>
        private int mMin = 0;

        private int mMax = 100;

        private int mVal;

        /// <summary>
        /// Holds the value UpdateView last drew. It starts at 0, so a first update that also yields
        /// 0 neither recolours nor repaints.
        /// </summary>
        private int mLastValue;

        /// <summary>
        /// OnPaint fills with this colour. UpdateView replaces it on every value change and falls
        /// back to blue when no dynamic colour applies.
        /// </summary>
        private Color BarColor = Color.Blue;

        private ILvControlHost mControlHost = null;

        /// <summary>
        /// Caches the host's container bitmap after the first successful fetch. While the host
        /// returns null, each access asks again.
        /// </summary>
        private Bitmap mRefContainerBackground = null;

        /// <summary>
        /// Gets or sets the orientation of the progressbar.
        /// @since 3.2
        /// </summary>
        /// <value> The orientation. </value>
        public Orientation Orientation
        {
            get { return mOrientation; }
            set { mOrientation = value; }
        }

        // Drawing between MinVal and MaxVal
        /// <summary>
        /// Gets or sets the minimum value that is drawn on the progressbar.
        /// @since 3.2
        /// </summary>
        /// <value> The minimum. </value>
        public int Minimum
        {
            get { return mMin; }
            set
            {
                // The minimum is clamped into 0..mMax against the current maximum, so the order of
                // the XML elements matters. With the default maximum of 100, a Minimum of 150 read
                // before a Maximum of 200 ends up as 100.
                if (value < 0)
                { mMin = 0; }
                else if (value > mMax)
                { mMin = mMax; }
                else
                { mMin = value; }
                // Pulls the value up into the new range.
                if (mVal < mMin)
                { mVal = mMin; }
            }
        }

        /// <summary>
        /// Gets or sets the maximum value that is drawn on the progressbar.
        /// @since 3.2
        /// </summary>
        /// <value> The maximum. </value>
        public int Maximum
        {
            get { return mMax; }
            set
            {
                // A maximum below the minimum collapses the range onto the minimum. There is no
                // other upper or lower limit.
                if (value < mMin)
                { mMax = mMin; }
                else
                { mMax = value; }
                if (mVal > mMax)
                { mVal = mMax; }
            }
        }

        /// <summary>
        /// Gets or sets the value for the progressbar.
        /// @since 3.2
        /// </summary>
        /// <value> The value. </value>
        public int Value
        {
            get { return mVal; }
            set
            {
                int lLastVal = mVal;
                // Clamps the value into mMin..mMax. With 0..100, 130 becomes 100 and -5 becomes 0.
                if (value < mMin)
                { mVal = mMin; }
                else if (value > mMax)
                { mVal = mMax; }
                else
                { mVal = value; }
                float lRatio;

                //calculate size for Rectangle to be drawn new bar value
                Rectangle lRect = base.ClientRectangle;
                Rectangle lRectLast = base.ClientRectangle;
                lRatio = (float)(mVal - mMin) / (mMax - mMin);
                lRect.Width = (int)((float)(lRect.Width) * lRatio);
                lRatio = (float)(lLastVal - mMin) / (mMax - mMin);
                lRectLast.Width = (int)((float)(lRectLast.Width) * lRatio);

                //calculate Rectangle where Background has to be drawn
                Rectangle lUpdateRect = new Rectangle();
                if (lRect.Width > lRectLast.Width)
                {
                    Size lSize = lRectLast.Size;
                    lUpdateRect.X = lSize.Width;
                    lUpdateRect.Width = lRect.Width - lRectLast.Width;
                }
                else
                {
                    Size lSize = lRect.Size;
                    lUpdateRect.X = lSize.Width;
                    lUpdateRect.Width = lRectLast.Width - lRect.Width;
                }
                lUpdateRect.Height = base.Height;
            }
        }

        public Color ProgressBarColor
        {
            get { return BarColor; }
            set { BarColor = value; }
        }

        #endregion


        #region IUsrCtrl Member

        public Bitmap ContainerBackground
        {
            get
            {
                // The bitmap is fetched lazily, because the host is only known after LoadControl
                // has run.
                if (mRefContainerBackground == null && mControlHost != null)
                {
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }

                return mRefContainerBackground;
            }
        }

        /// <summary>
        /// Stores the host for ContainerBackground, then applies the value attribute of each
        /// element child. Other node kinds are skipped, and unknown names go to base.LoadProperty.
        /// Enum.Parse and Convert.ToInt32 throw on unreadable values, and nothing here catches
        /// that.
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
                            case "Orientation":
                                this.Orientation = (Orientation)Enum.Parse(typeof(Orientation), lChildElem.GetAttribute("value"));
                                break;
                            case "Minimum":
                                this.Minimum = Convert.ToInt32(lChildElem.GetAttribute("value"));
                                break;
                            case "Maximum":
                                this.Maximum = Convert.ToInt32(lChildElem.GetAttribute("value"));
                                break;
                            default:
                                base.LoadProperty(lChildElem);
                                break;
                        }
                    }
                }
            }
        }

        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            // Layout is suspended here and resumed on both the success path and the error path.
            this.SuspendLayout();
            try
            {
                // The raw value is read as a double, rounded to an int and then clamped by the
                // Value setter. For example, 250 on a 0..100 bar is shown as 100.
                double lRawVal = (double)LvTag.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
                this.Value = Convert.ToInt32(lRawVal);
                // Colour lookup and repaint happen only when the clamped value changes, so
                // repeated equal values cost nothing.
                if (this.Value != mLastValue)
                {
                    Color lColor;
                    // Uses the dynamic colour configured for this value if there is one, otherwise
                    // blue.
                    if (GetDynColor(this.Value, out lColor))
                    {
                        this.ProgressBarColor = lColor;
                    }
                    else
                    {
                        this.ProgressBarColor = Color.Blue;
                    }
                    this.Invalidate();
                    mLastValue = this.Value;
                }
            }
            catch
            {
                // Any failure in conversion or colour lookup is reported as Error.
                this.ResumeLayout();
                return LvUpdateViewResult.Error;
            }
            this.ResumeLayout();
            return LvUpdateViewResult.Ok;
        }

        /// <summary>
        /// This override is empty and does not call the base, so a size change starts no repaint
        /// here. The bar is redrawn on the next invalidate.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush lBackBrush = new SolidBrush(this.BarColor);

            // This is the fraction of the range the bar covers. For a range of 0..200 with value
            // 50 it is 0.25.
            float lRatio = (float)(mVal - mMin) / (mMax - mMin);
            Rectangle lRect = this.ClientRectangle;

            switch (Orientation)
            {
                case Orientation.Horizontal:
                    // With that ratio, a client width of 120 gives a 30-pixel bar anchored at the
                    // left edge.
                    lRect.Width = (int)(this.ClientRectangle.Width * lRatio);
                    break;
                case Orientation.Vertical:
                    // Vertical bars grow upwards. With a height of 80 and a ratio of 0.25, the bar
                    // is 20 high and starts at Y 60.
                    lRect.Height = (int)(this.ClientRectangle.Height * lRatio);
                    lRect.Y = base.ClientRectangle.Height - lRect.Height;
                    break;
            }

            e.Graphics.FillRectangle(lBackBrush, lRect);

            lBackBrush.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (this.BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    // Copies the part of the container bitmap that lies under this control, using
                    // its Location and size. A transparent bar therefore shows the container's
                    // background behind it.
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

        #endregion
    }
}
