/*
 * Shows a row of three labels: a description on the left, the formatted tag value in a white box,
 * and a unit on the right. LoadControl reads size, location, unit text and a format string from
 * XML, takes the description from the view for the project language, and then lays the labels out
 * with fixed pixel widths measured from the right edge. UpdateView writes each tag value into the
 * value label using the format string. OnPaint fills the control with the part of the container
 * background beneath it when the back colour is transparent, while OnPaintBackground draws
 * nothing.
 */
using System.Runtime.Versioning;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;
using vellaro.logiVis.Model;


//
// Description:
//  logiVis View Configuration controls
//
namespace vellaro.logiVis.Controls
{
    // Text/Output field containing the actual value as well as unit and description
    internal class LvCtrlConfigTextOutField : LvCtrlBase
    {
        // common elements
        private Label mUnitLbl;
        private Label mDescrLbl;
        private Label mOutLbl;

        // property variables
        private ILvControlHost mControlHost;
        private Bitmap mRefContainerBackground;

        // Constructor
        // ---------------
        public LvCtrlConfigTextOutField()
            : base()
        {
            // init the labels
            mUnitLbl = new Label();
            mUnitLbl.Font = new Font("Arial", 9);
            mDescrLbl = new Label();
            // All three labels share one Font object, created for the unit label.
            mDescrLbl.Font = mUnitLbl.Font;
            mOutLbl = new Label();
            mOutLbl.Font = mUnitLbl.Font;
            // The labels are real child controls, so Windows paints them above whatever OnPaint
            // draws.
            base.Controls.Add(mUnitLbl);
            base.Controls.Add(mDescrLbl);
            base.Controls.Add(mOutLbl);
        }

        // Container background image
        // ---------------
        public Bitmap ContainerBackground
        {
            get
            {
                if ((mRefContainerBackground == null) && (mControlHost != null))
                {
                    // Only a non-null result is cached; a null from the host leads to another
                    // request on the next read.
                    mRefContainerBackground = mControlHost.GetContainerBackground();
                }
                return mRefContainerBackground;
            }
        }

        // LoadControl
        //
        public override void LoadControl(System.Xml.XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            mControlHost = pControlHost;

            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList childNodes = pXmlElem.ChildNodes;

                foreach (XmlNode item in childNodes)
                {
                    if (item is XmlElement)
                    {
                        XmlElement xmlElem = (XmlElement)item;
                        // Elements are applied in document order; names not listed here go to
                        // LoadProperty in the base class.
                        switch (xmlElem.Name)
                        {
                            case "Size":
                            case "ClientSize":
                                this.Size = GetClientSizeFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Location":
                                this.Location = GetLocationFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Units":
                                mUnitLbl.Text = xmlElem.GetAttribute("value");
                                break;

                            case "FormatString":
                                this.FormatString = xmlElem.GetAttribute("value");
                                break;

                            default:
                                base.LoadProperty(xmlElem);
                                break;
                        }
                    }
                }
            }

            // Layout runs after all XML children are read, so it uses the final ClientSize.
            mDescrLbl.Text = GetDescrText(MyLvView().ProjLanguage);
            //
            // Hard-wired for now...
            //
            mDescrLbl.Location = new Point(0, 0);
            mDescrLbl.Height = ClientSize.Height;
            // Widths are taken from the right edge. With a width of 400, the description covers
            // 0..212, the value box covers 212..312 (100 wide), and the unit label starts at 312,
            // leaving it 88 pixels.
            mDescrLbl.Width = ClientSize.Width - 188;
            mDescrLbl.TextAlign = ContentAlignment.MiddleLeft;
            //
            mUnitLbl.Location = new Point(ClientSize.Width - 88, 0);
            mUnitLbl.TextAlign = ContentAlignment.MiddleLeft;
            //
            mOutLbl.Location = new Point(ClientSize.Width - 188, 0);
            mOutLbl.Size = new Size(100, ClientSize.Height);
            mOutLbl.BackColor = Color.White;
            mOutLbl.TextAlign = ContentAlignment.MiddleRight;
        }		//LoadControl

        // UpdateView
        //
        public override LvUpdateViewResult UpdateView(LvTag pTag)
        {
            try
            {
                // If formatting throws, the value label shows N/A and the update is reported as
                // Incomplete.
                mOutLbl.Text = GetFormattedString(pTag, FormatString);
            }
            catch
            {
                mOutLbl.Text = "N/A";
                return LvUpdateViewResult.Incomplete;
            }
            return LvUpdateViewResult.Ok;
        }		//UpdateView

        // OnPaintBackground
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // dyn. frame oder gar nichts malen
        }		//OnPaintBackground

        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            // draw background if it's transparent
            if (BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    // The background is drawn here instead of in OnPaintBackground, which is
                    // empty. The source rectangle is the control's own rectangle in container
                    // coordinates.
                    e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
                }
            }
            else
                base.OnPaintBackground(e);
        }		//OnPaint

        // Properties
        // ------------------
        public string FormatString
        {
            get;
            // Set only by LoadControl; it stays null when the XML has no FormatString element.
            private set;
        }
    }		//LvCtrlConfigTextOutField
}		//namespace vellaro.logiVis.Controls
