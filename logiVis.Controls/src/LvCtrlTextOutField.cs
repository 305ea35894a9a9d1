/*
 * Shows a tag's value as formatted text drawn directly in OnPaint at the configured alignment, and
 * can switch the back color by value. LoadControl reads size, location, format string and
 * alignment from XML and hands other elements to the base class. UpdateView formats the value into
 * Text and, when dynamic colors exist, looks up a color for the value's integer part; a failure
 * anywhere shows "N/A". A transparent back color is replaced by the matching slice of the host's
 * container image, which is fetched once and cached.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using vellaro.logiVis.Controls;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;

namespace vellaro.logiVis.Controls
{
    internal class LvCtrlTextOutField : LvCtrlBase
    {
        /// <summary>
        /// Format passed to GetFormattedString; null if no FormatString element is given.
        /// </summary>
        public String FormatString { get; private set; }
        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            // Stored first so ContainerBackground can reach the host once painting starts.
            mControlHost = pControlHost;
            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList lXmlChildNodes = pXmlElem.ChildNodes;

                foreach (XmlNode lXmlNode in lXmlChildNodes)
                {
                    if (lXmlNode is XmlElement)
                    {
                        XmlElement lXmlElement = (XmlElement)lXmlNode;
                        switch (lXmlElement.Name)
                        {
                            case "Size":
                            case "ClientSize":
                                this.Size = GetClientSizeFromString(lXmlElement.GetAttribute("value"));
                                break;
                            case "Location":
                                this.Location = GetLocationFromString(lXmlElement.GetAttribute("value"));
                                break;
                            case "FormatString":
                                FormatString = lXmlElement.GetAttribute("value");
                                break;
                            case "Alignment":
                                // Parsed ignoring case, so "middleleft" works, while an unknown
                                // name throws out of LoadControl. Without this element,
                                // MiddleCenter is used.
                                mAlignment = (LvContentAlignment)Enum.Parse(typeof(LvContentAlignment), lXmlElement.GetAttribute("value"), true);
                                break;
                            default:
                                LoadProperty(lXmlElement);
                                break;
                        }
                    }
                }
            }
        }

		public override LvUpdateViewResult UpdateView(LvTag pTag)
		{
			try
			{
				// Text is set before the color step, but an exception in either step replaces it
				// with "N/A" and returns Error.
				this.Text = GetFormattedString(pTag, FormatString);
				if (DynColors.Count > 0)
				{
                    // The raw value is converted by the tag's own type and then truncated: 2.9
                    // becomes 2 and -0.5 becomes 0.
                    double lValue = Convert.ToDouble(LvTagBase.ConvertValue(pTag.ValueRaw, pTag.TagType));

                    int lVal = (int)lValue;
					Color lDynColor;
					// When no color matches, the previous BackColor stays.
					if (GetDynColor(lVal, out lDynColor))
					{
						this.BackColor = lDynColor;
					}
				}
				// Invalidate so that OnPaint draws the new Text.
				Invalidate();
			}
			catch
			{
				this.Text = "N/A";
				Invalidate();
				return LvUpdateViewResult.Error;
			}
			return LvUpdateViewResult.Ok;
		}

        #region Private methods
        /// <summary>
        /// Alignment used when the XML gives none.
        /// </summary>
        LvContentAlignment mAlignment = LvContentAlignment.MiddleCenter;


        private Bitmap mRefContainerBackground;
        private ILvControlHost mControlHost;

        /// <summary>
        /// Lazily fetches and caches the host's background image. It returns null, and retries
        /// later, while there is no host or no image.
        /// </summary>
        public Bitmap ContainerBackground
        {
            get
            {
                // Get reference to background image if not set yet.
                if (mRefContainerBackground == null && mControlHost != null)
                {
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }

                return mRefContainerBackground;
            }
        }

        /// <summary>
        /// A transparent back color is imitated by copying the part of the container image at this
        /// control's location and size onto the client area; otherwise the base background is
        /// painted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
			if (BackColor == Color.Transparent)
			{
				if (ContainerBackground != null)
				{
					e.Graphics.DrawImage(ContainerBackground, ClientRectangle,
						new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
				}
				else
				{
					base.OnPaintBackground(e);
				}
			}
			else
				base.OnPaintBackground(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush lBrush = new SolidBrush(this.ForeColor))
            {
                // Offsets come from the measured text size. With a Width of 100 and a text width
                // of 40.5, centre alignment gives (int)29.75 = 29 and right alignment gives
                // (int)59.5 = 59. Text larger than the control gives negative offsets, and the
                // part outside is cut off.
                SizeF lSize = e.Graphics.MeasureString(Text, this.Font);
                int lX = 0;
                int lY = 0;
                // TopLeft is not listed: it leaves both offsets at 0.
                switch (mAlignment)
                {
                    case LvContentAlignment.BottomCenter:
                        lX = (int)((Width - lSize.Width) / 2);
                        lY = (int)(Height - lSize.Height);
                        break;
                    case LvContentAlignment.BottomLeft:
                        lY = (int)(Height - lSize.Height);
                        break;
                    case LvContentAlignment.BottomRight:
                        lX = (int)(Width - lSize.Width);
                        lY = (int)(Height - lSize.Height);
                        break;
                    case LvContentAlignment.MiddleCenter:
                        lX = (int)((Width - lSize.Width) / 2);
                        lY = (int)((Height - lSize.Height) / 2);
                        break;
                    case LvContentAlignment.MiddleLeft:
                        lY = (int)((Height - lSize.Height) / 2);
                        break;
                    case LvContentAlignment.MiddleRight:
                        lX = (int)(Width - lSize.Width);
                        lY = (int)((Height - lSize.Height) / 2);
                        break;
                    case LvContentAlignment.TopCenter:
                        lX = (int)((Width - lSize.Width) / 2);
                        break;
                    case LvContentAlignment.TopRight:
                        lX = (int)(Width - lSize.Width);
                        break;
                    default:
                        break;
                }

                // The rectangle is one pixel larger than the measured size before rounding to
                // whole pixels, so the text is not cut at its right or bottom edge.
                e.Graphics.DrawString(Text, Font, lBrush, new Rectangle(lX,lY,Convert.ToInt32(lSize.Width+1),Convert.ToInt32(lSize.Height+1)));
            }
        }
        #endregion
    }
}
