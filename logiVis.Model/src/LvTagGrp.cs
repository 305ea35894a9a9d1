/*
 * Groups LvTag objects that share a server name and scan rate and attaches views to them. AddView
 * reuses a tag with the same name or creates one, RmvViews detaches views and reports whether any
 * tag still has one, and RequestHandled pushes each tag's current value to its views. All three
 * hold mTagListLock while walking the list, which DataTags hands out directly.
 */
using System;            

namespace vellaro.logiVis.Model
{
	public class LvTagGrp
	{
		private long		mLastRequest = 0;
		private string		mSrvName = null;
		private string		mGrpName = null;
        private bool        bPerformRequests = false;
		private uint		mScanRate = 500;

		private System.Collections.Generic.List<LvTag>	mDataTags = new System.Collections.Generic.List<LvTag>();
		private object								mTagListLock = new object();

		public LvTagGrp(string pSrvName, uint pScanRate)
		{
			this.SrvName		= pSrvName;
			this.ScanRate	    = pScanRate;
			// The name joins server name and scan rate, so "srv" with 1000 gives "srv.1000".
			this.Name   		= SrvName + "." + ScanRate;
		}

		public System.Collections.Generic.List<LvTag> DataTags
		{
			get
			{
				return this.mDataTags;
			}
		}

        public bool PerformRequests
        {
            get
            {
                return this.bPerformRequests;
            }
            set
            {
                this.bPerformRequests = value;
            }
        }

		public long LastRequest
		{
			get
			{
				return this.mLastRequest;
			}
			set
			{
				this.mLastRequest = value;
			}
		}

        public uint ScanRate
        {
            get
            {
                return this.mScanRate;
            }
            set
            {
                this.mScanRate = value;
            }
        }

        public string SrvName
        {
            get
            {
                return this.mSrvName;
            }
            set
            {
                this.mSrvName = value;
            }
        }

        public string Name
        {
            get
            {
                return this.mGrpName;
            }
            set
            {
                this.mGrpName = value;
            }
        }

        /// <summary>
        /// Tags are matched by exact, case-sensitive TagName. A match takes over pTag's Disabled
        /// flag, so the latest request sets it for every view of that tag; adding the same view
        /// twice attaches it twice.
        /// </summary>
        public void AddView(ILvTagView pTagView, vellaro.logiVis.Model.LvTagBase pTag)
        {
            lock (this.mTagListLock)
            {
                foreach (LvTag vTag in this.DataTags)
                {
                    if (vTag.TagName == pTag.TagName)
                    {
                        vTag.SetDisabled(pTag.Disabled);
                        vTag.AddView(pTagView);
                        return;
                    }
                }

                LvTag vDataTag = new LvTag(pTag, this);
                this.DataTags.Add(vDataTag);
                vDataTag.AddView(pTagView);
            }
        }

        /// <summary>
        /// Returns true while any tag still has a view attached. Tags left without views stay in
        /// DataTags.
        /// </summary>
        public bool RmvViews(System.Collections.Generic.List<ILvTagView> pTagViews)
        {
            lock (this.mTagListLock)
            {
                uint vViewsLeft = 0;
                foreach (LvTag vTag in this.DataTags)
                {
                    foreach (ILvTagView vTagView in pTagViews)
                    {
                        vTag.RmvView(vTagView);
                    }
                    if (vTag.ViewsConnected)
                        vViewsLeft += 1;
                }
                if (vViewsLeft > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Unlike LvTag.RequestHandled, this skips tags without views, does not check Disabled and
        /// has no catch, so an exception from a view leaves the lock and the remaining tags are not
        /// notified.
        /// </summary>
        public void RequestHandled()
        {
            lock (this.mTagListLock)
            {
                foreach (LvTag vTag in this.DataTags)
                {
                    if (vTag.mValueChanged != null)
                    {
                        if (vTag.ValueRaw == null || vTag.ValueRaw.GetType().FullName == "System.Object")
                        {
                            vTag.ValueRaw = "N/A";
                            vTag.TagQuality = LvTag.Quality.Bad;
                        }
                        vTag.mValueChanged(vTag);            
                    }
                }
            }

        }
	}
}
