/*
 * Defines the event arguments and the delegate type for the DataChanged event of ILvTagView; each
 * argument pairs a tag with an object value, and LvDataExchange only hosts the delegate type.
 */
namespace vellaro.logiVis.Model
{
	public class DataChangedEventArgs : System.EventArgs
	{
		private object mValue = null;
		private vellaro.logiVis.Model.LvTagBase mTag = null;

		public object Value
		{
			get
			{
				return this.mValue;
			}
		}

		public vellaro.logiVis.Model.LvTagBase Tag
		{
			get
			{
				return this.mTag;
			}
		}

		public DataChangedEventArgs(vellaro.logiVis.Model.LvTagBase pTag, object pValue)
		{
			this.mTag = pTag;
			this.mValue = pValue;
		}
	}

	public class LvDataExchange
	{
		public delegate void DataChangedEventHandler(object pSender, vellaro.logiVis.Model.DataChangedEventArgs pEventArgs);

		public LvDataExchange()
		{
		}
	}
}
