/*
 * Shows a tag value as 32 checkboxes, one per bit, laid out right to left with bit 0 at the right.
 * Black separators group the bits in pairs, an optional caption sits on the left and an optional
 * 100-pixel value field sits on the right in decimal or hex. LoadControl reads the settings and
 * then calls InitControls, which creates the boxes that SetValue later writes. UpdateView converts
 * the raw value and hands it to SetValue. A click on any box rebuilds the whole value from all
 * boxes and passes it to SetNewValue, but only when the tag info was valid at load time. The
 * caption and value labels are never added to Controls, so OnPaint draws their text itself.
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
    internal class LvCtrlBitCheckBox : LvCtrlBase
    {
        private enum LvFieldFormat { Decimal, Hexadecimal };

        /// <summary>
        /// Holds one box per bit, where the index is the bit number. InitControls fills the array,
        /// so it is all null until LoadControl has run.
        /// </summary>
        private CheckBox[] mCheckBoxes = new CheckBox[32];
        /// <summary>
        /// Holds the separators, one after every odd bit from bit 1 to bit 29, which makes 15 in
        /// all.
        /// </summary>
        private PictureBox[] mPictureBoxes = new PictureBox[15];
        private Label mCaption;
        private Label mValueLbl;
        private bool mShowValue;
        private LvFieldFormat mFieldFormat;

        /// <summary>
        /// Caches the host's container bitmap, fetched on first access once the host is known.
        /// </summary>
        private Bitmap mRefContainerBackground = null;
        private ILvControlHost mControlHost = null;

        public LvCtrlBitCheckBox()
        {
            // The value field shows decimal unless the XML selects Hexadecimal.
            this.FieldFormat = LvFieldFormat.Decimal;
        }

        public bool ShowValue
        {
            get { return mShowValue; }
            set { mShowValue = value; }
        }

        public CheckBox[] CheckBoxes
        {
            get { return mCheckBoxes; }
        }

        public PictureBox[] PictureBoxes
        {
            get { return mPictureBoxes; }
        }

        public Label Caption
        {
            get { return mCaption; }
            set { mCaption = value; }
        }

        private LvFieldFormat FieldFormat
        {
            get { return mFieldFormat; }
            set { mFieldFormat = value; }
        }

        public Label ValueLbl
        {
            get { return mValueLbl; }
            set { mValueLbl = value; }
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
                            case "Text":
                                // The caption label is created on the first Text element and only
                                // keeps its text and layout. It is never placed on the control.
                                if (this.Caption == null)
                                {
                                    this.Caption = new Label();
                                }
                                this.Caption.Text = lChildElem.GetAttribute("value");
                                break;
                            case "FieldVisible":
                                this.ShowValue = Convert.ToBoolean(lChildElem.GetAttribute("value"));
                                // The value label exists only when FieldVisible is true. SetValue
                                // and InitControls touch it only while ShowValue is set.
                                if (this.ShowValue)
                                {
                                    if (this.ValueLbl == null)
                                    {
                                        this.ValueLbl = new Label();
                                    }
                                }
                                break;
                            case "FieldFormat":
                                // The names Decimal and Hexadecimal are matched. Anything that
                                // Enum.Parse rejects with ArgumentException falls back to Decimal
                                // instead of stopping the load.
                                try
                                {
                                    this.FieldFormat = (LvFieldFormat)Enum.Parse(typeof(LvFieldFormat), lChildElem.GetAttribute("value"));
                                }
                                catch (ArgumentException)
                                {
                                    this.FieldFormat = LvFieldFormat.Decimal;
                                }
                                break;
                            default:
                                base.LoadProperty(lChildElem);
                                break;
                        }
                    }
                }
            }
            // InitControls runs after all settings are read, because the layout depends on Size,
            // ShowValue and the caption. It also creates the boxes that SetValue needs.
            InitControls();
        }

        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            try
            {
                // Any failure while converting or applying the raw value is reported as Error.
                UInt64 lRawVal = (UInt64)LvTag.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.CY);
                this.SetValue(lRawVal);
                this.Invalidate();
            }
            catch
            {
                return LvUpdateViewResult.Error;
            }
            return LvUpdateViewResult.Ok;
        }

        private void SetValue(UInt64 pValue)
        {
            // Only the low 32 bits drive the boxes. For example, 0x5 checks bits 0 and 2 and
            // clears every other box. Higher bits still appear in the value field, which shows the
            // full number.
            for (int lLoop = 0; lLoop < this.CheckBoxes.Length; lLoop++)
            {
                if ((pValue & ((UInt64)1 << lLoop)) > 0)
                {
                    this.CheckBoxes[lLoop].Checked = true;
                }
                else
                {
                    this.CheckBoxes[lLoop].Checked = false;
                }
            }
            if (ShowValue)
            {
                if (this.FieldFormat == LvFieldFormat.Decimal)
                {
                    this.ValueLbl.Text = pValue.ToString();
                }
                else
                {
                    // The "X" format gives uppercase hex without a prefix, so 255 is shown as FF.
                    this.ValueLbl.Text = pValue.ToString("X");
                }
            }
        }

        /// <summary>
        /// <para>Build the checkboxes and separators.</para>
        /// <para>@since 4.7</para>
        /// </summary>
        private void InitControls()
        {
            base.SuspendLayout();
            bool lValid = false;
            // Click handlers are attached only with valid tag info. Without it, boxes still toggle
            // on screen but no value is sent.
            if (base.ValidTagInfo())
            {
                lValid = true;
            }
            int lLoop;
            int lMarginLeft = 0;

            //Add Checkboxes first, because layout functions depend on ist
            for (lLoop = 0, lMarginLeft = 0; lLoop < mCheckBoxes.Length; lLoop++)
            {
                mCheckBoxes[lLoop] = new CheckBox();
                mCheckBoxes[lLoop].Width = 13;
                mCheckBoxes[lLoop].Size = new Size(16, 16);
                if (lLoop == 0)
                {
                    // Bit 0 sits at the right, leaving 100 pixels for the value field when it is
                    // shown. Each odd bit moves 16 pixels left and each even bit 21, which leaves
                    // room for a separator. For Width 700 with no value field, bit 0 is at x 687
                    // and bit 31 at 687 - (16*16 + 15*21) = 116.
                    lMarginLeft = base.Width - 13 - ((ShowValue) ? 100 : 0);
                }
                else if (lLoop % 2 == 0)
                {
                    lMarginLeft = lMarginLeft - 21;
                }
                else
                {
                    lMarginLeft = lMarginLeft - 16;
                }
                // Each box is centred vertically using its 16-pixel height.
                mCheckBoxes[lLoop].Location = new Point(lMarginLeft, (base.Height - mCheckBoxes[lLoop].Height) / 2);
                base.Controls.Add(mCheckBoxes[lLoop]);
                if (lValid)
                {
                    mCheckBoxes[lLoop].Click += new EventHandler(CheckboxClicked);
                }

                // After each odd bit from 1 to 29, a 5-pixel black bar of full height is placed 7
                // pixels left of that box. The index (lLoop + 1) / 2 - 1 maps bits 1, 3, ..., 29
                // onto separators 0 to 14.
                if (lLoop > 0 && lLoop < 31)
                {
                    if ((lLoop + 1) % 2 == 0)
                    {

                        mPictureBoxes[((lLoop + 1) / 2) - 1] = new PictureBox();
                        mPictureBoxes[((lLoop + 1) / 2) - 1].BackColor = Color.Black;
                        mPictureBoxes[((lLoop + 1) / 2) - 1].Size = new Size(5, base.Height);
                        mPictureBoxes[((lLoop + 1) / 2) - 1].Location = new Point(lMarginLeft - 7, 0);
                        base.Controls.Add(mPictureBoxes[((lLoop + 1) / 2) - 1]);

                    }
                }

            }//For-Loop

            // The caption spans from x 0 to the position of bit 31, which is lMarginLeft after the
            // loop, and takes the control's font.
            if (mCaption != null)
            {
                mCaption.Location = new Point(0, 0);
                mCaption.Size = new Size(lMarginLeft, base.Height);
                mCaption.TextAlign = ContentAlignment.MiddleCenter;
                mCaption.Font = this.Font;
            }

            if (ShowValue)
            {
                // The value field takes the rightmost 100 pixels, the space kept free when bit 0
                // was placed.
                mValueLbl.Location = new Point(base.Width - 100, 0);
                mValueLbl.Size = new Size(100, base.Height);
                mValueLbl.TextAlign = ContentAlignment.MiddleCenter;
                mValueLbl.Font = this.Font;
            }
            base.ResumeLayout();
        }

        /// <summary>
        /// <para>Handels the event of one of the checkboxes of this control.</para>
        /// <para>@since 4.7</para>
        /// </summary>
        private void CheckboxClicked(Object sender, EventArgs e)
        {
            // A CheckBox toggles its Checked state before raising Click, so reading all 32 boxes
            // includes the click just made. Bit i contributes 1 << i, so boxes 0 and 3 checked
            // give 9.
            UInt64 lValue = 0;
            for (int lLoop = 0; lLoop < CheckBoxes.Length; lLoop++)
            {
                if (CheckBoxes[lLoop].Checked)
                {
                    lValue = lValue | ((UInt64)1 << lLoop);
                }
            }

            base.SetNewValue(lValue);
        }




        /// <summary>
        /// When transparent, the control copies the container bitmap under its own bounds.
        /// Otherwise the normal background is painted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (this.BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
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

        protected override void OnPaint(PaintEventArgs pEventArgs)
        {
            using (SolidBrush brush = new SolidBrush(this.ForeColor))
            {
                SizeF lTextDimension = new SizeF();
                if (this.mCaption != null)
                {
                    // The caption text is measured and drawn at x 0, centred vertically in the
                    // control.
                    lTextDimension = pEventArgs.Graphics.MeasureString(this.mCaption.Text, mCaption.Font);
                    pEventArgs.Graphics.DrawString(this.mCaption.Text, this.mCaption.Font, brush, new Rectangle(0, (base.Height - (int)lTextDimension.Height) / 2, (int)lTextDimension.Width, (int)lTextDimension.Height));
                }
                if (this.mValueLbl != null)
                {
                    lTextDimension = pEventArgs.Graphics.MeasureString(this.ValueLbl.Text, this.ValueLbl.Font);
                    // Centred in the 100 px field, as its TextAlign says; at the field's left edge
                    // the first character would lie under the box of bit 0.
                    pEventArgs.Graphics.DrawString(this.ValueLbl.Text, this.ValueLbl.Font, brush, new RectangleF(this.ValueLbl.Location.X + (this.ValueLbl.Width - lTextDimension.Width) / 2, (base.Height - lTextDimension.Height) / 2, lTextDimension.Width, lTextDimension.Height));
                }
            }
        }

        #endregion
    }
}
