using System.Windows.Forms;

namespace vellaro.logiVis.ControlHost
{
	/// <summary>
	/// Turns a control's file reference (e.g. "%img%/pump.png") into a location and back.
	/// </summary>
	public interface ILvRefResolver
	{
		string ResolveLocation(Control pControl, string pReference);
		string UnresolveLocation(Control pControl, string pReference);
	}
}
