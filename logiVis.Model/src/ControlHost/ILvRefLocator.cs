namespace vellaro.logiVis.ControlHost
{
	/// <summary>
	/// A control that resolves file references through the page it is placed on.
	/// </summary>
	public interface ILvRefLocator
	{
		void SetRefResolver(ILvRefResolver pRefResolver);
	}
}
