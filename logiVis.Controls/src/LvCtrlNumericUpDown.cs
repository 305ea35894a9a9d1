/*
 * LoadControl reads text, size, location and the Minimum, Maximum and Increment limits from child
 * XML elements, skipping limits that do not parse. It hooks ValueChanged only when the tag info is
 * valid. UpdateView pushes tag values into the spinner as decimals and rejects values outside the
 * limits. While it does so, mUpdating keeps those changes from being sent back through
 * SetNewValue.
 */
using System;
using System.Xml;
using System.Windows.Forms;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.View;
using vellaro.logiVis.Model;


namespace vellaro.logiVis.Controls
{
  /// <summary>
  /// Spinner bound to a tag as a decimal value. Every change made in the spinner is written back
  /// when a tag is configured.
  /// </summary>
  class LvCtrlNumericUpDown : LvCtrlBase
  {
    private NumericUpDown mNumUpDown;
    private ILvControlHost mControlHost;
    // True while UpdateView sets the value read from the tag, so it is not written back.
    private bool mUpdating;

    public LvCtrlNumericUpDown()
    {
        mNumUpDown = new NumericUpDown();
        this.Controls.Add(mNumUpDown);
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
              case "Text":
                mNumUpDown.Text = lXmlElem.GetAttribute("value");
                break;
              case "Size":
              case "ClientSize":
                // Spinner and control get the same size.
                Size = mNumUpDown.Size = GetClientSizeFromString(lXmlElem.GetAttribute("value"));
                break;
              case "Location":
                Location = GetLocationFromString(lXmlElem.GetAttribute("value"));
                break;
              case "Minimum":
                // If Convert.ToDecimal cannot parse the value, it is dropped and the spinner keeps
                // its previous limit.
                try
                {
                  mNumUpDown.Minimum = Convert.ToDecimal(lXmlElem.GetAttribute("value"));
                }
                catch
                {
                }
                break;
              case "Maximum":
                try
                {
                  mNumUpDown.Maximum = Convert.ToDecimal(lXmlElem.GetAttribute("value"));
                }
                catch
                {
                }
                break;
              case "Increment":
                try
                {
                  mNumUpDown.Increment = Convert.ToDecimal(lXmlElem.GetAttribute("value"));
                }
                catch
                {
                }
                break;
              default:
                LoadProperty(lXmlElem);
                break;
            }
          }
        }
      }
      // Colors are copied after the loop, so the final BackColor and ForeColor apply.
      mNumUpDown.BackColor = BackColor;
      mNumUpDown.ForeColor = ForeColor;

      if (ValidTagInfo())
      {
        mNumUpDown.ValueChanged += ValueChanged;
      }
    }
  
    /// <summary>
    /// The raw value is converted to DOUBLE, then to decimal. With limits 0..10, a value of 12.5
    /// returns OutOfRange and the spinner keeps its old value. A double beyond decimal's range
    /// makes Convert.ChangeType throw.
    /// </summary>
    public override LvUpdateViewResult UpdateView(LvTag pTag)
    {
      object val = LvTagBase.ConvertValue(pTag.ValueRaw, LvTagBase.LvValueType.DOUBLE);
      if ( val != null)
      {
        decimal value = (decimal)Convert.ChangeType(val, typeof(decimal));
        if ((value >= mNumUpDown.Minimum) && (value <= mNumUpDown.Maximum))
        {
          mUpdating = true;
          mNumUpDown.Value = value;
          mUpdating = false;
          return LvUpdateViewResult.Ok;
        }
        else
        {
          return LvUpdateViewResult.OutOfRange;
        }
      }
      else
      {
        // ConvertValue returned null, so the raw value could not be read as DOUBLE.
        return LvUpdateViewResult.Error;
      }
    }
    /// <summary>
    /// Sends the spinner's decimal value as it is.
    /// </summary>
    private void ValueChanged(object sender, EventArgs e)
    {
      if (!mUpdating)
        SetNewValue(mNumUpDown.Value);
    }
  }
}
