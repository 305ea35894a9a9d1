/*
 * Carries a dragged item's name, type, dimension, description, unit and range; the constructor
 * leaves AccessRights and ServerName at their defaults.
 */
namespace vellaro.logiVis.Designer.Common
{
	public class DragConnectionData {
		public string ItemName;
		public xhmiItemType ItemType;
		public xhmiAccessRights AccessRights = xhmiAccessRights.OPCReadWrite;
		public string ServerName = "vellaro.webSERVER";
		public string description = "";
		/// <summary>
		/// A dimension above zero makes the designer's drop handler append "[]" to ItemName, so
		/// "Speed" becomes "Speed[]".
		/// </summary>
		public int dimension;
		public string unit = "";
		public float minimum;
		public float maximum;

		public DragConnectionData(string item, xhmiItemType type, int dim, string desc, string u, float min, float max) {
			ItemType = type;
			ItemName = item;
			description = desc;
			dimension = dim;
			unit = u;
			minimum = min;
			maximum = max;
		}
	}
}
