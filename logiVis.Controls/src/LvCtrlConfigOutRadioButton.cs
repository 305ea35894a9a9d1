/*
 * Shows a tag's value as one of two radio buttons, "0" or "1", between a description on the left
 * and a unit text on the right. LoadControl reads size, location and units from an XML element,
 * then lays out the buttons and labels from the final client size and fetches the description in
 * the project language. UpdateView maps the tag value to one checked button and invalidates.
 * OnPaint then draws the texts and both buttons itself, using the RadioButton and Label objects
 * only to hold position, size, font, text and checked state. When BackColor is transparent, the
 * background is copied from the host's container image, which is fetched once and cached.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;

using vellaro.logiVis.Controls;
using vellaro.logiVis.Controls.Properties;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;


namespace vellaro.logiVis.Controls
{
    internal class LvCtrlConfigOutRadioButton : LvCtrlBase
    {
        private Label mUnitLbl;
        private Label mDescrLbl;
        private RadioButton mRadioBtn0;
        private RadioButton mRadioBtn1;
        /// <summary>
        /// Unit text from the XML "Units" element; OnPaint paints it from here, while mUnitLbl.Text
        /// stays empty.
        /// </summary>
        private string mStringUnit = String.Empty;
        /// <summary>
        /// Description in the project language, set at the end of LoadControl and painted in
        /// OnPaint; it is empty until then.
        /// </summary>
        private string mStringDescr = String.Empty;
        public LvCtrlConfigOutRadioButton()
        {
            mUnitLbl = new Label();
            // The two labels and both buttons share this one Font instance, and OnPaint measures
            // and draws the description and unit with it.
            mUnitLbl.Font = new Font("Arial", 9.75F);
            mDescrLbl = new Label();
            mDescrLbl.Font = mUnitLbl.Font;
            mRadioBtn0 = new RadioButton();
            mRadioBtn0.Font = mUnitLbl.Font;

            mRadioBtn1 = new RadioButton();
            mRadioBtn1.Font = mUnitLbl.Font;
        }
        #region Fair controls

        #region Load
        private Bitmap mRefContainerBackground;
        private ILvControlHost mControlHost;

        /// <summary>
        /// Lazily fetches the host's background image and caches it. While no host is set, or the
        /// host returns null, it returns null and asks again on the next access.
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
        // Gegeven een XelmentElemnt die het schemna volgte voor individuele controls, inclusief de waarden
        // voor de presentatia wordt het object hiermee aangemaakt.
        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            // Stored first so ContainerBackground can reach the host once painting starts.
            mControlHost = pControlHost;

            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList lXmlChildNodes = pXmlElem.ChildNodes;

                foreach (XmlNode lXmlNode in lXmlChildNodes)
                {
                    // Only elements are read; text, comment and other node types are skipped.
                    if (lXmlNode is XmlElement)
                    {
                        XmlElement lXmlElement = (XmlElement)lXmlNode;
                        switch (lXmlElement.Name)
                        {
                            // Both names set the outer Size.
                            case "Size":
                            case "ClientSize":
                                this.Size = GetClientSizeFromString(lXmlElement.GetAttribute("value"));
                                break;
                            case "Location":
                                this.Location = GetLocationFromString(lXmlElement.GetAttribute("value"));
                                break;
                            case "Units":
                                mStringUnit = lXmlElement.GetAttribute("value");
                                // The unit is painted from mStringUnit, so the label itself keeps
                                // no text.
                                mUnitLbl.Text = String.Empty;
                                break;
                            // Every other element name goes to the base class's LoadProperty.
                            default:
                                LoadProperty(lXmlElement);
                                break;
                        }
                    }
                }
            }

            // Layout runs after the loop, so it uses the final client size whatever the element
            // order. With a client width of 400 the unit area starts at 312, button "1" spans 280
            // to 312 and button "0" spans 248 to 280. The description width is 248, so the parts
            // sit side by side with no gap.
            mUnitLbl.Size = new Size(88, ClientSize.Height);
            mUnitLbl.Dock = DockStyle.Right;
            mUnitLbl.TextAlign = ContentAlignment.MiddleLeft;

            mRadioBtn1.Size = new Size(32, ClientSize.Height);
            mRadioBtn1.Location = new Point(ClientSize.Width - 120, 0);
            mRadioBtn1.Text = "1";
            // With AutoCheck off a click does not change the checked state; in this class only
            // UpdateView sets it.
            mRadioBtn1.AutoCheck = false;
            mRadioBtn0.Size = new Size(32, ClientSize.Height);
            mRadioBtn0.Location = new Point(ClientSize.Width - 152, 0);
            mRadioBtn0.Text = "0";
            mRadioBtn0.AutoCheck = false;

            mDescrLbl.Size = new Size(mRadioBtn0.Location.X, ClientSize.Height);
            mDescrLbl.Text = String.Empty;
            // The description depends on the owning view's project language, so MyLvView must
            // return a view when LoadControl runs.
            mStringDescr = base.GetDescrText(MyLvView().ProjLanguage);
            mDescrLbl.TextAlign = ContentAlignment.MiddleLeft;
        }
        #endregion

        #region UpdateView
		public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            bool lRbSelected0 = false;
            bool lRbSelected1 = false;
            // A null raw value leaves both buttons unchecked and still returns Ok.
            if (pTag.ValueRaw != null)
			{
                try
				{
                    // A conversion failure lands in the catch and returns Error without touching
                    // the buttons.
                    double lValue = (double)LvTagBase.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);

                    // Truncates toward zero: 0.7 and -0.5 both give 0 and check "0", while 1, 2.0
                    // or -3 give a non-zero int and check "1".
                    int lVal = (int)lValue;
					switch (lVal)
					{
						case 0:
							lRbSelected0 = true;
							break;
						default:
							lRbSelected1 = true;
							break;
					}
				}
				catch
				{
					return LvUpdateViewResult.Error;
				}

			}
            mRadioBtn0.Checked = lRbSelected0;
            mRadioBtn1.Checked = lRbSelected1;
            // The buttons are painted by OnPaint, so a repaint is needed to show the new state.
            Invalidate();
			return LvUpdateViewResult.Ok;
        }
        #endregion

        #region Event methods
        #endregion

        #region Painting
        /// <summary>
        /// A transparent back color is imitated by copying the part of the container image at this
        /// control's location and size onto the client area. Without an image, or for any other
        /// color, the base background is painted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    // Use dialog back ground image instead of base implementation.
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
            // Paint everything in OnPaint; the radio buttons only hold the state, position and text.
            SolidBrush lBrush = new SolidBrush(this.ForeColor);

            // Text is centred vertically: a height of 24 and a measured text height of 15.3 give a
            // top of (24 - 15) / 2 = 4.
            SizeF lSize = e.Graphics.MeasureString(mStringDescr, mDescrLbl.Font);
            e.Graphics.DrawString(mStringDescr, mDescrLbl.Font, lBrush, new Rectangle(0, (this.Height - (int)lSize.Height) / 2, this.Width, (int)lSize.Height));
            
            lSize = e.Graphics.MeasureString(mStringUnit, mUnitLbl.Font);
            // The unit starts 88 pixels from the right edge, matching the width given to mUnitLbl
            // in LoadControl.
            e.Graphics.DrawString(mStringUnit, mDescrLbl.Font, lBrush, new Rectangle(this.Width - 88, (this.Height - (int)lSize.Height) / 2, this.Width, (int)lSize.Height));

            DrawRadioButton(mRadioBtn0, e);
            DrawRadioButton(mRadioBtn1, e);
            lBrush.Dispose();
        }

        /// <summary>
        /// Draws <paramref name="pRadioButton"/> as set in the caller, into e.Graphics.
        /// Since pRadioButton is in control of the caller, no different settings than text can be made.
        /// </summary>
        /// <param name="pRadioButton"></param>
        /// <param name="pPaintEventArgs"></param>
        internal void DrawRadioButton(RadioButton pRadioButton, PaintEventArgs pPaintEventArgs)
        {
            // Button text is measured and drawn with this control's Font, not with the button's
            // own font.
            SizeF lSize = pPaintEventArgs.Graphics.MeasureString(pRadioButton.Text, this.Font);

            ImageAttributes lImgAttributes = new ImageAttributes();
            // Set transparency mask to same color as for tag name and unit painting
            lImgAttributes.SetColorKey(Color.FromArgb(183, 255, 231), Color.FromArgb(183, 255, 231));
            Bitmap lRadioBtnBitmap = null;
            // The checked state picks one of two resource images.
            if (pRadioButton.Checked)
                lRadioBtnBitmap = Resources.RadioButtonChecked; 
            else
                lRadioBtnBitmap = Resources.RadioButtonUnchecked;
            // The image sits one pixel right of the button's left edge and is centred vertically
            // in the button's height.
            pPaintEventArgs.Graphics.DrawImage( lRadioBtnBitmap,
                new Rectangle(pRadioButton.Location.X+1, pRadioButton.Location.Y + (pRadioButton.Height - lRadioBtnBitmap.Height) / 2, lRadioBtnBitmap.Width, lRadioBtnBitmap.Height),
                0, 0, lRadioBtnBitmap.Width, lRadioBtnBitmap.Height, GraphicsUnit.Pixel, lImgAttributes);

            // Set offset based on height and size of font
            SolidBrush lTextBrush = new SolidBrush(pRadioButton.ForeColor);
            // Text shorter than the button is centred vertically; otherwise it is drawn at the
            // button's top, so the offset never turns negative. The text starts 3 pixels after the
            // image: a 13-pixel-wide image in a button at x 248 is drawn at 249, and the text at
            // 264.
            if (lSize.Height < pRadioButton.Height)
                pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, this.Font, lTextBrush, pRadioButton.Location.X + lRadioBtnBitmap.Width + 3, pRadioButton.Location.Y + (pRadioButton.Height - lSize.Height) / 2);
            else
                pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, this.Font, lTextBrush, pRadioButton.Location.X + lRadioBtnBitmap.Width + 3, pRadioButton.Location.Y);

            lTextBrush.Dispose();
            lRadioBtnBitmap.Dispose();
        }
        #endregion


        #endregion
    }
}
