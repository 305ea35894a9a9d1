/*
 * Declares what a tag view offers: error display, its tag list, a ValueChanged callback that LvTag
 * calls, a control object, setup and a DataChanged event.
 */
namespace vellaro.logiVis.Model
{
	public interface ILvTagView
	{
		void ShowError(string pErrorTxt);
		void ClearError();
		uint GetTags(out System.Collections.Generic.List<LvTagBase> pTags);
		void ValueChanged(LvTag pDataTag);
		object GetControl();
		void Initialize(string pProjectURLBase, vellaro.logiVis.ControlHost.ILvControlHost pControlHost, bool pLoggingEnabled);

		event vellaro.logiVis.Model.LvDataExchange.DataChangedEventHandler DataChanged;
	}
}
