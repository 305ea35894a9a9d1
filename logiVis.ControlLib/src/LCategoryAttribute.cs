using System;
using System.ComponentModel;

namespace vellaro.logiVis.ControlLib
{
	/// <summary>
	/// Property category whose shown text is the ControlLib resource named by the key, for example
	/// "PropCatConnectionProperties". A key without a resource shows as the key itself.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class LCategoryAttribute : CategoryAttribute
	{
		public LCategoryAttribute(string pKey) : base(pKey)
		{
		}

		protected override string GetLocalizedString(string pValue)
		{
			return Properties.Resources.ResourceManager.GetString(pValue, Properties.Resources.Culture);
		}
	}
}
