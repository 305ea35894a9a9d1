/*
 * Draws a text label itself rather than hosting a Windows label. The inner Label is not added to
 * Controls and only holds the text and size read from XML. OnPaintBackground copies the container
 * background beneath the control when the back colour is transparent. OnPaint fills the back
 * colour when it is not transparent, then draws the stored text in ForeColor inside the stored
 * size.
 */
using System.Runtime.Versioning;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;


namespace vellaro.logiVis.Controls
{
    //-------------------------------
    // LvCtrlLabel
    //
    //
    internal class LvCtrlLabel : LvCtrlBase
    {
        // common elements
        private System.Windows.Forms.Label mLbl;

        // property variables
        private ILvControlHost mControlHost;
        private Bitmap mRefContainerBackground;

        // Constructor
        // ---------------
        public LvCtrlLabel()
            : base()
        {
            // Serves only as storage for text and size; it is not a child control, so Windows does
            // not paint it.
            mLbl = new Label();
        }

        //-------------------------------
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
                        switch (xmlElem.Name)
                        {
                            case "Text":
                                mLbl.Text = xmlElem.GetAttribute("value");
                                break;

                            case "Size":
                            case "ClientSize":
                                // OnPaint lays the text out in mLbl's size, so both sizes are set
                                // from the same value here.
                                this.Size = mLbl.Size = GetClientSizeFromString(xmlElem.GetAttribute("value"));
                                break;

                            case "Location":
                                this.Location = GetLocationFromString(xmlElem.GetAttribute("value"));
                                break;

                            default:
                                base.LoadProperty(xmlElem);
                                break;
                        }
                    }
                }		// foreach
            }
        }		//LoadControl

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

        //-------------------------------
        // OnPaintBackground
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // draw background if it's transparent
            if (BackColor == Color.Transparent)
            {
                if (ContainerBackground != null)
                {
                    e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
                    // Returning here keeps the base class from painting over the copied
                    // background.
                    return;
                }
                base.OnPaintBackground(e);
            }
            else
                base.OnPaintBackground(e);
        }		//OnPaintBackground

        //-------------------------------
        // OnPaint
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            // fill with background color
            if (this.BackColor != Color.Transparent)
            {
                SolidBrush mySolidBrush = new SolidBrush(this.BackColor);
                e.Graphics.FillRectangle(mySolidBrush, 0, 0, Width, Height);
            }
            // Need to do Graphics here because windows controls are not reported to us
            // 
            SolidBrush myBrush = new SolidBrush(this.ForeColor);
            // The text wraps within the rectangle given by mLbl's size and uses this control's
            // Font, not mLbl's.
            e.Graphics.DrawString(mLbl.Text, Font, myBrush, new Rectangle(0, 0, mLbl.Width, mLbl.Height));
            myBrush.Dispose();
        }		//OnPaint

    }		//LvCtrlLabel
}		//namespace
