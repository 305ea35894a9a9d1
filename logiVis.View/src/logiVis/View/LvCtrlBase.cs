using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using vellaro.logiVis.Common;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.View {
   /// <summary>
   /// Base of the runtime controls. A page creates the control, attaches the view, lets it read
   /// its XML element (LoadControl) and initialises it. The elements a control does not handle
   /// itself go to LoadProperty: the tag binding (ServerName, ItemName, ItemType, AccessRights,
   /// ScanRate), colours, font, text, limits, dynamic colours and descriptions.
   /// </summary>
   public class LvCtrlBase : UserControl, ILvTagView {
      #region --- Declarations ---
      private LvView mLvView;
      private ILvControlHost mHost;
      private bool mLoggingEnabled;
      private string mErrorText;
      private LvTagBase mDataTag = new LvTagBase();
      private LvLimitRange mLimitRange;
      private List<KeyValuePair<LvLimitRange, Color>> mDynColors = new List<KeyValuePair<LvLimitRange, Color>>();
      private Dictionary<string, string> mDescriptions = new Dictionary<string, string>();
      private object mShownValue;
      private LvTag.Quality? mShownQuality;
      #endregion

      public event LvDataExchange.DataChangedEventHandler DataChanged;

      #region --- View and loading ---
      public void MyLvView(LvView pLvView) {
         mLvView = pLvView;
      }

      public LvView MyLvView() {
         return mLvView;
      }

      /// <summary>
      /// Every child element is handed to LoadProperty; the controls override this and handle
      /// their own elements first.
      /// </summary>
      public virtual void LoadControl(XmlNode pXmlElem, ILvControlHost pControlHost) {
         mHost = pControlHost;
         foreach (XmlNode lNode in pXmlElem.ChildNodes) {
            XmlElement lElem = lNode as XmlElement;
            if (lElem != null) {
               LoadProperty(lElem);
            }
         }
      }

      /// <summary>
      /// Unknown element names are ignored. A bad enum or number text throws to the page loader.
      /// </summary>
      protected void LoadProperty(XmlElement pXmlElem) {
         string lValue = pXmlElem.GetAttribute("value");
         double lMin, lMax;
         switch (pXmlElem.Name) {
            case "ServerName":
               mDataTag.SrvName = lValue;
               break;
            case "ItemName":
               mDataTag.TagName = lValue;
               break;
            case "ItemType":
               mDataTag.TagType = (LvTagBase.LvValueType)Enum.Parse(typeof(LvTagBase.LvValueType), lValue, true);
               break;
            case "AccessRights":
               mDataTag.AccessRights = (LvTagBase.LvAccessRights)Enum.Parse(typeof(LvTagBase.LvAccessRights), lValue, true);
               break;
            case "ScanRate":
               mDataTag.ScanRate = Convert.ToUInt32(lValue, CultureInfo.InvariantCulture);
               break;
            case "BackColor":
               BackColor = GetColorFromString(lValue, BackColor);
               break;
            case "ForeColor":
               ForeColor = GetColorFromString(lValue, ForeColor);
               break;
            case "Font":
               Font = LvConverter.ConvertToFont(lValue);
               break;
            case "Text":
               Text = lValue;
               break;
            case "Name":
               Name = lValue;
               break;
            case "Limits":
               // <Limits><Minimum value="0"/><Maximum value="100"/></Limits>
               if (LvLimitRange.ReadLimitRange(pXmlElem, out lMin, out lMax)) {
                  mLimitRange = new LvLimitRange(lMin, lMax);
               }
               break;
            case "DynColors":
               // <DynColors><DynColor><Minimum/><Maximum/><Color/></DynColor>...</DynColors>
               foreach (XmlNode lNode in pXmlElem.ChildNodes) {
                  XmlElement lColorElem = lNode["Color"];
                  if (lColorElem != null && LvLimitRange.ReadLimitRange(lNode, out lMin, out lMax)) {
                     mDynColors.Add(new KeyValuePair<LvLimitRange, Color>(new LvLimitRange(lMin, lMax),
                        GetColorFromString(lColorElem.GetAttribute("value"), ForeColor)));
                  }
               }
               break;
            case "Description":
               // <Description><English value="..."/><German value="..."/></Description>
               foreach (XmlNode lNode in pXmlElem.ChildNodes) {
                  XmlElement lDescrElem = lNode as XmlElement;
                  if (lDescrElem != null) {
                     mDescriptions[lDescrElem.Name] = lDescrElem.GetAttribute("value");
                  }
               }
               break;
         }
      }

      public virtual void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled) {
         mHost = pControlHost;
         mLoggingEnabled = pLoggingEnabled;
      }
      #endregion

      #region --- Tag ---
      protected LvTagBase DataTag() {
         return mDataTag;
      }

      protected LvTagBase.LvValueType ItemType {
         get { return mDataTag.TagType; }
         set { mDataTag.TagType = value; }
      }

      /// <summary>
      /// True when the binding names a server and an item and has access rights.
      /// </summary>
      protected bool ValidTagInfo() {
         return mDataTag.IsValid();
      }

      /// <summary>
      /// Converts the value to the tag's type, checks it against the limits and writes it through
      /// the view. A failure is shown to the user and nothing is written.
      /// </summary>
      protected void SetNewValue(object pValue) {
         if (mLvView == null || !ValidTagInfo()) {
            return;
         }
         if (mDataTag.AccessRights != LvTagBase.LvAccessRights.OPCWrite &&
             mDataTag.AccessRights != LvTagBase.LvAccessRights.OPCReadWrite) {
            mLvView.ShowErrorMessage(String.Format(CultureInfo.CurrentCulture,
               Properties.Resources.TagViewWriteAccessError, mDataTag.TagName, mDataTag.AccessRights));
            return;
         }
         object lValue = LvTagBase.ConvertValue(pValue, mDataTag.TagType);
         if (lValue == null) {
            mLvView.ShowErrorMessage(String.Format(CultureInfo.CurrentCulture,
               Properties.Resources.TagViewDataTypeConversionError, pValue, mDataTag.TagType));
            return;
         }
         if (mLimitRange != null && !mLimitRange.CheckValue(lValue)) {
            mLvView.ShowErrorMessage(String.Format(CultureInfo.CurrentCulture,
               Properties.Resources.TagValueLimitsError, lValue, mDataTag.TagName, mLimitRange.Min, mLimitRange.Max));
            return;
         }
         if (mLoggingEnabled && mHost != null) {
            mHost.LogMessage(Name, "DEB", "Writing " + lValue + " to " + mDataTag.TagName);
         }
         mLvView.SetTagValue(mDataTag, lValue);
      }

      /// <summary>
      /// The value as text: "{0:F2}" style formats go through String.Format, other formats such as
      /// "F2" to the value's own ToString. A bad-quality tag or a missing value throws.
      /// </summary>
      public static string GetFormattedString(LvTagBase pTag, string pFormat) {
         LvTag lTag = pTag as LvTag;
         if (lTag != null && lTag.TagQuality == LvTag.Quality.Bad) {
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture,
               Properties.Resources.TagQuality, pTag.TagName, lTag.TagQuality));
         }
         object lValue = pTag.ValueRaw;
         if (lValue == null) {
            throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture,
               Properties.Resources.TagViewDataTypeUnknown, pTag.TagName));
         }
         if (String.IsNullOrEmpty(pFormat)) {
            return Convert.ToString(lValue, CultureInfo.CurrentCulture);
         }
         if (pFormat.IndexOf('{') >= 0) {
            return String.Format(CultureInfo.CurrentCulture, pFormat, lValue);
         }
         IFormattable lFormattable = lValue as IFormattable;
         return lFormattable != null ? lFormattable.ToString(pFormat, CultureInfo.CurrentCulture) : lValue.ToString();
      }

      /// <summary>
      /// Values arrive on a worker thread after every request; UpdateView runs on the control's
      /// thread, only when the value or quality differs from the one shown last.
      /// </summary>
      public void ValueChanged(LvTag pDataTag) {
         if (InvokeRequired) {
            BeginInvoke(new LvTag.ValueChanged(ValueChanged), pDataTag);
            return;
         }
         if (mShownQuality == pDataTag.TagQuality && Equals(mShownValue, pDataTag.ValueRaw)) {
            return;
         }
         mShownValue = pDataTag.ValueRaw;
         mShownQuality = pDataTag.TagQuality;
         try {
            switch (UpdateView(pDataTag)) {
               case LvUpdateViewResult.Ok:
                  ClearError();
                  break;
               case LvUpdateViewResult.OutOfRange:
                  ShowError(Properties.Resources.UpdateViewOutOfRangeError);
                  break;
               default:
                  ShowError(Properties.Resources.UpdateViewConversionError);
                  break;
            }
         } catch (Exception ex) {
            ShowError(ex.Message);
         }
      }

      /// <summary>
      /// Controls that show a value override this.
      /// </summary>
      public virtual LvUpdateViewResult UpdateView(LvTag pTag) {
         throw new NotImplementedException(String.Format(CultureInfo.CurrentCulture,
            Properties.Resources.UpdateViewImplError, GetType().Name));
      }
      #endregion

      #region --- Descriptions and dynamic colours ---
      /// <summary>
      /// The description in the given language, else the English one, else empty.
      /// </summary>
      protected string GetDescrText(LvView.LvLanguage pLanguage) {
         string lText;
         if (mDescriptions.TryGetValue(pLanguage.ToString(), out lText) ||
             mDescriptions.TryGetValue(LvView.LvLanguage.English.ToString(), out lText)) {
            return lText;
         }
         return "";
      }

      protected IList DynColors {
         get { return mDynColors; }
      }

      /// <summary>
      /// The colour of the first range that holds the value (bounds inclusive).
      /// </summary>
      protected bool GetDynColor(int pValue, out Color pColor) {
         foreach (KeyValuePair<LvLimitRange, Color> lDynColor in mDynColors) {
            if (lDynColor.Key.CheckValue(pValue)) {
               pColor = lDynColor.Value;
               return true;
            }
         }
         pColor = Color.Empty;
         return false;
      }
      #endregion

      #region --- Conversion helpers ---
      /// <summary>
      /// "100, 20" or "100;20".
      /// </summary>
      public static Size GetClientSizeFromString(string pValue) {
         Point lPoint = GetLocationFromString(pValue);
         return new Size(lPoint.X, lPoint.Y);
      }

      /// <summary>
      /// "10, 20" or "10;20"; other text throws InvalidCastException.
      /// </summary>
      public static Point GetLocationFromString(string pValue) {
         return (Point)LvConverter.ConvertToType(pValue, typeof(Point));
      }

      public static Color GetColorFromString(string pValue, Color pDefaultColor) {
         return LvConverter.ConvertToColor(pValue, pDefaultColor);
      }
      #endregion

      #region ILvTagView Members
      /// <summary>
      /// The error is shown as the control's tool tip until ClearError.
      /// </summary>
      public void ShowError(string pErrorTxt) {
         mErrorText = pErrorTxt;
         if (mLvView != null) {
            mLvView.SetToolTip(this, pErrorTxt);
         }
      }

      public void ClearError() {
         if (mErrorText != null && mLvView != null) {
            mLvView.SetToolTip(this, null);
         }
         mErrorText = null;
      }

      public uint GetTags(out List<LvTagBase> pTags) {
         pTags = new List<LvTagBase>();
         if (ValidTagInfo()) {
            pTags.Add(mDataTag);
         }
         return (uint)pTags.Count;
      }

      public object GetControl() {
         return this;
      }
      #endregion
   }
}
