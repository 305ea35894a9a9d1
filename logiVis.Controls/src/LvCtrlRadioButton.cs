/*
 * Draws a group of radio items itself and binds the checked item to a tag value. ReadRadioButtons
 * builds RadioButton objects from the Items XML element, but they are never added as child
 * controls. They only hold each item's bounds, caption, value and checked state. OnPaint draws
 * them with the checked and unchecked bitmaps. OnMouseDown hit-tests the click against their
 * bounds, checks the item hit and sends its value, while UpdateView checks the items matching the
 * tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Windows.Forms;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;
using vellaro.logiVis.Model;
using vellaro.logiVis.Controls.Properties;


namespace vellaro.logiVis.Controls
{
  class LvCtrlRadioButton : LvCtrlBase
  {

    private ILvControlHost mControlHost;
    private List<RadioButton> mRadioBtnList = new List<RadioButton>();
    private Bitmap mRefContainerBackground;
    /// <summary>
    /// Set up in the constructor to make the key color of the item bitmaps transparent when drawn.
    /// </summary>
    private ImageAttributes mImageAttributs;
    /// <summary>
    /// Used for drawing both the checked and the unchecked image, and for placing the captions.
    /// </summary>
    private Size mRadioButtonSize = new Size();

    public LvCtrlRadioButton()
    {
      mRadioButtonSize = Resources.RadioButtonChecked.Size;
      mImageAttributs = new ImageAttributes();
      // Same low and high color, so only that exact color is keyed out.
      mImageAttributs.SetColorKey(Color.FromArgb(183, 255, 231), Color.FromArgb(183, 255, 231));
    }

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



    /// <summary>
    /// Items come only from an Items element, where each child describes one item; their order
    /// there sets the list indexes used when clicking.
    /// </summary>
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
              case "Items":
                ReadRadioButtons(lXmlElem);
                break;
              default:
                LoadProperty(lXmlElem);
                break;
            }
          }
        }
      }
    }

    public override LvUpdateViewResult UpdateView(LvTag pTag)
    {
      bool valValid = false;
      bool dataChanged = false;
      
      // Converting with the data tag's type gives the value compared with each item's stored
      // value.
      object val = LvTagBase.ConvertValue(pTag.ValueRaw, DataTag().TagType);
      
      // Every item whose value equals the tag is checked and all others are cleared; an item
      // without a value never matches. With no match, all items end unchecked and OutOfRange is
      // returned.
      foreach (RadioButton radio in mRadioBtnList)
      {
        if ((radio.Tag != null) && radio.Tag.Equals(val))
        {
          if (!radio.Checked)
          {
            radio.Checked = true;
            dataChanged = true;
          }
          valValid = true;
        }
        else if (radio.Checked)
        {
          radio.Checked = false;
          dataChanged = true;
        }
      }
      if (dataChanged)
      {
        // Repaints only when a checked state actually changed.
        Invalidate();
      }

      if (valValid)
      {
        return LvUpdateViewResult.Ok;
      }
      return LvUpdateViewResult.OutOfRange;
    }
    /// <summary>
    /// Sends the sending item's value; ReadRadioButtons hooks it on each item when the tag info is
    /// valid.
    /// </summary>
    private void RadioButton_Click(Object pSender, EventArgs pEventArgs)
    {
      RadioButton radio = (RadioButton)pSender;
      SetNewValue(radio.Tag);
    }

    private void ReadRadioButtons(XmlElement pXmlElem)
    {
      if (pXmlElem.HasChildNodes)
      {
        XmlNodeList elemList = pXmlElem.ChildNodes;
        foreach (XmlNode xmlNode in elemList)
        {
          // A node that yields no item, such as a comment or an item without positive Width and
          // Height, is skipped.
          RadioButton radio = ReadRadioButton(xmlNode);
          if (radio != null)
          {
            mRadioBtnList.Add(radio);
            // Checked per item; without valid tag info the items are still read and drawn, just
            // with no Click handler.
            if (ValidTagInfo())
            {
              radio.Click += RadioButton_Click;
            }
          }
        }
      }
    }
    private RadioButton ReadRadioButton(XmlNode pXmlElem)
    {
      // Width and Height start at -1, so an item missing either is rejected below; Location
      // defaults to (0,0) and Selected to false.
      int height = -1;
      int width = -1; 
      Point location = new Point(0,0);
      bool selected = false;
      String itemName = null;
      object itemValue = null;
      RadioButton radioButton = null;

      if (pXmlElem.HasChildNodes)
      {
        XmlNodeList elemList = pXmlElem.ChildNodes;
        foreach (XmlNode xmlNode in elemList)
        {
          XmlElement lXmlElem = xmlNode as XmlElement;
          // Comments and other non-element nodes hold no setting.
          if (lXmlElem == null)
            continue;
          switch (lXmlElem.Name)
          {
            case "Height":
              height = Convert.ToInt32(lXmlElem.GetAttribute("value"));
              break;
            case "Width":
              width = Convert.ToInt32(lXmlElem.GetAttribute("value"));
              break;
            case "Location":
              location = GetLocationFromString(lXmlElem.GetAttribute("value"));
              break;
            case "Selected":
              try
              {
                // Text that Convert.ToBoolean cannot read leaves the item unselected.
                selected = Convert.ToBoolean(lXmlElem.GetAttribute("value"));
              }
              catch
              {
                selected = false;
              }
              break;
            case "ItemValue":
              // Without a data tag type the item keeps a null value, and UpdateView never matches
              // it.
              if (DataTag().TagType != LvTagBase.LvValueType.undef)
              {
                itemValue = LvTagBase.ConvertValue(lXmlElem.GetAttribute("value"), ItemType);
              }
              break;
            case "ItemName":
              itemName = lXmlElem.GetAttribute("value");
              break;
            default:
              break;
          }
        }
      }
      // Both sizes must be positive; otherwise null is returned and ReadRadioButtons drops the
      // item.
      if ((width > 0) && (height > 0))
      {
        radioButton = new RadioButton();
        radioButton.Size = new Size(width, height);
        radioButton.Location = location;
        radioButton.Text = itemName;
        radioButton.Tag = itemValue;
        radioButton.Checked = selected;
      }
      return radioButton;
    } 

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      if (BackColor == Color.Transparent)
      {
        if (ContainerBackground != null)
        {
          // Draws the slice of the container background at this control's Location and size.
          e.Graphics.DrawImage(ContainerBackground, ClientRectangle, new Rectangle(Location.X, Location.Y, Width, Height), GraphicsUnit.Pixel);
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
    protected override void OnPaint(PaintEventArgs e)
    {
      foreach (RadioButton radio in mRadioBtnList)
      {
        DrawRadioButton(radio, e);
      }
    }
    /// <summary>
    /// The image sits 1 pixel in from the item's left edge, centered vertically: an item 20 high
    /// with an image 12 high puts it 4 pixels down. The caption starts 3 pixels right of the image.
    /// It is centered vertically when it fits the item height, otherwise aligned to the top.
    /// </summary>
    internal void DrawRadioButton(RadioButton pRadioButton, PaintEventArgs pPaintEventArgs)
    {
      SizeF lTextSize = pPaintEventArgs.Graphics.MeasureString(pRadioButton.Text, Font);
      Bitmap radioBitMap = null;

      if (pRadioButton.Checked)
      {
        radioBitMap = Resources.RadioButtonChecked;
      }
      else
      {
        radioBitMap = Resources.RadioButtonUnchecked;
      }
      pPaintEventArgs.Graphics.DrawImage(radioBitMap, new Rectangle(pRadioButton.Location.X + 1, pRadioButton.Location.Y + ((pRadioButton.Height - mRadioButtonSize.Height) / 2), mRadioButtonSize.Width, mRadioButtonSize.Height), 0, 0, mRadioButtonSize.Width, mRadioButtonSize.Height, GraphicsUnit.Pixel, mImageAttributs);

      if (lTextSize.Height < pRadioButton.Height)
      {
        pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, Font, new System.Drawing.SolidBrush(pRadioButton.ForeColor), pRadioButton.Location.X + mRadioButtonSize.Width + 3, pRadioButton.Location.Y + ((pRadioButton.Height - lTextSize.Height) / 2));
      }
      else
      {
        pPaintEventArgs.Graphics.DrawString(pRadioButton.Text, Font, new System.Drawing.SolidBrush(pRadioButton.ForeColor), pRadioButton.Location.X + mRadioButtonSize.Width + 3, pRadioButton.Location.Y);
      }
      radioBitMap.Dispose();
    }
    /// <summary>
    /// Comparisons are strict: for an item at (10,5) sized 100x20, only 10 &lt; x &lt; 110 and 5
    /// &lt; y &lt; 25 hit, so the left and top edges miss. Every item hit is checked and sends its
    /// value in list order, so with overlapping items the last one hit stays checked.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      for (int n = 0; n < mRadioBtnList.Count; n++)
      {
        if (mRadioBtnList[n].Location.X < e.X)
        {
          if (mRadioBtnList[n].Location.Y < e.Y)
          {
            if (mRadioBtnList[n].Location.X + mRadioBtnList[n].Width > e.X)
            {
              if (mRadioBtnList[n].Location.Y + mRadioBtnList[n].Height > e.Y)
              {
                ChangRadioButtonState(n);
                SetNewValue(mRadioBtnList[n].Tag);
              }
            }
          }
        }
      }
      base.OnMouseDown(e);
    }
    /// <summary>
    /// Clears every item, then checks the given index if it is inside the list; an index out of
    /// range leaves all unchecked. Repaints in either case.
    /// </summary>
    internal void ChangRadioButtonState(int pCheckedRadioButton)
    {
      for (int n = 0; n < mRadioBtnList.Count; n++)
      {
        mRadioBtnList[n].Checked = false;
      }
      if (mRadioBtnList.Count > pCheckedRadioButton)
      {
        mRadioBtnList[pCheckedRadioButton].Checked = true;
      }
      Invalidate();
    }
  }
}
