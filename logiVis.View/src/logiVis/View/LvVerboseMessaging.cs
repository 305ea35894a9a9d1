/*
 * Dialog-based message sink: errors and info messages each appear in a modal OK message box with
 * the matching error or information icon, which blocks until it is dismissed.
 */
using System.Windows.Forms;

namespace vellaro.logiVis.View {
   class LvVerboseMessaging : ILvMessaging {

      #region ILvMessaging Members
      public void ErrorMessage(string pMessage, string pCaption) {
         MessageBox.Show(pMessage, pCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      public void InfoMessage(string pMessage, string pCaption) {
         MessageBox.Show(pMessage, pCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      #endregion
   }
}
