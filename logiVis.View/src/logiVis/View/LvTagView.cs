/*
 * Adapts an LvCtrlBase to the tag-view base class by forwarding tag value changes to the wrapped
 * control. Changes are ignored when no control was given.
 */
using System.Windows.Forms;
using vellaro.logiVis.Model;


namespace vellaro.logiVis.View {
   public class LvTagView : LvTagViewBase {
      LvCtrlBase mControl;

      public LvTagView(LvCtrlBase pControl) {
         mControl = pControl;
      }

      #region ILvTagView Members
      public override void ValueChanged(LvTag pTag) {
         if (mControl != null) {
            mControl.ValueChanged(pTag);
         }
      }
      #endregion
   }
}
