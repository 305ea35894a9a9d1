/*
 * A list view control bound to one tag. Initialize turns the connection properties into a single
 * LvTagBase and adds a row named after the item. GetTags hands that tag list to the host, and
 * ValueChanged passes incoming values on and writes the control's own value into the row.
 */
namespace vellaro.logiVis.ControlLib
{
	using System;
	using System.ComponentModel;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using vellaro.logiVis.Common;
	using vellaro.logiVis.Model;
	using vellaro.logiVis.ControlHost;
	using vellaro.logiVis.Designer.Common;

	[Designer(typeof(TagListViewDesigner))]
	public partial class TagListView : LvBaseControl, ILvTagView
	{
		private uint				mScanRate;	
		private xhmiAccessRights	mAccessRights;
		private string				mServerName;
		private string				mItemName;
		private xhmiItemType		mItemType;

		private List<vellaro.logiVis.Model.LvTagBase>	mTags = new List<LvTagBase>();

		public event LvDataExchange.DataChangedEventHandler DataChanged;

		//Designer
		public TagListView()
		{
			Init();
		}

		private void Init()
		{
			InitializeComponent();
			if(Name != null)
			{
				Name = null;
			}
		}

		#region Properties

		//Connection Properties
		[Category("Connection Properties")]
		public uint ScanRate
		{
			get{return mScanRate;}
			set{mScanRate = value;}
		}
		[Category("Connection Properties")]
		public xhmiAccessRights AccessRights
		{
			get{return mAccessRights;}
			set{mAccessRights = value;}
		}
		[Category("Connection Properties")]
		[DefaultValue(0)]
		public string ServerName
		{
			get{return mServerName;}
			set{mServerName = value;}
		}
		[Category("Connection Properties")]
		[DefaultValue(0)]
		public string ItemName
		{
			get{return mItemName;}
			set{mItemName = value;}
		}
		[Category("Connection Properties")]
		[DefaultValue(true)]
		public xhmiItemType ItemType
		{
			get{return mItemType;}
			set{mItemType = value;}
		}

		#endregion

		#region ILvTagView Members

		void ILvTagView.ClearError()
		{
		}

		object ILvTagView.GetControl()
		{
			return null;
		}

		uint ILvTagView.GetTags(out List<vellaro.logiVis.Model.LvTagBase> pTags)
		{
			// The base class fills mTags, and the list itself is returned together with its count.
			GetDynCollectionTags(ref mTags);

			pTags = mTags;
			return (uint)mTags.Count;
		}

		void ILvTagView.ShowError(string pErrorTxt)
		{
		}

		void ILvTagView.ValueChanged(LvTag pDataTag)
		{
			// The raw value is forwarded as text, keyed by the tag name. A null ValueRaw throws
			// here. The control's own item also fills the value column of its row.
			SetValue(this, pDataTag.TagName, pDataTag.ValueRaw.ToString());
			// A value for any other tag, or one that arrives before Initialize has added the row,
			// leaves the list unchanged.
			if (pDataTag.TagName == mItemName && mListView.Items.Count > 0)
			{
				// The row gets its description and value columns with the first value.
				ListViewItem.ListViewSubItemCollection lSubItems = mListView.Items[0].SubItems;
				while (lSubItems.Count < mListView.Columns.Count)
					lSubItems.Add("");
				// Columns were added as name, value, description, so mValue.Index is 1. A new row
				// that holds only the name cell is first padded to three cells.
				lSubItems[mValue.Index].Text = pDataTag.ValueRaw.ToString();
			}
		}

		#endregion

		public override void Initialize(string pProjectURLBase, ILvControlHost pControlHost, bool pLoggingEnabled)
		{
			base.Initialize (pProjectURLBase, pControlHost, pLoggingEnabled);

			LvTagBase tagData = new LvTagBase();
			// The designer enum is mapped to the model enum by member name, ignoring case;
			// Enum.Parse throws when no model member matches.
			tagData.AccessRights = (vellaro.logiVis.Model.LvTagBase.LvAccessRights)Enum.Parse(typeof(vellaro.logiVis.Model.LvTagBase.LvAccessRights), this.AccessRights.ToString(), true);
			tagData.TagName = mItemName;
			tagData.ScanRate = mScanRate;
			tagData.SrvName = mServerName;
			tagData.TagType = (vellaro.logiVis.Model.LvTagBase.LvValueType)Enum.Parse(typeof(vellaro.logiVis.Model.LvTagBase.LvValueType), this.ItemType.ToString(), true);
			// Each call adds another tag and another row, but ValueChanged only ever writes into
			// the first row.
			mTags.Add (tagData);

			ListViewItem item = new ListViewItem(mItemName);
			mListView.Items.Add(item);
		}
	}
}
