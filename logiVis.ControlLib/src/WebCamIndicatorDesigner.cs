/*
 * Adds no behavior to LvBaseControlDesigner; all design-time handling is inherited.
 */
namespace vellaro.logiVis.ControlLib
{
   internal class WebCamIndicatorDesigner : LvBaseControlDesigner
   {
   }
}
