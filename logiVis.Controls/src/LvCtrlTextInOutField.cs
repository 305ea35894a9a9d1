/*
 * Shows a tag's formatted value in a text box in which the user can also type a new value. The
 * constructor creates the text box and adds it as a child. LoadControl reads size, location,
 * format string and alignment from XML, then stretches the box over the whole client area and
 * gives it this control's font and colors. UpdateView writes the formatted tag value into the box,
 * and pressing Enter sends the box text through SetNewValue. Painting draws only the host's
 * container image, when there is one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using vellaro.logiVis.Controls;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.Controls
{
    internal class LvCtrlTextInOutField : LvCtrlBase
    {
        /// <summary>
        /// Format passed to GetFormattedString; null when the XML has no FormatString element.
        /// </summary>
        public String FormatString { get; private set; }
        private TextBox mInText;
        private ILvControlHost mControlHost;
        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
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
                                // Parsing is case-sensitive, and a name that matches no
                                // HorizontalAlignment member throws out of LoadControl.
                                mInText.TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), lXmlElement.GetAttribute("value"));
                                break;
                            default:
                                LoadProperty(lXmlElement);
                                break;
                        }
                    }
                }
            }
            // Runs after the loop, so the box fills the final client size and copies this
            // control's font and colors as they stand after loading.
            mInText.Location = new Point(0, 0);
            mInText.Height = ClientSize.Height;
            mInText.Width = ClientSize.Width;
            mInText.Font = this.Font;
            mInText.KeyDown += new KeyEventHandler(InTextKeyDown);
            mInText.BackColor = this.BackColor;
            mInText.ForeColor = this.ForeColor;
        }

		public override LvUpdateViewResult UpdateView(LvTag pTag)
		{
			try
			{
				// Any exception from formatting shows "N/A" and reports Error. Text the user has
				// typed is overwritten on every update.
				mInText.Text = GetFormattedString(pTag, FormatString);
                return LvUpdateViewResult.Ok;
			}
			catch
			{
				mInText.Text = "N/A";
				return LvUpdateViewResult.Error;
			}
		}

        #region Private methods
        private Bitmap mRefContainerBackground;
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
        /// The box exists from construction on, so LoadControl can set its alignment while parsing.
        /// </summary>
        public LvCtrlTextInOutField()
        {
            mInText = new TextBox();
            this.Controls.Add(mInText);
        }

        void InTextKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter sends a value. The raw text goes to SetNewValue unchanged, and the box
            // keeps showing it until the next update.
            if (e.KeyCode == Keys.Return)
            {
                SetNewValue(mInText.Text);
            }
        }

        /// <summary>
        /// Draws the container image slice at this control's location whenever an image exists,
        /// whatever the BackColor; the text box covers the client area above it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ContainerBackground != null)
            {
                // Use dialog back ground image instead of base implementation.
                e.Graphics.DrawImage(ContainerBackground, ClientRectangle,
                    new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Left empty so the base background is not painted; OnPaint covers the area instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        #endregion
    }
}
