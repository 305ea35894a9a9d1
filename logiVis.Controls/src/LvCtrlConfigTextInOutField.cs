/*
 * Shows a row of four parts: a description label, an output label with the tag value formatted by
 * FormatString, a text box for entering a new value, and a units label. The three right-hand parts
 * are placed at fixed offsets from the right edge. The constructor creates and adds the four
 * children. LoadControl reads size, location, units and format, then applies fonts and layout so
 * they use the loaded values. UpdateView refreshes the output label, showing N/A when formatting
 * fails. Pressing Return in the text box sends its text through SetNewValue.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.Controls
{
    internal class LvCtrlConfigTextInOutField : LvCtrlBase
    {
        Label mUnitLbl;
        Label mDescrLbl;
        Label mOutLbl;
        TextBox mInText;

        private ILvControlHost mControlHost = null;

        public LvCtrlConfigTextInOutField()
        {
            // This is the starting font. LoadProperty may replace it, and the children copy
            // whatever font is set once loading is done.
            this.Font = new Font("Arial", 9.0F, System.Drawing.FontStyle.Regular);

            mUnitLbl = new Label();
            mDescrLbl = new Label();
            mInText = new TextBox();
            mOutLbl = new Label();

            this.Controls.Add(mUnitLbl);
            this.Controls.Add(mDescrLbl);
            this.Controls.Add(mInText);
            this.Controls.Add(mOutLbl);
        }

        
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
                            case "Units":
                                this.mUnitLbl.Text = lChildElem.GetAttribute("value");
                                break;
                            case "FormatString":
                                this.FormatString = lChildElem.GetAttribute("value");
                                break;
                            default:
                                base.LoadProperty(lChildElem);
                                break;
                        }
                    }
                }
            }
            
            // Fonts and positions are applied after the XML loop, so they use the loaded font and
            // ClientSize.
            mUnitLbl.Font = this.Font;
            mDescrLbl.Font = this.Font;
            mInText.Font = this.Font;
            mOutLbl.Font = this.Font;
            // The description text is taken in the language of the owning view's project.
            mDescrLbl.Text = base.GetDescrText(base.MyLvView().ProjLanguage);
            mDescrLbl.Location = new Point(0, 0);
            mDescrLbl.Height = base.ClientSize.Height;
            // The columns are laid out from the right. For ClientSize.Width 500, the description
            // spans 0 to 212, the output starts at 212, the input at 312 and the units at 412.
            mDescrLbl.Width = base.ClientSize.Width - 288;
            mDescrLbl.TextAlign = ContentAlignment.MiddleLeft;
            mUnitLbl.Location = new Point(base.ClientSize.Width - 88, 0);
            mUnitLbl.TextAlign = ContentAlignment.MiddleLeft;
            mInText.Location = new Point(base.ClientSize.Width - 188, 0);
            mInText.Size = new Size(100, base.ClientSize.Height);
            mInText.KeyDown += new KeyEventHandler(this.InTextKeyDown);
            mInText.TextAlign =  HorizontalAlignment.Right;
            mOutLbl.Location = new Point(base.ClientSize.Width - 288, 0);
            mOutLbl.Size = new Size(100, base.ClientSize.Height);
            mOutLbl.BackColor = Color.White;
            mOutLbl.TextAlign = ContentAlignment.MiddleRight;
        }
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            try
            {
                // Formats the tag with the loaded FormatString. Any exception shows N/A and
                // reports Error.
                mOutLbl.Text = LvCtrlBase.GetFormattedString(pTag, this.FormatString);
            }
            catch
            {
                mOutLbl.Text = "N/A";
                return LvUpdateViewResult.Error;
            }
            return LvUpdateViewResult.Ok;
        }

        /// <summary>
        /// This is set only from the XML and stays null when no FormatString element is present.
        /// </summary>
        public string FormatString { get; private set; }

         private void InTextKeyDown(object sender, KeyEventArgs e)
        {
            // Return sends the typed text unchanged as the new value. Other keys only edit the
            // box.
            if (e.KeyCode == Keys.Return)
            {
                base.SetNewValue(mInText.Text);
            }
        }
            

    }
}
