using System;
using System.Windows.Forms;
using vellaro.logiVis.Comm.Properties;
using System.Resources;


namespace vellaro.logiVis.Comm
{
    /// <summary>
    /// FaultDialog
    /// (Dialog class for implementing site specific fault management behavior)
    /// </summary>
	public class LvFaultStoreDlg : System.Windows.Forms.Form
    {

        #region private and protected member variables

        /// <summary>
        /// LvDataManager for holding faults.
        /// </summary>
        private LvDataManager mLvDataManager;

        /// <summary>
        /// cosmetix for duplex view
        /// </summary>
        private int mHeightBeforeResizeForm;

        /// <summary>
        /// Is the given object already disposed. Checking this prevents exceptions while closing the project.
        /// </summary>
        private bool mDisposed;

        #endregion

        #region Windows Form Designer generated code
        private System.Windows.Forms.MenuItem menuItem1;
        private System.ComponentModel.IContainer components;
        private LvListView mFaultStore;
        private System.Windows.Forms.Splitter splitter1;
        private LvListView mOverflowBuffer;

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:logiVis.Comm.LvFaultStoreDlg"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Set before base disposal so that AddFault, which may still arrive from a worker
            // thread while the form is disposed, returns early instead of touching the list views.
            mDisposed = true;
            if(disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The data manager outlives the dialog and must neither keep it nor call it.
                mLvDataManager.FaultEvent -= mLvDataManager_FaultEvent;
                mLvDataManager.FaultRangeEvent -= mLvDataManager_FaultRangeEvent;
                mLvDataManager.ClearAllFaultsEvent -= mLvDataManager_ClearAllFaultsEvent;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LvFaultStoreDlg));
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.mOverflowBuffer = new vellaro.logiVis.Comm.LvListView();
            this.mFaultStore = new vellaro.logiVis.Comm.LvListView();
            this.SuspendLayout();
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // mOverflowBuffer
            // 
            resources.ApplyResources(this.mOverflowBuffer, "mOverflowBuffer");
            this.mOverflowBuffer.FaultTable = vellaro.logiVis.Comm.LvDataManager.FaultTable.OverflowFault;
            this.mOverflowBuffer.Label = "Overflow Buffer";
            this.mOverflowBuffer.Name = "mOverflowBuffer";
            // 
            // mFaultStore
            // 
            resources.ApplyResources(this.mFaultStore, "mFaultStore");
            this.mFaultStore.FaultTable = vellaro.logiVis.Comm.LvDataManager.FaultTable.NormalFault;
            this.mFaultStore.Label = "Fault Store";
            this.mFaultStore.Name = "mFaultStore";
            // 
            // LvFaultStoreDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mOverflowBuffer);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.mFaultStore);
            this.Name = "LvFaultStoreDlg";
            this.Resize += new System.EventHandler(this.LvFaultStoreDlg_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        #region delegates
        /// <summary>
        /// Used with Invoke to run list view calls on the UI thread when faults are raised from
        /// worker threads.
        /// </summary>
        private delegate void AutoScrollView(int pIndex);
        private delegate void UpdateValue(ListViewItem pListViewItem, int pIndex);
        private delegate void UpdateView();
        #endregion

		#region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="T:logiVis.Comm.LvFaultStoreDlg"/> class.
        /// Constructor of FaultDialog
        /// </summary>
        /// <param name="pLvDataManager">LvDataManager containing faults which should be displayed</param>
        public LvFaultStoreDlg(LvDataManager pLvDataManager)
        {
			InitializeComponent();
            // Both lists need the dialog before their clear buttons are used, because the click
            // handlers call back into it.
            mFaultStore.ParentView = this;
            mOverflowBuffer.ParentView = this;
            // Baseline for the proportional resize of the main list; read after
            // InitializeComponent has applied the resource size.
            mHeightBeforeResizeForm = Height;

            // assign access to recorded faults
            mLvDataManager = pLvDataManager;

            // enable LvDataManager to show faults
            mLvDataManager.FaultEvent += mLvDataManager_FaultEvent;

            // enable LvDataManager to show range of faults
            mLvDataManager.FaultRangeEvent += mLvDataManager_FaultRangeEvent;

            // enable LvDataManager to clear all faults
            mLvDataManager.ClearAllFaultsEvent += mLvDataManager_ClearAllFaultsEvent;
		}
		#endregion

		#region public methods
        /// <summary>
        /// Handles the FaultEvent event of the m_LvDataManager control.
        /// </summary>
        /// <param name="sender">object which throws the event</param>
        /// <param name="pFaultEventArgs">LvDataManager.FaultEventArgs arguments</param>
        public void mLvDataManager_FaultEvent(object sender, LvDataManager.FaultEventArgs pFaultEventArgs)
        {
            AddFault(sender as LvDataManager, pFaultEventArgs.TagFault, pFaultEventArgs.Index, pFaultEventArgs.EventFaultTable);
        }

        /// <summary>
        /// Handles the FaultRangeEvent event of the m_LvDataManager control.
        /// </summary>
        /// <param name="sender">object which throws the event</param>
        /// <param name="pFaultRangeEventArgs">LvDataManager.FaultRangeEventArgs arguments</param>
        public void mLvDataManager_FaultRangeEvent(object sender, LvDataManager.FaultRangeEventArgs pFaultRangeEventArgs)
        {
            // The whole range is added between BeginUpdate and EndUpdate so the list repaints once
            // instead of once per fault.
            switch (pFaultRangeEventArgs.EventFaultTable)
            {
                case LvDataManager.FaultTable.OverflowFault:
                    BeginUpdateLvView(mOverflowBuffer);
                    break;

                case LvDataManager.FaultTable.NormalFault:
                    BeginUpdateLvView(mFaultStore);
                    break;
            }
            

            // Count is the exclusive end index, not a number of items; e.g. Index 5 and Count 8
            // add TagFaults[5], [6] and [7], each at its own position in the list.
            for (int lCount = pFaultRangeEventArgs.Index;
                 lCount < pFaultRangeEventArgs.Count;
                 lCount++)
            {
                AddFault(sender as LvDataManager,
                         pFaultRangeEventArgs.TagFaults[lCount],
                         lCount,
                         pFaultRangeEventArgs.EventFaultTable);
            }

            // Must stay paired with the BeginUpdate above for the same table; if AddFault throws,
            // this is skipped and repainting stays suspended.
            switch (pFaultRangeEventArgs.EventFaultTable)
            {
                case LvDataManager.FaultTable.OverflowFault:
                    EndUpdateLvView(mOverflowBuffer);
                    break;

                case LvDataManager.FaultTable.NormalFault:
                    EndUpdateLvView(mFaultStore);
                    break;
            }
        }

        /// <summary>
        /// Handles the ClearAllFaultsEvent event of the m_LvDataManager control.
        /// </summary>
        /// <param name="e">ClearAllEventArgs of the m_LvDataManager</param>
        public void mLvDataManager_ClearAllFaultsEvent(LvDataManager.ClearAllEventArgs e)
        {
            // Only the displayed rows are cleared; the entry counter and last-item highlight of
            // the list are left as they are.
            switch (e.EventFaultTable)
            {
                case LvDataManager.FaultTable.NormalFault:
                    mFaultStore.ClearAllEntries();
                    break;

                case LvDataManager.FaultTable.OverflowFault:
                    mOverflowBuffer.ClearAllEntries();
                    break;
            }
        }

        /// <summary>
        /// True when a call from this thread must be marshalled to the list's thread. A closed dialog
        /// has no handle (Mono still reports InvokeRequired then), so its lists are updated directly.
        /// </summary>
        private static bool MustInvoke(Control pControl)
        {
            return pControl.IsHandleCreated && pControl.InvokeRequired;
        }

        /// <summary>
        /// Invokes the call on the dialog's thread. ObjectDisposedException is ignored because a
        /// fault can arrive while the dialog closes; any other failure is shown to the user instead
        /// of reaching the thread that raised the fault.
        /// </summary>
        private void InvokeWhileOpen(Delegate pMethod, params object[] pArgs)
        {
            try
            {
                Invoke(pMethod, pArgs);
            }
            catch (ObjectDisposedException)
            {
                //Do nothing.
            }
            catch (Exception pException)
            {
                MessageBox.Show(pException.Message);
            }
        }

        /// <summary>
        /// Updating the ListView
        /// </summary>
        /// <param name="pLvListView">LvListView</param>
        public void BeginUpdateLvView(LvListView pLvListView)
        {
            // Invoke blocks the calling thread until the UI thread has run the call.
            if (MustInvoke(pLvListView))
            {
                UpdateView lUpdateView = new UpdateView(pLvListView.BeginUpdate);
                InvokeWhileOpen(lUpdateView);
            }
            else
            {
                pLvListView.BeginUpdate();
            }
        }

        /// <summary>
        /// Updating the ListView
        /// </summary>
        /// <param name="pLvListView">LvListView</param>
        public void EndUpdateLvView(LvListView pLvListView)
        {
            if (MustInvoke(pLvListView))
            {
                UpdateView lUpdateView = new UpdateView(pLvListView.EndUpdate);
                InvokeWhileOpen(lUpdateView);
            }
            else
            {
                pLvListView.EndUpdate();
            }
        }

        /// <summary>
        /// Add fault to fault dialog
        /// This method is thread safe
        /// </summary>
        /// <param name="pLvDataManager">LvDataManager containing fault</param>
        /// <param name="pLvTagFault">LvTagFault containing specified fault</param>
        /// <param name="pIndex">Index of added fault</param>
        /// <param name="pFaultTable">Index of FaultTable API</param>
        /// <exception cref="T:System.Exception"></exception>
        public void AddFault(LvDataManager pLvDataManager,  
                             LvTagFault pLvTagFault,
                             int pIndex,
                             LvDataManager.FaultTable pFaultTable)
        {
            if (mDisposed)
            {
                return;
            }

            // The fault text is tab separated and formatted for the current thread culture; fields
            // after the third are status bit details.
            string[] lStringArray = pLvDataManager.GetFault(System.Threading.Thread.CurrentThread.CurrentCulture, pLvTagFault).Split('\t');
            ListViewItem		lListViewItem;
            // The list has four columns, so every field from the fourth on is folded into the
            // details column; e.g. "a\tb\tc\tx\ty" shows "x,y" as details.
            if (lStringArray.Length > 3)
            {
                string[] lNewStringArray = new string[4];
                lNewStringArray[0] = lStringArray[0];
                lNewStringArray[1] = lStringArray[1];
                lNewStringArray[2] = lStringArray[2];

                //Combine StatusBitsDetails
                for (int lCounter = 3;
                    lCounter < lStringArray.Length;
                    lCounter++)
                {
                    // Appending writes into element 3, which starts as null; null plus a string
                    // gives the string.
                    // Each detail gets a trailing comma; the statement after the loop cuts the
                    // last one, so "x,y," becomes "x,y".
                    lNewStringArray[3] += lStringArray[lCounter] + ",";
                }

                //Remove Komma
                lNewStringArray[3] = lNewStringArray[3].Remove(lNewStringArray[3].Length - 1, 1);
                lListViewItem = new ListViewItem(lNewStringArray);
            }
            else
            {
                // With three fields or fewer the text is used as is and the remaining columns stay
                // empty.
                lListViewItem = new ListViewItem(lStringArray);
            }

            if (this != null)
            {
                switch (pFaultTable)
                {
                    case LvDataManager.FaultTable.NormalFault:
                        // From a worker thread the add is marshalled with Invoke, which blocks
                        // until the row exists, so the auto-scroll below finds it.
                        if (MustInvoke(mFaultStore))
                        {
                            if (mFaultStore != null)
                            {
                                UpdateValue lUpdateValue = new UpdateValue(mFaultStore.AddItem);
                                InvokeWhileOpen(lUpdateValue, new object[] { lListViewItem, pIndex });
                            }
                            else
                            {
                                throw new Exception(Resources.LvListViewNotInitialized);
                            }
                        }
                        else
                        {
                            mFaultStore.AddItem(lListViewItem, pIndex);
                        }
                        // Each list follows its own auto-scroll checkbox.
                        if (mFaultStore.AutoScrollListViewEnabled)
                        {
                            if (MustInvoke(mFaultStore))
                            {
                                if (mFaultStore != null)
                                {
                                    AutoScrollView lAutoScrollView = new AutoScrollView(mFaultStore.AutoScrollListView);
                                    InvokeWhileOpen(lAutoScrollView, new object[] { pIndex });
                                }
                            }
                            else
                            {
                                mFaultStore.AutoScrollListView(pIndex);
                            }
                        }
                        break;

                    case LvDataManager.FaultTable.OverflowFault:
                        if (MustInvoke(mOverflowBuffer))
                        {
                            if (mOverflowBuffer != null)
                            {
                                UpdateValue lUpdateValue2 = new UpdateValue(mOverflowBuffer.AddItem);
                                InvokeWhileOpen(lUpdateValue2, new object[] { lListViewItem, pIndex });
                            }
                        }
                        else
                        {
                            mOverflowBuffer.AddItem(lListViewItem, pIndex);
                        }

                        if (mOverflowBuffer.AutoScrollListViewEnabled)
                        {
                            if (MustInvoke(mOverflowBuffer))
                            {
                                if (mOverflowBuffer != null)
                                {
                                    AutoScrollView lAutoScrollView2 = new AutoScrollView(mOverflowBuffer.AutoScrollListView);
                                    InvokeWhileOpen(lAutoScrollView2, new object[] { pIndex });
                                }
                                else
                                {
                                    throw new Exception(Resources.LvListViewNotInitialized);
                                }
                            }
                            else
                            {
                                mOverflowBuffer.AutoScrollListView(pIndex);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clear fault with specified index 
        /// </summary>
        /// <param name="pIndex">Index</param>
        /// <param name="pFaultTable">fault table identifier</param>
        /// <exception cref="T:System.Exception"></exception>
        public void ClearFault(int pIndex,
                               LvDataManager.FaultTable pFaultTable)
        {
            if (mLvDataManager != null)
            {
                mLvDataManager.ClearFault(pIndex, pFaultTable);
            }
            else
            {
                throw new Exception(Resources.LvDataManagerNotInitialized);
            }
        }

        /// <summary>
        /// Clear all faults
        /// </summary>
        /// <param name="pFaultTable">fault table identifier</param>
        /// <exception cref="T:System.Exception"></exception>
        public void ClearAllFaults(LvDataManager.FaultTable pFaultTable)
        {
            if (mLvDataManager != null)
            {
                mLvDataManager.ClearAllFaults(pFaultTable);
            }
            else
            {
                throw new Exception(Resources.LvDataManagerNotInitialized);
            }
        }
        #endregion
        private void LvFaultStoreDlg_Resize(object sender, EventArgs e)
        {
            // Only the main list's height is rescaled, by the same factor as the form.
            if (Height != mHeightBeforeResizeForm)
            {
                // Prevents a division by zero when the stored height is 0.
                if (Convert.ToDouble(mHeightBeforeResizeForm) > 0)
                {
                    // Example: form grows from 400 to 600 with the list at 200, giving 200 / 400 *
                    // 600 = 300.
                    mFaultStore.Height = Convert.ToInt32(Convert.ToDouble(mFaultStore.Height) / Convert.ToDouble(mHeightBeforeResizeForm) * Convert.ToDouble(Height));
                }
                // Updated on every change so each resize scales from the previous height, not the
                // first one.
                mHeightBeforeResizeForm = Height;
            }
        }
        /// <summary>
        /// Clears the with index collection.
        /// </summary>
        /// <param name="pIndexCollection">Index collection.</param>
        /// <param name="pFaultTable">Fault table.</param>
        public void ClearWithIndexCollection(ListView.SelectedIndexCollection pIndexCollection, LvDataManager.FaultTable pFaultTable)
        {
            // Called by a list before it removes the selected rows itself, so the indexes still
            // match the rows as shown.
            mLvDataManager.ClearWithIndexCollection(pIndexCollection, pFaultTable);
        }
    }
}
