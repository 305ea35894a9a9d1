/*
 * Wraps a WinForms Button that either writes values to the control's tag or opens a page.
 * LoadControl reads the button's settings from child XML elements. It then hooks the button's
 * events, choosing them by button type and by whether the tag info is valid. For a Normal button,
 * a mouse or Space-key press sends PressedValue and the matching release sends ReleasedValue, both
 * through SetValue. SetValue can hold the release back with a timer for ReleasedValueDelay
 * milliseconds, keeping the pending value in mSendValue. Navigation and PopupDialog buttons open
 * the page named by PressedValue when clicked.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;

using vellaro.logiVis.View;
using vellaro.logiVis.Common;
using vellaro.logiVis.Model;
using vellaro.logiVis.ControlHost;

namespace vellaro.logiVis.Controls
{
  class LvCtrlButton : LvCtrlBase
  {
    public enum ButtonType
    {
      Normal,
      Navigation,
      PopupDialog
    }
    /// <summary>
    /// Inner button covering the control; its size and font are copied onto it during loading.
    /// </summary>
    private Button mBtn;
    private ButtonType mBtnType;
    private String mPressedValue;
    private String mReleasedValue;
    private ILvControlHost mControlHost;
    /// <summary>
    /// Delay in milliseconds before a release value is sent; 0 sends it at once.
    /// </summary>
    private UInt32 mReleasedValueDelay;
    /// <summary>
    /// Release value waiting for its timer; null when nothing is pending.
    /// </summary>
    private object mSendValue;


    public LvCtrlButton()
    {
      mBtn = new Button();
      this.Controls.Add(mBtn);
    }

    public ButtonType BtnType
    {
      get { return mBtnType; }
      set { mBtnType = value; }
    }
    public String PressedValue
    {
      get { return mPressedValue; }
      set { mPressedValue = value; }
    }
    public String ReleasedValue
    {
      get { return mReleasedValue; }
      set { mReleasedValue = value; }
    }

    /// <summary>
    /// Child elements are applied in document order, so a later element with the same name
    /// overrides an earlier one. Events are hooked only after the loop because the choice depends
    /// on the ButtonType read from it.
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
              case "ButtonText":
              case "Text":
                mBtn.Text = lXmlElem.GetAttribute("value");
                break;
              case "Size":
              case "ClientSize":
                // Control and inner button get the same size, so the button covers the whole
                // control.
                Size = mBtn.Size = GetClientSizeFromString(lXmlElem.GetAttribute("value"));
                break;
              case "Location":
                Location = GetLocationFromString(lXmlElem.GetAttribute("value"));
                break;
              case "ButtonType":
                // Enum.Parse accepts a member name (case-sensitive) or its number, so "1" gives
                // Navigation; an unknown name throws out of LoadControl.
                BtnType = (ButtonType)Enum.Parse(typeof(ButtonType), lXmlElem.GetAttribute("value"));
                break;
              case "PressedValue":
                PressedValue = lXmlElem.GetAttribute("value");
                break;
              case "ReleasedValue":
                ReleasedValue = lXmlElem.GetAttribute("value");
                break;
              case "ReleasedValueDelay":
                // Negative or non-numeric text makes Convert.ToUInt32 throw.
                mReleasedValueDelay = Convert.ToUInt32(lXmlElem.GetAttribute("value"));
                break;
              case "BackColor":      
                      mBtn.BackColor = LvConverter.ConvertToColor(lXmlElem.GetAttribute("value"), Color.White);
                      break;
              case "Font":
                // The button takes this control's Font as it stands after LoadProperty has handled
                // the element.
                base.LoadProperty(lXmlElem);
                mBtn.Font = Font;
                break;
              default:
                base.LoadProperty(lXmlElem);
                break;
            }   
          }
        }
      }
      // Normal buttons with valid tag info also get Click, but BtnClicked ignores them; Navigation
      // and PopupDialog buttons get Click even without tag info.
      if (ValidTagInfo() || BtnType != ButtonType.Normal)
      {
        mBtn.Click += BtnClicked;
      }
      // Press and release writing is hooked only for Normal buttons bound to a tag, so a
      // navigation button never writes PressedValue as a value.
      if (ValidTagInfo() && BtnType == ButtonType.Normal)
      {
        mBtn.MouseDown += mBtn_MouseDown;
        mBtn.MouseUp += mBtn_MouseUp;
        mBtn.KeyDown += mBtn_KeyDown;
        mBtn.KeyUp += mBtn_KeyUp;
      }
    }

    /// <summary>
    /// KeyData equals Keys.Space only when no modifier is held, so Shift+Space sends nothing.
    /// </summary>
    void mBtn_KeyUp(object sender, KeyEventArgs e)
    {
      if ( (e.KeyData == Keys.Space) && !String.IsNullOrEmpty(ReleasedValue))
      {
        SetValue(ReleasedValue, false);
      }
    }

    void mBtn_KeyDown(object sender, KeyEventArgs e)
    {
      if ((e.KeyData == Keys.Space) && !String.IsNullOrEmpty(PressedValue))
      {
        SetValue(PressedValue, true);
      }
    }

    /// <summary>
    /// Any mouse button triggers this, not only the left one.
    /// </summary>
    void mBtn_MouseUp(object sender, MouseEventArgs e)
    {
      if (!String.IsNullOrEmpty(ReleasedValue))
      {
        SetValue(ReleasedValue, false);
      }
    }

    void mBtn_MouseDown(object sender, MouseEventArgs e)
    {
      if (!String.IsNullOrEmpty(PressedValue))
      {
        SetValue(PressedValue, true);
      }
    }
    /// <summary>
    /// Navigation and PopupDialog are handled the same way here.
    /// </summary>
    private void BtnClicked(object sender, EventArgs e)
    {
      switch (BtnType)
      {
        case ButtonType.Navigation:
        case ButtonType.PopupDialog:
          Navigate();
          break;
        default:
          break;
      }
    }
    private void Navigate()
    {
      MyLvView().OpenPage(PressedValue);
    }
    /// <summary>
    /// Presses, and releases when the delay is 0, are sent at once. With ReleasedValueDelay 300,
    /// the release value goes out 300 ms after mouse up unless a press in between clears
    /// mSendValue.
    /// </summary>
    private void SetValue(String pValue, bool pPressed)
    {
      // Empty values are never sent, whichever handler called.
      if ( (pValue == null) || (pValue == ""))
      {
        return;
      }
      if (!pPressed && mReleasedValueDelay > 0)
      {
        mSendValue = pValue;
        Timer releaseValueTimer = new Timer();
        releaseValueTimer.Interval = (int)mReleasedValueDelay;
        releaseValueTimer.Tick += ReleasedValueTimerTick;
        releaseValueTimer.Enabled = true;
        releaseValueTimer.Start();
      }
      else
      {
        // A press drops a release value still waiting, so it is not sent while the button is held.
        mSendValue = null;
        SetNewValue(pValue);
      }
    }
    /// <summary>
    /// Runs on the UI thread as the Tick of a WinForms timer, and each timer fires only once
    /// because it stops itself. If two releases overlap, the first tick sends the latest value and
    /// clears it, so the second tick finds nothing.
    /// </summary>
    private void ReleasedValueTimerTick(object sender, EventArgs e)
    {
      Timer timer = (Timer)sender;
      timer.Enabled = false;
      timer.Stop();
      if (mSendValue != null)
      {
        Trace.WriteLine(Name + ": Delayed sending of value " + mSendValue);
        SetNewValue(mSendValue);
        mSendValue = null;
      }
    }
  }
}
