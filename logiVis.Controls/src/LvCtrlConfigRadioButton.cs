/*
 * Shows a tag's value as a display pair of radio buttons, "0" and "1", plus a second set pair
 * through which the user requests a new value, between a description on the left and a unit text
 * on the right. LoadControl reads size, location and units from XML and lays out all four buttons
 * from the final client size. A mouse click on an unchecked set button checks it, sets both set
 * buttons' BackColor to yellow, sets UserChange and sends "false" or "true" through SetNewValue.
 * UpdateView shows the tag value in the display pair. It keeps the set pair on the user's choice
 * until the tag reports that value, then clears UserChange. OnPaint draws all texts and buttons
 * itself.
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
    internal class LvCtrlConfigRadioButton : LvCtrlBase
    {
        private Label mUnitLbl;
        private Label mDescrLbl;
        private RadioButton mRadioBtn0;
        private RadioButton mRadioBtn1;
        /// <summary>
        /// Set pair: the buttons the user clicks to request a value, while mRadioBtn0 and
        /// mRadioBtn1 only display the current tag value.
        /// </summary>
        private RadioButton mRadioBtnSet0;
        private RadioButton mRadioBtnSet1;

        public LvCtrlConfigRadioButton()
        {
            // DrawRadioButton measures and draws every button text with this Font.
            this.Font = new Font("Arial", 9.75F, System.Drawing.FontStyle.Regular);
            mUnitLbl = new Label();
            mDescrLbl = new Label();
            mRadioBtn0 = new RadioButton();
            mRadioBtn1 = new RadioButton();

            mRadioBtnSet0 = new RadioButton();
            mRadioBtnSet1 = new RadioButton();
        }
        #region Fair controls

        #region Load
        private Bitmap mRefContainerBackground;
        private ILvControlHost mControlHost;

        /// <summary>
        /// Lazily fetches the host's background image and caches it. A missing host or a null image
        /// gives null, and the fetch is retried on the next access.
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
            // Stored before parsing so ContainerBackground can reach the host once painting
            // begins.
            mControlHost = pControlHost;
            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList lXmlChildNodes = pXmlElem.ChildNodes;

                foreach (XmlNode lXmlNode in lXmlChildNodes)
                {
                    // Text, comment and other non-element nodes are skipped.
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
                            case "Units":
                                // The unit is kept in the label's Text and painted from there in
                                // OnPaint.
                                mUnitLbl.Text = lXmlElement.GetAttribute("value");
                                break;
                            default:
                                // Every other element name is handled by the base class's
                                // LoadProperty.
                                LoadProperty(lXmlElement);
                                break;
                        }
                    }
                }
            }

            // Layout uses the final client size whatever the element order. With a client width of
            // 400, set "1" spans 280 to 312, set "0" spans 248 to 280, display "1" spans 212 to
            // 244 and display "0" spans 176 to 208. The unit area starts at 312 and the
            // description gets width 176.
            mUnitLbl.Size = new Size(88, ClientSize.Height);
            mUnitLbl.Dock = DockStyle.Right;
            mUnitLbl.TextAlign = ContentAlignment.MiddleLeft;

            mRadioBtnSet1.Size = new Size(32, ClientSize.Height);
            mRadioBtnSet1.Location = new Point(ClientSize.Width - 120, 0);
            mRadioBtnSet1.Text = "1";
            mRadioBtnSet1.AutoCheck = false;
            ValidTagInfo(); // To overrule potential config of width.
            mRadioBtnSet0.Size = new Size(32, ClientSize.Height);
            mRadioBtnSet0.Location = new Point(ClientSize.Width - 152, 0);
            mRadioBtnSet0.Text = "0";
            mRadioBtnSet1.AutoCheck = false;
            ValidTagInfo(); // To overrule potential config of width.
            mRadioBtn1.Size = new Size(32, ClientSize.Height);
            mRadioBtn1.Location = new Point(ClientSize.Width - 188, 0);
            mRadioBtn1.Text = "1";
            mRadioBtnSet1.AutoCheck = false;
            mRadioBtn0.Size = new Size(32, ClientSize.Height);
            mRadioBtn0.Location = new Point(ClientSize.Width - 224, 0);
            mRadioBtn0.Text = "0";
            mRadioBtnSet1.AutoCheck = false;

            mDescrLbl.Size = new Size(mRadioBtn0.Location.X, ClientSize.Height);
            // The description depends on the owning view's project language, so MyLvView must
            // return a view when LoadControl runs.
            mDescrLbl.Text = GetDescrText(MyLvView().ProjLanguage);
            mDescrLbl.TextAlign = ContentAlignment.MiddleLeft;
        }
        #endregion

        #region UpdateView
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            bool lRbSelected0 = false;
            bool lRbSelected1 = false;
            // A null raw value counts as neither 0 nor 1, so both display buttons are cleared and
            // Ok is returned.
            if (pTag.ValueRaw != null)
            {
                try
                {
                    // A value that cannot be converted returns Error before any button or
                    // UserChange is touched.
                    double lValue = (double)LvTagBase.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);

                    // Truncation toward zero: 0.9 checks "0", while 1.0 or -2 checks "1".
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
            // While a user change is pending, the set pair stays on the user's choice until the
            // tag agrees with it.
            bool lHandleAsNewCommand = true;
            if (UserChange)
            {
                // Example: the user clicked set "0", so mRadioBtnSet0 is checked. An update with
                // value 1 gives lRbSelected0 false, which differs, so the set pair keeps the
                // choice and stays yellow. An update with value 0 matches, so UserChange is
                // cleared, the colors return to this control's BackColor and the set pair follows
                // the tag again. A null value gives lRbSelected0 false, which confirms a pending
                // "1".
                if (lRbSelected0 == mRadioBtnSet0.Checked)
                {
                    UserChange = false;
                    mRadioBtnSet0.BackColor = this.BackColor;
                    mRadioBtnSet1.BackColor = this.BackColor;
                }
                else
                    lHandleAsNewCommand = false;
            }

            if (lHandleAsNewCommand)
            {
                // Without a pending change the set pair mirrors the display pair, including both
                // unchecked for a null value.
                mRadioBtnSet0.Checked = lRbSelected0;
                mRadioBtnSet1.Checked = lRbSelected1;
            }

            Invalidate();
            return LvUpdateViewResult.Ok;
        }
        #endregion

        #region Event methods
        /// <summary>
        /// True from a click on an unchecked set button until an update reports the clicked value.
        /// </summary>
        private bool UserChange { get; set; }
        /// <summary>
        /// Called from OnMouseDown when the click falls inside mRadioBtnSet0; a click on an already
        /// checked button sends nothing.
        /// </summary>
        private void RadioBtn0_Click()
        {
            if (mRadioBtnSet0.Checked) ; // niks aan de hand, heen en weer geklikt.
            else
            {
                // These buttons receive no real clicks, so the pair is kept exclusive here by
                // hand.
                mRadioBtnSet0.Checked = true;
                mRadioBtnSet1.Checked = false;

                // A yellow BackColor on both set buttons marks a pending request, and UpdateView
                // restores the control's color once the tag confirms it.
                mRadioBtnSet0.BackColor = Color.Yellow;
                mRadioBtnSet1.BackColor = Color.Yellow;
                UserChange = true;
                // Sends the text "false" for 0. The displayed tag value is not changed here; it is
                // only requested.
                SetNewValue("false");// controlehost tot in IO hanlder.
            }
        }

        /// <summary>
        /// Called from OnMouseDown for mRadioBtnSet1; it does the same as RadioBtn0_Click for the
        /// "1" button and sends "true".
        /// </summary>
        private void RadioBtn1_Click()
        {
            if (mRadioBtnSet1.Checked) ; // niks aan de hand, heen en weer geklikt.
            else
            {
                mRadioBtnSet0.Checked = false;
                mRadioBtnSet1.Checked = true;

                mRadioBtnSet0.BackColor = Color.Yellow;
                mRadioBtnSet1.BackColor = Color.Yellow;
                UserChange = true;
                SetNewValue("true");// controlehost tot in IO hanlder.
            }
        }
        #endregion

        #region Painting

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
			// The background is painted again here as in OnPaintBackground, except that a
			// transparent color with no container image paints nothing.
			if (BackColor == Color.Transparent)
			{
				if (ContainerBackground != null)
				{
					// Use dialog back ground image instead of base implementation.
					e.Graphics.DrawImage(ContainerBackground, ClientRectangle,
						new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
				}
			}
			else
				base.OnPaintBackground(e);

            // Paint everything in OnPaint; the radio buttons only hold the state, position and text.
            SolidBrush lBrush = new SolidBrush(this.ForeColor);

            // Texts are centred vertically: a height of 24 and a measured text height of 15.3 give
            // a top of (24 - 15) / 2 = 4.
            SizeF lSize = e.Graphics.MeasureString(mDescrLbl.Text, mDescrLbl.Font);
            e.Graphics.DrawString(mDescrLbl.Text, mDescrLbl.Font, lBrush, new Rectangle(0, (this.Height - (int)lSize.Height) / 2, this.Width, (int)lSize.Height));
            
            lSize = e.Graphics.MeasureString(mUnitLbl.Text, mUnitLbl.Font);
            // The unit starts 88 pixels from the right edge, the width given to mUnitLbl in
            // LoadControl. It is measured with the unit label's font and drawn with the
            // description label's font.
            e.Graphics.DrawString(mUnitLbl.Text, mDescrLbl.Font, lBrush, new Rectangle(this.Width - 88, (this.Height - (int)lSize.Height) / 2, this.Width, (int)lSize.Height));

            // The display pair is drawn first, then the set pair, each from its own checked state.
            DrawRadioButton(mRadioBtn0, e);
            DrawRadioButton(mRadioBtn1, e);
            DrawRadioButton(mRadioBtnSet0, e);
            DrawRadioButton(mRadioBtnSet1, e);
            lBrush.Dispose();
        }

        /// <summary>
        /// Draws <paramref name="pRadioButton"/> as set in the caller (LvCtrlConfigRadioButton), into e.Graphics.
        /// Since pRadioButton is in control of the caller, no different settings than text can be made.
        /// </summary>
        /// <param name="pRadioButton"></param>
        /// <param name="pPaintEventArgs"></param>
        internal void DrawRadioButton(RadioButton pRadioButton, PaintEventArgs pPaintEventArgs)
        {
            // Button text is measured and drawn with this control's Font.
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
            // The image is placed one pixel right of the button's left edge and centred vertically
            // in the button's height.
            pPaintEventArgs.Graphics.DrawImage( lRadioBtnBitmap,
                new Rectangle(pRadioButton.Location.X+1, pRadioButton.Location.Y + (pRadioButton.Height - lRadioBtnBitmap.Height) / 2, lRadioBtnBitmap.Width, lRadioBtnBitmap.Height),
                0, 0, lRadioBtnBitmap.Width, lRadioBtnBitmap.Height, GraphicsUnit.Pixel, lImgAttributes);

            // Set offset based on height and size of font
            SolidBrush lTextBrush = new SolidBrush(pRadioButton.ForeColor);
            // Text shorter than the button is centred vertically; otherwise it is drawn at the
            // button's top, so the offset never goes negative. It starts 3 pixels after the image:
            // a 13-pixel-wide image in a button at x 248 puts the text at 264.
            if (lSize.Height < pRadioButton.Height)
                pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, this.Font, lTextBrush, pRadioButton.Location.X + lRadioBtnBitmap.Width + 3, pRadioButton.Location.Y + (pRadioButton.Height - lSize.Height) / 2);
            else
                pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, this.Font, lTextBrush, pRadioButton.Location.X + lRadioBtnBitmap.Width + 3, pRadioButton.Location.Y);

            lTextBrush.Dispose();
            lRadioBtnBitmap.Dispose();
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Hit-tests the set buttons by their stored bounds with strict comparisons, so their edge
        /// pixels do not count, and set "0" is tested first. Clicks on the display pair or anywhere
        /// else go to the base handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
			if (mRadioBtnSet0.Location.X < e.X && mRadioBtnSet0.Location.Y < e.Y &&
				mRadioBtnSet0.Location.X + mRadioBtnSet0.Width > e.X && mRadioBtnSet0.Location.Y + mRadioBtnSet0.Height > e.Y)
			{
				RadioBtn0_Click();
				// Repaints so the new checked state shows at once, before any tag update arrives.
				Invalidate();
			}
			else if (mRadioBtnSet1.Location.X < e.X && mRadioBtnSet1.Location.Y < e.Y &&
				mRadioBtnSet1.Location.X + mRadioBtnSet1.Width > e.X && mRadioBtnSet1.Location.Y + mRadioBtnSet1.Height > e.Y)
			{
				RadioBtn1_Click();
				Invalidate();
			}
			else
				base.OnMouseDown(e);
        }
        #endregion
        #endregion
    }
}
