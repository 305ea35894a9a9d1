using System.Collections;


using vellaro.logiVis.Designer.Common;


namespace vellaro.logiVis.ControlLib
{
    // <summary>
    // DynPictureViewDesigner
    // This class filters the properties and events of the borrowed windows
    // controls from the toolbox. This is necesssairy to prevent errors
    // on the user site
    // </summary>
    internal class DynPictureViewDesigner : LvBaseControlDesigner
    {
        /// <summary>
        /// Hides Font, ForeColor and ItemType in the designer. Events stay as the base filters
        /// them.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

			properties.Remove("Font");
            properties.Remove("ForeColor");
            properties.Remove("ItemType");
        }
    }
}
