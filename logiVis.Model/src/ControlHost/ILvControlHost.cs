using System.Drawing;
using System.Windows.Forms;
using vellaro.logiVis.Common;

namespace vellaro.logiVis.ControlHost
{
	/// <summary>
	/// What a control on a page asks of the container that holds it.
	/// </summary>
	public interface ILvControlHost
	{
		Bitmap GetContainerBackground();
		void AddFault(Control pControl, string pFaultText);
		LvBitmap GetLvBitmap(string pPath);
		void OpenPage(string pPageName);
		void LogMessage(string pSender, string pSeverity, string pMessage);
	}
}
