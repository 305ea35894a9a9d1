using System;
using System.Windows.Forms;

namespace vellaro.logiVis.Comm
{
    /// <summary>
    /// ListView-UserControl for FaultDialog
    /// </summary>
	public class LvListView : System.Windows.Forms.UserControl
    {

        #region private and protected member variables

        /// <summary>
        /// LvDataManager identifier
        /// </summary>
        private LvDataManager.FaultTable    mFaultTable;

        /// <summary>
        /// View dialog
        /// </summary>
        private LvFaultStoreDlg             mParentView;

        /// <summary>
        /// Index of last added item
        /// </summary>
        private int                         mLastItem = -1;

        /// <summary>
        /// Automatic scroll of ListView enabled
        /// </summary>
        private bool                        mAutoScrollEnabled;

        #endregion

        #region Windows Form Designer generated code
        private System.Windows.Forms.Label mLabelView;
        private System.Windows.Forms.Button mBtnClearItem;
        private System.Windows.Forms.Button mButtonClearAll;
        private System.Windows.Forms.ListView mListView;
        private System.Windows.Forms.ColumnHeader mColumnHeaderID;
        private System.Windows.Forms.ColumnHeader mColumnHeaderTime;
        private System.Windows.Forms.ColumnHeader mColumnHeaderMessage;
        private System.Windows.Forms.ColumnHeader mColumnHeaderDetails;
        private System.Windows.Forms.Label mListViewItemsLbl;
        private System.Windows.Forms.CheckBox mAutoScrollCheckBox;
        private System.Windows.Forms.Label mLblEntries;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:logiVis.Comm.LvListView"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LvListView));
            this.mLabelView = new System.Windows.Forms.Label();
            this.mBtnClearItem = new System.Windows.Forms.Button();
            this.mButtonClearAll = new System.Windows.Forms.Button();
            this.mLblEntries = new System.Windows.Forms.Label();
            this.mListViewItemsLbl = new System.Windows.Forms.Label();
            this.mAutoScrollCheckBox = new System.Windows.Forms.CheckBox();
            this.mListView = new System.Windows.Forms.ListView();
            this.mColumnHeaderID = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeaderTime = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeaderMessage = new System.Windows.Forms.ColumnHeader();
            this.mColumnHeaderDetails = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // mLabelView
            // 
            resources.ApplyResources(this.mLabelView, "mLabelView");
            this.mLabelView.Name = "mLabelView";
            // 
            // mBtnClearItem
            // 
            resources.ApplyResources(this.mBtnClearItem, "mBtnClearItem");
            this.mBtnClearItem.Name = "mBtnClearItem";
            this.mBtnClearItem.Click += new System.EventHandler(this.mBtnClearItem_Click);
            // 
            // mButtonClearAll
            // 
            resources.ApplyResources(this.mButtonClearAll, "mButtonClearAll");
            this.mButtonClearAll.Name = "mButtonClearAll";
            this.mButtonClearAll.Click += new System.EventHandler(this.mButtonClearAll_Click);
            // 
            // mLblEntries
            // 
            resources.ApplyResources(this.mLblEntries, "mLblEntries");
            this.mLblEntries.Name = "mLblEntries";
            // 
            // mListViewItemsLbl
            // 
            resources.ApplyResources(this.mListViewItemsLbl, "mListViewItemsLbl");
            this.mListViewItemsLbl.Name = "mListViewItemsLbl";
            // 
            // mAutoScrollCheckBox
            // 
            resources.ApplyResources(this.mAutoScrollCheckBox, "mAutoScrollCheckBox");
            this.mAutoScrollCheckBox.Name = "mAutoScrollCheckBox";
            this.mAutoScrollCheckBox.CheckStateChanged += new System.EventHandler(this.mAutoScrollCheckBox_CheckStateChanged);
            // 
            // mListView
            // 
            resources.ApplyResources(this.mListView, "mListView");
            this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mColumnHeaderID,
            this.mColumnHeaderTime,
            this.mColumnHeaderMessage,
            this.mColumnHeaderDetails});
            this.mListView.FullRowSelect = true;
            this.mListView.Name = "mListView";
            this.mListView.View = System.Windows.Forms.View.Details;
            // 
            // mColumnHeaderID
            // 
            resources.ApplyResources(this.mColumnHeaderID, "mColumnHeaderID");
            // 
            // mColumnHeaderTime
            // 
            resources.ApplyResources(this.mColumnHeaderTime, "mColumnHeaderTime");
            // 
            // mColumnHeaderMessage
            // 
            resources.ApplyResources(this.mColumnHeaderMessage, "mColumnHeaderMessage");
            // 
            // mColumnHeaderDetails
            // 
            resources.ApplyResources(this.mColumnHeaderDetails, "mColumnHeaderDetails");
            // 
            // LvListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mLabelView);
            this.Controls.Add(this.mLblEntries);
            this.Controls.Add(this.mListView);
            this.Controls.Add(this.mListViewItemsLbl);
            this.Controls.Add(this.mBtnClearItem);
            this.Controls.Add(this.mAutoScrollCheckBox);
            this.Controls.Add(this.mButtonClearAll);
            this.Name = "LvListView";
            this.ResumeLayout(false);

        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:logiVis.Comm.LvListView"/> class.
        /// </summary>
		public LvListView()
		{
			// required for Windows Form designer support
			InitializeComponent();

            // no entries in list view
            mLblEntries.Text = "0";
		}
		#endregion

		#region public methods

        #region public properties
        /// <summary>
        /// sets ParentView in which this userControl is embedded
        /// </summary>
        /// <value>The parent view.</value>
        public LvFaultStoreDlg ParentView
        {
            set
            {
                // Write only; must be set before any clear button is clicked, since both click
                // handlers use mParentView.
                mParentView = value;
            }
        }

        /// <summary>
        /// adjust the label visible to the user which belongs to this FaultView
        /// </summary>
        /// <value>The label.</value>
        public string Label
        {
            get
            {
                return mLabelView.Text;
            }
            set
            {
                mLabelView.Text = value;
            }
        }

        /// <summary>
        /// sets the fault table which is contained within the LvDataManager
        /// </summary>
        /// <value>The fault table.</value>
        public LvDataManager.FaultTable FaultTable
        {
            set
            {
                mFaultTable = value;
            }
            get
            {
                return mFaultTable;
            }
        }

        /// <summary>
        /// Automatic scroll of ListView enabled
        /// </summary>
        /// <value><c>true</c> if [automatic scroll list view enabled]; otherwise, <c>false</c>.</value>
        public bool AutoScrollListViewEnabled
        {
            get
            {
                return mAutoScrollEnabled;
            }
        }

        #endregion

        /// <summary>
        /// adds a new item at the end of the list view to visualize the new added fault
        /// </summary>
        /// <param name="pListViewItem">item wich holds the informations about the fault</param>
        /// <param name="pIndex">position where the fault is placed inside the fault dialog</param>
        public void AddItem(ListViewItem pListViewItem, int pIndex)
        {
            // if faultlist is not empty...
            if (mLastItem >= 0 && mLastItem < mListView.Items.Count)
            {
                // set the recently added item as normal item
                try
                {
                    // Only the most recently added row is highlighted, so the previous one is
                    // reset before the new row is marked; the range check covers rows removed
                    // since.
                    mListView.Items[mLastItem].BackColor = System.Drawing.Color.White;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // set the new item in compare with all old
            pListViewItem.BackColor = System.Drawing.Color.LightBlue;

            // add item to end of list or exchange old item with new item
            if (mListView.Items.Count > pIndex)
            {
                // An index below Count overwrites that row and an index equal to Count appends; a
                // larger index adds nothing but still becomes mLastItem.
                mListView.Items[pIndex] = pListViewItem;
            }
            else if (mListView.Items.Count == pIndex)
            {
                mListView.Items.Add(pListViewItem);
            }
            
            // May point past the list; the range check at the next call keeps that from throwing.
            mLastItem = pIndex;

            // adjust the number of recorded faults
            mLblEntries.Text = mListView.Items.Count.ToString();

        }

        /// <summary>
        /// Automatics scroll of list view
        /// </summary>
        /// <param name="pIndex">Index.</param>
        public void AutoScrollListView(int pIndex)
        {
            // Skips scrolling when pIndex was not added, e.g. an index beyond the end.
            if (pIndex < mListView.Items.Count)
            {
                mListView.EnsureVisible(pIndex);
            }
        }

        /// <summary>
        /// For disable repaint of the LvView
        /// </summary>
        public void BeginUpdate()
        {
            // Must be paired with EndUpdate; the dialog wraps range additions with both.
            mListView.BeginUpdate();
        }

        /// <summary>
        /// For enable repaint of the LvView
        /// </summary>
        public void EndUpdate()
        {
            mListView.EndUpdate();
        }

        #endregion

        #region private events

        /// <summary>
        /// event holds information about auto scroll mode switches between enabled and disabled
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="e">Argument of this event</param>
        private void mAutoScrollCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // for internal use
            if (mAutoScrollCheckBox.Checked)
            {
                // Read by the dialog after each added fault, possibly from a worker thread.
                mAutoScrollEnabled = true;
            }
            else
            {
                mAutoScrollEnabled = false;
            }
        }

        /// <summary>
        /// event which is called when clear this item button is clicked
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="e">Argument of this event</param>
        private void mBtnClearItem_Click(object sender, EventArgs e)
        {
            // get selected fault entries
            ListView.SelectedIndexCollection lSelectedIndices = new ListView.SelectedIndexCollection(mListView);

            // if a fault entrie is selected...
            if (lSelectedIndices.Count > 0)
            {
                // unmark last fault
                if (mLastItem >= 0 && mLastItem < mListView.Items.Count)
                {
                    // The highlight is reset before rows are removed, because removal shifts the
                    // row that mLastItem names.
                    mListView.Items[mLastItem].BackColor = System.Drawing.Color.White;
                }
                // Count is taken before the data manager is told, because the collection reads the
                // live selection of mListView.
                Int32 lSelectedCount = lSelectedIndices.Count;

                // disable repaint of fault list
                BeginUpdate();
                    // tell parent to clear with index collection
                    mParentView.ClearWithIndexCollection(lSelectedIndices, mFaultTable);

                    //Remove items
                    for (Int32 i = 0; i < lSelectedCount; i++)
                    {
                        // Removes from the highest selected index down so earlier removals don't
                        // shift rows still to be removed; e.g. selection 2 and 5 removes 5, then
                        // 2.
                        Int32 lItemIndex = lSelectedIndices[lSelectedCount - i - 1];
                        // Skips indexes no longer present, e.g. when the list shrank while the
                        // data manager handled the removal.
                        if (lItemIndex < mListView.Items.Count)
                        {
                            mListView.Items.RemoveAt(lItemIndex);
                        }
                    }

                // enable repaint of fault list
                EndUpdate();

                // adjust the number of recorded faults
                mLblEntries.Text = mListView.Items.Count.ToString();
                // No row is highlighted after removal because positions have changed.
                mLastItem = -1;
            }
        }

        /// <summary>
        /// event which is called when clear all button is clicked
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="e">Argument of this event</param>
        private void mButtonClearAll_Click(object sender, EventArgs e)
        {
            // tell parent to clear all faults
            mParentView.ClearAllFaults(mFaultTable);

            // adjust the number of recorded faults
            mLblEntries.Text = mListView.Items.Count.ToString();
            // The counter shows 0 only if the clear call above has already emptied mListView by
            // the time it returns.
            mLastItem = -1;
        }
        #endregion

        #region internal events
        /// <summary>
        /// clear all recorded faults
        /// </summary>
        internal void ClearAllEntries()
        {
            // Leaves the counter label and mLastItem unchanged; the counter is refreshed by the
            // next AddItem or the clear-all button.
            mListView.Items.Clear();
        }
        #endregion

    }
}
