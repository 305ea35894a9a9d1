/*
 * Draws one straight line in ForeColor between two points read from XML, given in the control's
 * own client coordinates. LoadControl parses size, location and both end points and passes every
 * other element to the base class. OnPaint draws the line with a one-pixel pen, and the window is
 * created with a transparent extended style.
 */
using System.Windows.Forms;
using System.Xml;
using System.Drawing;

using vellaro.logiVis.Controls;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;


namespace vellaro.logiVis.Controls
{
    internal class LvCtrlLine : LvCtrlBase
    {
        private ILvControlHost mControlHost;

        /// <summary>
        /// Both points stay at (0, 0) when the XML has no matching element. Any part of the line
        /// outside the client area is cut off by the control's bounds.
        /// </summary>
        public Point StartPoint { get; private set; }
        public Point EndPoint { get; private set; }

        public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
        {
            mControlHost = pControlHost;

            if (pXmlElem.HasChildNodes)
            {
                XmlNodeList lXmlChildNodes = pXmlElem.ChildNodes;

                foreach (XmlNode lXmlNode in lXmlChildNodes)
                {
                    // Non-element nodes such as comments are skipped.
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
                            case "StartPoint":
                                StartPoint = GetLocationFromString(lXmlElement.GetAttribute("value"));
                                break;
                            case "EndPoint":
                                EndPoint= GetLocationFromString(lXmlElement.GetAttribute("value"));
                                break;
                            default:
                                LoadProperty(lXmlElement);
                                break;
                        }
                    }
                }
            }
        }
        #region Private methods

        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created, so the added style applies from that
                // point on.
                CreateParams lCreateParams = base.CreateParams;
                lCreateParams.ExStyle |= 0x20;    // Turn on WS_EX_TRANSPARENT
                return lCreateParams;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The pen is one pixel wide and is disposed after each paint.
            using (Pen lPen = new Pen(this.ForeColor))
            {
                e.Graphics.DrawLine(lPen, StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y);
            }
        }
        #endregion
    }
}
