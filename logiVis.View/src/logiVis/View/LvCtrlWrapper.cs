using System.Collections.Generic;
using System.Windows.Forms;
using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.View {
   /// <summary>
   /// The tag view that a page puts around a control that is no LvCtrlBase. Calls are forwarded to
   /// the control where it is an ILvTagView itself; the values it reports through DataChanged are
   /// written through the view.
   /// </summary>
   public class LvCtrlWrapper : ILvTagView {
      private LvView mLvView;
      private UserControl mControl;
      private ILvTagView mTagView;

      public event LvDataExchange.DataChangedEventHandler DataChanged;

      public void MyLvView(LvView pLvView) {
         mLvView = pLvView;
      }

      public void SetControl(UserControl pControl) {
         mControl = pControl;
         mTagView = pControl as ILvTagView;
         if (mTagView != null) {
            mTagView.DataChanged += ControlDataChanged;
         }
      }

      private void ControlDataChanged(object pSender, DataChangedEventArgs pEventArgs) {
         if (mLvView != null) {
            mLvView.SetTagValue(pEventArgs.Tag, pEventArgs.Value);
         }
         if (DataChanged != null) {
            DataChanged(this, pEventArgs);
         }
      }

      #region ILvTagView Members
      public void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled) {
         if (mTagView != null) {
            mTagView.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);
         }
      }

      public object GetControl() {
         return mControl;
      }

      public uint GetTags(out List<LvTagBase> pTags) {
         if (mTagView != null) {
            return mTagView.GetTags(out pTags);
         }
         pTags = new List<LvTagBase>();
         return 0;
      }

      /// <summary>
      /// Values arrive on a worker thread; the control gets them on its own thread.
      /// </summary>
      public void ValueChanged(LvTag pDataTag) {
         if (mTagView == null) {
            return;
         }
         if (mControl.InvokeRequired) {
            mControl.BeginInvoke(new LvTag.ValueChanged(mTagView.ValueChanged), pDataTag);
         } else {
            mTagView.ValueChanged(pDataTag);
         }
      }

      public void ShowError(string pErrorTxt) {
         if (mTagView != null) {
            mTagView.ShowError(pErrorTxt);
         }
      }

      public void ClearError() {
         if (mTagView != null) {
            mTagView.ClearError();
         }
      }
      #endregion
   }
}
