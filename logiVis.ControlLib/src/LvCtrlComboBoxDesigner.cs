using System.Collections;

using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
    // <summary>
    // LvCtrlComboBoxDesigner
    // This class filters the properties and events of the borrowed windows
    // controls from the toolbox. This is necesssairy to prevent errors
    // on the user site
    // </summary>
    internal class LvCtrlComboBoxDesigner : LvBaseControlDesigner
    {
        /// <summary>
        /// Keeps BackColor out of the designer property grid.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            properties.Remove("BackColor");

        }

        protected override void PreFilterEvents(IDictionary events)
        {
            base.PreFilterEvents (events);
            // Leaves no events visible in the designer, whatever the base kept.
            events.Clear();
        }
    }
}
