/*
 * Mirrors one chosen bit of a tag value in a single checkbox, with the caption painted to the
 * right of the box. LoadControl reads the size, location, caption and bit index. It then attaches
 * the click handler only when the base tag info is valid, and centres the box vertically.
 * UpdateView keeps the whole raw value and sets the box from the chosen bit. A click sets or
 * clears only that bit in the last received value and sends the result through SetNewValue, so the
 * other bits are written back unchanged.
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
    internal class LvCtrlCheckBox : LvCtrlBase
    {


        CheckBox mCheckbox = null;
        string mText = null;
        /// <summary>
        /// This is the bit to mirror, used as an int shift count. C# masks a 64-bit shift count to
        /// its low 6 bits, so Bit 64 acts like bit 0 and Bit 65 like bit 1.
        /// </summary>
        UInt32 mBitIndex = 0;
        /// <summary>
        /// Holds the last raw value received. The click handler edits one bit of this value, so the
        /// remaining bits go back as they arrived.
        /// </summary>
        UInt64 mActValue = 0;

        private Bitmap mRefContainerBackground = null;
        private ILvControlHost mControlHost = null;

        public LvCtrlCheckBox()
        {
            mCheckbox = new CheckBox();
            // The box is a child control. Its own Text is emptied in LoadControl, and OnPaint
            // draws the caption instead.
            base.Controls.Add(mCheckbox);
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
                                // The box stays 16x16 whatever size is loaded. Only the outer
                                // control takes the XML size.
                                mCheckbox.Size = new Size(16, 16);
                                base.Size = GetClientSizeFromString(lChildElem.GetAttribute("value"));
                                break;
                            case "Location":
                                base.Location = GetLocationFromString(lChildElem.GetAttribute("value"));
                                break;
                            case "Text":
                                mText = lChildElem.GetAttribute("value");
                                mCheckbox.Text = String.Empty; //for shifting the text I have to use OnPaint
                                break;
                            case "Bit":
                                try
                                {
                                    // Unreadable, negative or empty values fall back to bit 0
                                    // instead of stopping the load.
                                    mBitIndex = Convert.ToUInt32(lChildElem.GetAttribute("value"));
                                }
                                catch
                                {
                                    mBitIndex = 0;
                                }
                                break;
                            default:
                                base.LoadProperty(lChildElem);
                                break;
                        }
                    }
                }
            }
            // Clicks on the box send values only when the tag info is valid.
            if (base.ValidTagInfo())
            {
                mCheckbox.Click += new EventHandler(CheckboxClicked);
            }
            // Centres the box vertically using a 13-pixel height. For example, a control height of
            // 25 puts the box at y 6.
            this.mCheckbox.Location = new Point(0, ((base.Height - 13) / 2));
        }

        /// <summary>
        /// <para>Update the displayed Bits depending on ValueRaw.</para>
        /// <para>@since 4.7</para>
        /// </summary>
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            try
            {
                UInt64 lRawVal = (UInt64)LvTag.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.CY);
                // The box is updated only when the raw value changes. Because mActValue starts at
                // 0, a first value of 0 leaves the box unchecked as it was created.
                if (lRawVal != mActValue)
                {
                    mActValue = lRawVal;
                    // For example, with bit 3 a value of 0x0C gives a checked box and 0x04 an
                    // unchecked one.
                    this.mCheckbox.Checked = ((lRawVal & ((UInt64)1 << (int)mBitIndex)) > 0 ? true : false);
                }
            }
            catch
            {
                return LvUpdateViewResult.Error;
            }
            return LvUpdateViewResult.Ok;
        }

        /// <summary>
        /// <para>Handels the event of the checkbox of this control.</para>
        /// <para>@since 4.7</para>
        /// </summary>
        private void CheckboxClicked(Object pSender, EventArgs pEventArgs)
        {
            // Starts from the last received value. With mActValue 0x0C, checking bit 0 sends 0x0D
            // and unchecking bit 3 sends 0x04.
            UInt64 lValue = mActValue;
            if (mCheckbox.Checked)
            {
                lValue = lValue | ((UInt64)1 << (int)this.mBitIndex);
            }
            else
            {
                lValue = lValue & ~((UInt64)1 << (int)this.mBitIndex);
            }
            base.SetNewValue(lValue);
        }

        protected override void OnClick(EventArgs pEventArgs)
        {
            base.OnClick(pEventArgs);
            // When the test point is not inside the box's rectangle, the box is toggled in code
            // and CheckboxClicked is called directly. That path sends a value whether or not the
            // Click handler was attached.
            Rectangle lRect = mCheckbox.ClientRectangle;
            Point lPoint = Control.MousePosition;
            if (!lRect.Contains(lPoint.X, Control.MousePosition.Y))
            {
                mCheckbox.Checked = !mCheckbox.Checked;
                this.CheckboxClicked(this, pEventArgs);
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            SizeF lTextDimension;
            // The caption is measured with the box's font and drawn from x 15, right of the box,
            // centred vertically across the remaining width.
            lTextDimension = e.Graphics.MeasureString(this.mText, mCheckbox.Font);
            using (SolidBrush lForeBrush = new SolidBrush(mCheckbox.ForeColor))
            {
                e.Graphics.DrawString(this.mText, mCheckbox.Font, lForeBrush,
                    new Rectangle(15, (base.Height - (int)lTextDimension.Height) / 2, base.Width - 15, (int)lTextDimension.Height));
            }
        }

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

        #endregion
    }
}
