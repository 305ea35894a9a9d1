/*
 * Holds the binding for one dynamic property: the property it changes, the item and server it
 * reads from, the access rights, the item type and the scan rate. The parameterless constructor
 * starts from empty strings, OPCRead, SHORT and a scan rate of 500. The other constructor copies
 * its six arguments as given. The Category attributes group the values in a property grid, and
 * each property reads or writes its field directly, with no notification when it changes.
 */
using System.ComponentModel;

using vellaro.logiVis.Designer.Common;

namespace vellaro.logiVis.ControlLib
{
	// ########################################################################################

	public class CollDynProperties
	{
		private string mPropertyName;
		private string mItemName;
		private xhmiAccessRights mAccessRights;
		private xhmiItemType mItemType;
		private uint mScanRate = 500;
		private string mServerName;
        
        public CollDynProperties()
        {
			this.mPropertyName = "";
			this.mItemName = "";
			this.mAccessRights = xhmiAccessRights.OPCRead;
			this.mItemType = xhmiItemType.SHORT;
			this.mScanRate = 500;
			this.mServerName ="";
		}

		/// <summary>
		/// Copies the arguments without checks, so null strings and a scan rate of zero are stored
		/// as they are.
		/// </summary>
		public CollDynProperties(string pPropertyName, string pItemName, 
			xhmiAccessRights pAccessRights, xhmiItemType pItemType, 
			uint pScanRate, string pServerName)
		{
			this.mItemName = pItemName;
			this.mPropertyName = pPropertyName;
			this.mAccessRights = pAccessRights;
			this.mItemType = pItemType;
			this.mScanRate = pScanRate;
			this.mServerName = pServerName;

		}
		#region --- Properties       ---
		
		[Category("Tag Properties")]
		public uint ScanRate
		{
			get { return mScanRate; }
			set { 
				mScanRate = value;
			}
		}

		[Category("Tag Properties")]		
		public xhmiAccessRights AccessRights
		{
			get { return mAccessRights; }
			set { 
				mAccessRights = value;
			}
		}

		[Category("Tag Properties")]
		[DefaultValue(0)]
		public string ServerName
		{
			get { return mServerName; }
			set { 
				mServerName = value;
			}
		}

		[Category("Tag Properties")]
		[DefaultValue(0)]
		public string ItemName
		{
			get { return mItemName; }
			set { 
				mItemName = value;
			}
		}

		[Category("Tag Properties")]
		[DefaultValue(true)]
		public xhmiItemType ItemType
		{
			get { return mItemType; }
			set { 
				mItemType = value;
			}
		}

		[Category("Changed Property")]
		public string PropertyName
		{
			get { return mPropertyName; }
			set { 
				mPropertyName = value;
			}
		}		

		#endregion

	}

	// ########################################################################################

}
