/*
 * A drop-down list bound to one process tag, built on a WinForms ComboBox in DropDownList mode and
 * filled from a collection of name/value entries. Initialize turns the connection properties into
 * a tag. ValueChanged selects the entry whose value text equals the tag's raw value, and a user's
 * pick raises DataChanged with that entry's value and the first tag. The item collection keeps no
 * storage of its own: it edits the owner's mItems and fires Changed after each edit, and the
 * constructor wires that event to OnItemsChanged, which rebuilds the shown names. mSelectedIndex
 * is read and written in both directions, so a selection that came from the tag is told apart from
 * one made by the user.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;

using vellaro.logiVis.ControlHost;
using vellaro.logiVis.Model;
using vellaro.logiVis.Designer.Common;
using DataChangedEventHandler = vellaro.logiVis.Model.LvDataExchange.DataChangedEventHandler;

namespace vellaro.logiVis.ControlLib
{
	/// <summary>
	/// The designer attached here drops BackColor from the property grid and clears every event
	/// entry.
	/// </summary>
	[Designer(typeof(LvCtrlComboBoxDesigner)),
	ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))] 
	public class LvCtrlComboBox : LvBaseControl, ILvTagView
	{
		#region private elements
        /// <summary>
        /// The field initialiser must agree with the DefaultValue attribute, because the designer
        /// compares the property against the attribute to decide whether to serialise it or reset
        /// it.
        /// </summary>
        private uint mScanRate = 500;
        private xhmiAccessRights mAccessRights = xhmiAccessRights.OPCRead;
		private string mServerName = string.Empty;
        private string mItemName = string.Empty;
		xhmiItemType mItemType;
        /// <summary>
        /// Initialize adds one tag per call, and the selection handler always sends mTags[0], so
        /// Initialize must have run before a user selection can be forwarded while DataChanged has
        /// subscribers.
        /// </summary>
        private List<LvTagBase> mTags = new List<LvTagBase>();
		private DataChangedEventHandler mListeners;
		#endregion

        #region dynamic attributes
        [LCategory("PropCatConnectionProperties"), DefaultValue(typeof(uint), "500")]
        public uint ScanRate
        {
            set { mScanRate = value; }
            get { return mScanRate; }

        }

        [LCategory("PropCatConnectionProperties"), DefaultValue(xhmiAccessRights.OPCRead)]
        public xhmiAccessRights AccessRights
        {
            get { return mAccessRights; }
            set { mAccessRights = value; }
        }

        [LCategory("PropCatConnectionProperties"), DefaultValue("")]
        public string ServerName
        {
            get { return mServerName; }
            set { mServerName = value; }
        }

        [LCategory("PropCatConnectionProperties"), DefaultValue("")]
        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        [DefaultValue(xhmiItemType.undef)]
        [LCategory("PropCatConnectionProperties")]
        public xhmiItemType ItemType
        {
            set { mItemType = value; }
			get{return mItemType;}
        }

        #endregion
        #region Event Handler implementation

        public event DataChangedEventHandler DataChanged
        {
            // Lock-free subscribe: the loop reads the current list, builds a combined one, and
            // CompareExchange stores it only if the field still holds the list that was read;
            // otherwise it retries with the newer list, so concurrent adds are not lost.
            add
            {
                DataChangedEventHandler lCurrent, lExpected, lUpdated;

                lCurrent = mListeners;
                do
                {
                    lExpected = lCurrent;
                    lUpdated = (DataChangedEventHandler)
                        System.Delegate.Combine(lExpected, value);
                    lCurrent = System.Threading.Interlocked.CompareExchange(ref mListeners,
                                                                        lUpdated,
                                                                        lExpected);
                }
                while (lCurrent != lExpected);

            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list as it was.
            remove
            {
                DataChangedEventHandler lCurrent, lExpected, lUpdated;

                lCurrent = mListeners;
                do
                {
                    lExpected = lCurrent;
                    lUpdated = (DataChangedEventHandler)
                        System.Delegate.Remove(lExpected, value);
                    lCurrent = System.Threading.Interlocked.CompareExchange(ref mListeners,
                                                                        lUpdated,
                                                                        lExpected);
                }
                while (lCurrent != lExpected);
            }
        }
		#endregion

		/// <summary>
		/// InitializeComponent must come first because OnItemsChanged fills mComboBox; reading
		/// Items here creates the collection, and the Items getter then keeps returning that same
		/// instance.
		/// </summary>
		public LvCtrlComboBox()
		{
			// Required by Windows Form Designer
			InitializeComponent();
            Items.Changed += new EventHandler(OnItemsChanged);
		}

        //InnerClass child
        public class ComboBoxItemCollection : IList
        {
            private EventHandler TheComboBoxItemChanged;

            /// <summary>
            /// All reads and writes go through InnerArray into the owner's mItems, so the owner and
            /// the collection always see the same entries.
            /// </summary>
            private LvCtrlComboBox mOwner;

            public ComboBoxItemCollection(LvCtrlComboBox pOwner)
            {
                this.mOwner = pOwner;
            }

			public event EventHandler Changed
			{

				add 
				{
					EventHandler lCurrent, lExpected, lUpdated;
					
					lCurrent = TheComboBoxItemChanged;
					do
					{
						lExpected = lCurrent;
						lUpdated = (EventHandler)
							System.Delegate.Combine(lExpected, value);
						lCurrent = System.Threading.Interlocked.CompareExchange(ref TheComboBoxItemChanged,
                                                                            lUpdated,
                                                                            lExpected);
					}
					while (lCurrent != lExpected);

				}

				remove 
				{
					EventHandler lCurrent, lExpected, lUpdated;
					
					lCurrent = TheComboBoxItemChanged;
					do
					{
						lExpected = lCurrent;
						lUpdated = (EventHandler)
							System.Delegate.Remove(lExpected, value);
						lCurrent = System.Threading.Interlocked.CompareExchange(ref TheComboBoxItemChanged,
                                                                            lUpdated,
                                                                            lExpected);
					}
					while (lCurrent != lExpected);

				}

			}

            internal ArrayList InnerArray
            {
                get
                {
                    return mOwner.mItems;
                }
            }

            /// <summary>
            /// Called after every mutating member; AddRange, Clear and Add fire it even when they
            /// change nothing.
            /// </summary>
            public void OnChanged()
            {
				if(TheComboBoxItemChanged != null)
					TheComboBoxItemChanged(this, EventArgs.Empty);
            }

            /// <summary>
            /// The getter casts the stored object, so an entry of another type added through
            /// IList.Add, Insert or AddRange throws InvalidCastException here, and also in
            /// OnItemsChanged and ValueChanged.
            /// </summary>
            public ComboBoxItem this[int index]
            {
                get
                {
                    if (index < 0 || index >= InnerArray.Count)
                        throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));

                    return (ComboBoxItem)InnerArray[index];
                }
                set
                {
                    // Null is rejected before the range check, so a null value with a bad index
                    // reports the null.
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    if (index < 0 || index >= InnerArray.Count)
                        throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));

                    InnerArray[index] = value;
                    OnChanged();
                }
            }

            /// <summary>
            /// Elements are neither type-checked nor null-checked, and Changed fires once for the
            /// whole batch.
            /// </summary>
            public void AddRange(object[] items)
            {
                InnerArray.AddRange(items);
                OnChanged();
            }

            #region IList implementation

            /// <summary>
            /// Setting through IList casts the value, so a non-ComboBoxItem throws
            /// InvalidCastException before the typed setter runs.
            /// </summary>
            object IList.this[int index]
            {
                get
                {
                    return this[index];
                }

                set
                {
                    this[index] = (ComboBoxItem)value;
                }

            }

            public IEnumerator GetEnumerator()
            {
                return InnerArray.GetEnumerator();
            }

            public int Count
            {
                get
                {
                    return InnerArray.Count;
                }
            }

            public void RemoveAt(int index)
            {
                if (index < 0 || index >= InnerArray.Count)
                    throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));

                InnerArray.RemoveAt(index);
                OnChanged();
            }

            /// <summary>
            /// A value that is not in the list is ignored without an error or a Changed event.
            /// </summary>
            public void Remove(object value)
            {
                int index = InnerArray.IndexOf(value);
                if (index != -1)
                    RemoveAt(index);
            }

            /// <summary>
            /// Index equal to Count is allowed and appends at the end.
            /// </summary>
            public void Insert(int index, object value)
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                if (index < 0 || index > InnerArray.Count)
                    throw new ArgumentOutOfRangeException(String.Format(CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));

                InnerArray.Insert(index, value);

                OnChanged();
            }

            /// <summary>
            /// A null value throws instead of returning -1, and Contains inherits this because it
            /// calls IndexOf.
            /// </summary>
            public int IndexOf(object value)
            {
                if (value == null)
                    throw new ArgumentNullException(String.Format(CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "value", "null"));

                return InnerArray.IndexOf(value);
            }

            public bool IsReadOnly
            {
                get
                {
                    return false;
                }
            }

            public void Clear()
            {
                InnerArray.Clear();
                OnChanged();
            }

            public bool Contains(object value)
            {
                return (IndexOf(value) != -1);
            }

            /// <summary>
            /// Copies every entry starting at dest[index]; a destination that is too short fails in
            /// Array.SetValue.
            /// </summary>
            void ICollection.CopyTo(Array dest, int index)
            {
                for (int I = InnerArray.Count, J = 0; J < I; J++)
                {
                    dest.SetValue(InnerArray[J], J + index);
                }
            }

            /// <summary>
            /// Returns the position given by ArrayList.Add, which is the old Count.
            /// </summary>
            int IList.Add(object item)
            {
                int RetVal = InnerArray.Add(item);
                OnChanged();
                return RetVal;
            }

            bool IList.IsFixedSize
            {
                get
                {
                    return false;
                }
            }

            bool ICollection.IsSynchronized
            {
                get
                {
                    return false;
                }
            }

            object ICollection.SyncRoot
            {
                get
                {
                    return this;
                }
            }

            #endregion

        }

        /// <summary>
        /// Backing store shared with ComboBoxItemCollection; after OnItemsChanged, position i here
        /// matches position i in mComboBox.
        /// </summary>
        ArrayList mItems = new ArrayList();

        protected ComboBoxItemCollection CreateItemCollection()
        {
            return new ComboBoxItemCollection(this);
        }

        ComboBoxItemCollection mItemsCollection = null;
        public ComboBoxItemCollection Items
        {
            get
            {
                if (mItemsCollection == null)
                {
                    mItemsCollection = CreateItemCollection();
                }
                return mItemsCollection;
            }
        }


		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer mComponents;
		/// <summary>
		/// -1 means no entry is selected. Otherwise it holds the index last set from a process
		/// value or chosen by the user.
		/// </summary>
		private int mSelectedIndex = -1;
		private System.Windows.Forms.ComboBox mComboBox;

        /// <summary>
        /// DropDownList limits the user to existing entries, so every selection maps back to an
        /// item in Items.
        /// </summary>
        public void InitializeComponent()
		{
			this.mComponents = new Container();
			this.mComboBox = new ComboBox();
			this.SuspendLayout();
			// 
			// mComboBox
			// 
			this.mComboBox.Dock = DockStyle.Fill;
			this.mComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.mComboBox.Location = new Point(0, 0);
			this.mComboBox.Name = "mComboBox";
			this.mComboBox.Size = new Size(177, 21);
			this.mComboBox.TabIndex = 0;
			this.mComboBox.Resize += new EventHandler(this.mComboBox_Resize);
			this.mComboBox.SelectedIndexChanged += new EventHandler(this.mComboBox_SelectedIndexChanged);
			// 
			// LvCtrlComboBox
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.mComboBox);
			this.Name = "LvCtrlComboBox";
			this.Size = new Size(177, 21);
			this.Resize += new EventHandler(this.LvCtrlComboBox_Resize);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Only the height is forced, to the inner ComboBox's own height; the width stays free.
		/// </summary>
		private  void LvCtrlComboBox_Resize(object pSender, EventArgs pEventArgs)
		{
			Height = mComboBox.Height;
		}

		/// <summary>
		/// Keeps the inner ComboBox as wide as the control and the control as tall as the ComboBox.
		/// </summary>
		private void mComboBox_Resize(object pSender, EventArgs pEventArgs)
		{
			Height = mComboBox.Height;
			mComboBox.Width = Width;
		}


        #region ILvTagView members

        public object GetControl()
        {
            return this;
        }

        /// <summary>
        /// Hands out the live list rather than a copy, together with its count.
        /// </summary>
        public uint GetTags(out List<LvTagBase> pTags)
        {

            pTags = mTags;
            return (uint)mTags.Count;
        }
        /// <summary>
        /// Access rights and item type are converted by name with Enum.Parse, so each value needs a
        /// same-named member in the LvTagBase enums, or an ArgumentException is thrown. Calling
        /// this again appends a further tag.
        /// </summary>
        public override void Initialize(string pProjectURLBase, vellaro.logiVis.ControlHost.ILvControlHost pControlHost, bool pLoggingEnabled)
        {
            base.Initialize(pProjectURLBase, pControlHost, pLoggingEnabled);
            LvTagBase vInternalTag = new LvTagBase();
            vInternalTag.AccessRights = (LvTagBase.LvAccessRights)Enum.Parse(typeof(LvTagBase.LvAccessRights), mAccessRights.ToString());
            vInternalTag.TagName = mItemName;
            vInternalTag.ScanRate = mScanRate;
            vInternalTag.SrvName = mServerName;
            vInternalTag.TagType = (LvTagBase.LvValueType)Enum.Parse(typeof(LvTagBase.LvValueType), mItemType.ToString());

            this.mTags.Add(vInternalTag);
        }

        public void ShowError(string pErrorTxt)
        {
        }

        public void ClearError()
        {
        }

        /// <summary>
        /// Matching compares strings exactly, and the first match wins when values repeat. A raw
        /// value of 3 matches the ItemValue "3", but a numeric value's ToString follows the current
        /// culture, so "2,5" and "2.5" do not match each other.
        /// </summary>
        public void ValueChanged(LvTag pDataTag)
        {
            bool vIsFound = false;
            int loopCounter;

            for (loopCounter = 0; loopCounter < Items.Count; loopCounter++)
            {
                ComboBoxItem vLocalItem = Items[loopCounter];

                if (pDataTag.ValueRaw.ToString() == vLocalItem.ItemValue)
                {
                    vIsFound = true;
                    break;   //break the loop
                }
            }

            //highlight the item
            if (vIsFound)
            {
                // mSelectedIndex is set first, so the SelectedIndexChanged that follows is
                // recognised as the tag's own value and not written back.
                if ((mSelectedIndex != loopCounter))
                {
                    // Assigning only on a change avoids a redundant SelectedIndexChanged when the
                    // tag repeats its value.
                    mComboBox.SelectedIndex = mSelectedIndex = loopCounter;
                }
            }
            else
            {
                // Here the ComboBox is cleared first, so its SelectedIndexChanged still sees the
                // old mSelectedIndex; the handler ignores it because the index is -1.
                mSelectedIndex = mComboBox.SelectedIndex = -1;
            }

        }

        #endregion
        /// <summary>
        /// Forwards only selections that differ from the tag's last value to DataChanged. Nothing
        /// is sent with no subscribers or with index -1.
        /// </summary>
        private void mComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Returning here also leaves mSelectedIndex unchanged, so the user's pick is not
			// recorded while nobody listens.
			if(mListeners == null)
				return;

			// Example: with three items, mSelectedIndex 1 and a user pick of 2, the entry's value
			// is sent; a pick of 1 again, or an index of -1 from clearing, sends nothing.
			if ((mComboBox.SelectedIndex >= 0) && (mComboBox.SelectedIndex < Items.Count) && (mComboBox.SelectedIndex != mSelectedIndex))
			{
				mSelectedIndex = mComboBox.SelectedIndex;
				DataChangedEventHandler lListeners = mListeners;
				// Listeners receive the entry's ItemValue, not its displayed ItemName.
				object lNewItemValue = Items[mComboBox.SelectedIndex].ItemValue;
				lListeners(this, new DataChangedEventArgs(mTags[0], lNewItemValue));

			}
		}

        /// <summary>
        /// Rebuilds the display from scratch in collection order, which keeps ComboBox indexes
        /// equal to Items indexes for the selection handler.
        /// </summary>
        private void OnItemsChanged(object sender, EventArgs e)
        {
            this.mComboBox.Items.Clear();
			for(int i=0; i < this.Items.Count; i++)
			{
				this.mComboBox.Items.Add(Items[i].ItemName);
			}
        }


        /// <summary>
        /// Disposes the components container when disposing is true, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mComponents != null)
                {
                    mComponents.Dispose();
                }
            }
            base.Dispose(disposing);
        }
	#region ComboBoxItem class
	}

	/// <summary>
	/// ItemName is the text shown in the drop-down, and ItemValue is both what ValueChanged
	/// compares against and what DataChanged sends; the constructor starts both as empty strings.
	/// </summary>
	public class ComboBoxItem
	{
		public ComboBoxItem()
		{
            ItemName = "";
            ItemValue = "";
            Selected = false;
        }

        public string ItemName
        {
            set;
            get;
        }

        public string ItemValue
        {
            set;
            get;
        }

        public bool Selected
        {
            set;
            get;
        }

	#endregion
	}

}
