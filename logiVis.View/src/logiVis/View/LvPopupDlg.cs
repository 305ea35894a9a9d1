/*
 * A form that shows a page's controls outside the main view. The constructor registers the page's
 * tag views and moves their controls into the form, sized and titled from the page. Closing clears
 * the form's controls, unregisters the tag views and hides the page's container.
 */
using WF = System.Windows.Forms;
using DRAW = System.Drawing;
using vellaro.logiVis.Comm;
using vellaro.logiVis.Model;
using vellaro.logiVis.View.Properties;

namespace vellaro.logiVis.View {
   class LvPopupDlg : WF.Form {
      private LvPage mPage;

      public LvPopupDlg(LvPage pPage) {
         mPage = pPage;
         pPage.RegisterTagViews();
         foreach (ILvTagView myTagView in pPage.Controls) {
            this.Controls.Add(myTagView.GetControl() as WF.UserControl);
         }

         ClientSize = pPage.PageSize;
         this.Text = pPage.PageName;

         FormClosing += new WF.FormClosingEventHandler(LvPopupDlg_FormClosing);
      }

      private void LvPopupDlg_FormClosing(object sender, WF.FormClosingEventArgs e) {
         this.Controls.Clear();
         mPage.UnregisterTagViews();
         mPage.ControlContainer.Visible = false;
      }
   }
}
