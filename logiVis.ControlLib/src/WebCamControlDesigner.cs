/*
 * Hides Font and ForeColor from the web cam control's property grid after the base designer
 * filters its properties.
 */
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;



namespace vellaro.logiVis.ControlLib
{
   internal class WebCamControlDesigner : LvBaseControlDesigner
   {
      protected override void PreFilterProperties(IDictionary properties)
      {
         base.PreFilterProperties(properties);

         properties.Remove("Font");
         properties.Remove("ForeColor");
      }
   }
}
