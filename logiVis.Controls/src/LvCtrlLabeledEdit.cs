/*
 * Shows a caption over a text box bound to a tag. UpdateView writes the tag's formatted value into
 * the box, and pressing Return writes the box's text back. LoadControl reads size, location,
 * format string and caption from child XML elements. It then spreads the caption over the whole
 * client area and places the text box at the bottom. The caption label is never added as a child
 * control; OnPaint draws its text over a slice of the container background instead.
 */
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.View;


namespace vellaro.logiVis.Controls
{
  class LvCtrlLabeledEdit : LvCtrlBase
  {
    /// <summary>
    /// Holds only the caption text and its drawing rectangle; it is not shown as a control.
    /// </summary>
    private Label mDescrLbl;
    private TextBox mInText;
    private ILvControlHost mControlHost;
    private Bitmap mRefContainerBackground;

    public string FormatString { get; private set; }

    public LvCtrlLabeledEdit()
    {
      mDescrLbl = new Label();
      mInText = new TextBox();
      this.Controls.Add(mInText);
    }

    /// <summary>
    /// Stays null until LoadControl has set the host; if the host returns null, the next read asks
    /// again.
    /// </summary>
    public Bitmap ContainerBackground
    {
      get
      {
        if (mRefContainerBackground == null)
        {
          if (mControlHost != null)
          {
            mRefContainerBackground = mControlHost.GetContainerBackground();
          }
        }
        return mRefContainerBackground;
      }
    }


    public override void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost)
    {
      mControlHost = pControlHost;
      if (pXmlElem.HasChildNodes)
      {
        XmlNodeList elemList = pXmlElem.ChildNodes;
        foreach (XmlNode xmlNode in elemList)
        {
          if (xmlNode is XmlElement)
          {
            XmlElement lXmlElem = (XmlElement)xmlNode;
            switch (lXmlElem.Name)
            {
              case "Size":
              case "ClientSize":
                Size = GetClientSizeFromString(lXmlElem.GetAttribute("value"));
                break;
              case "Location":
                Location = GetLocationFromString(lXmlElem.GetAttribute("value"));
                break;
              case "FormatString":
                FormatString = lXmlElem.GetAttribute("value");
                break;
              case "Text":
                mDescrLbl.Text = lXmlElem.GetAttribute("value");
                break;
              default:
                LoadProperty(lXmlElem);
                break;
            }
          }
        }
      }
      // Layout runs after the loop, so it uses the final ClientSize and Font whatever order the
      // XML elements come in.
      mDescrLbl.Location = new Point(0,0);
      mDescrLbl.Height = ClientSize.Height;
      mDescrLbl.Width = ClientSize.Width;
      mDescrLbl.TextAlign = ContentAlignment.TopLeft;
      mDescrLbl.Font = Font;

      // Bottom-aligned: a control 40 high with a text box 20 high puts the box at y = 20.
      mInText.Location = new Point(0, ClientSize.Height - mInText.Height);
      mInText.Width = ClientSize.Width;
      mInText.KeyDown += InTextKeyDown;
      mInText.TextAlign = HorizontalAlignment.Left;
      mInText.Font = Font;
      mInText.BackColor = BackColor;
      mInText.ForeColor = ForeColor;     
    }

    /// <summary>
    /// Any exception from formatting shows N/A and returns Error instead of passing the exception
    /// on.
    /// </summary>
    public override LvUpdateViewResult UpdateView(LvTag pTag)
    {
      try
      {
        mInText.Text = GetFormattedString(pTag, FormatString);
        return LvUpdateViewResult.Ok;
      }
      catch
      {
        mInText.Text = "N/A";
        return LvUpdateViewResult.Error;
      }
    }

    /// <summary>
    /// Return writes the text as typed; nothing checks it against FormatString here.
    /// </summary>
    private void InTextKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        SetNewValue(mInText.Text);
      }      
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (ContainerBackground != null)
      {
        // Copies the part of the container background lying under this control. At Location
        // (40,20) with size 100x30, the source runs from (40,20) to (140,50).
        e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
      }
      System.Drawing.SolidBrush foreBrush = new SolidBrush(ForeColor);
      e.Graphics.DrawString(mDescrLbl.Text, Font, foreBrush, new System.Drawing.Rectangle(0, 0, mDescrLbl.Width, mDescrLbl.Height));
      foreBrush.Dispose();
    }

    /// <summary>
    /// Left empty because OnPaint draws the background itself; the default BackColor fill would
    /// otherwise run before it.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }
  }
}
