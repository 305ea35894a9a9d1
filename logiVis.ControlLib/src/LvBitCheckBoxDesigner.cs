/*
 * Design-time designer that keeps the base drag-and-drop behavior but hides Visible and ForeColor
 * from the control's design-time property list.
 */
using System.Collections.Generic;
using System.Collections;

namespace vellaro.logiVis.ControlLib
{
    class LvBitCheckBoxDesigner : LvBaseControlDesigner
    {

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // The base filter runs first, so these entries are gone from whatever list it leaves.
            properties.Remove("Visible");
            properties.Remove("ForeColor");
        }
    }
}
