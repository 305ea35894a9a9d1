using System;

namespace vellaro.logiVis.View {
   /// <summary>
   /// For hosts without a user interface: errors and infos are thrown as
   /// InvalidOperationException with the text "caption: message", so the caller sees them.
   /// </summary>
   class LvExceptionMessaging : ILvMessaging {

      #region ILvMessaging Members
      public void ErrorMessage(string pMessage, string pCaption) {
         throw new InvalidOperationException(pCaption + ": " + pMessage);
      }
      public void InfoMessage(string pMessage, string pCaption) {
         throw new InvalidOperationException(pCaption + ": " + pMessage);
      }
      #endregion
   }
}
