/*
 * Console-only message sink: error and info messages are both written to standard output as
 * "caption: message", with no dialog and no difference between the two kinds.
 */
using System;

namespace vellaro.logiVis.View {
   class LvNonVerboseMessaging : ILvMessaging {

      #region ILvMessaging Members
      public void ErrorMessage(string pMessage, string pCaption) {
         Console.WriteLine(pCaption + ": " + pMessage);
      }
      public void InfoMessage(string pMessage, string pCaption) {
         Console.WriteLine(pCaption + ": " + pMessage);
      }
      #endregion
   }
}
