/*
 * Represents a tag held by a tag group, copied from an LvTagBase, and passes value updates on to
 * the views attached to it. AddView and RmvView keep the multicast delegate and a counter in step
 * under one lock, and ViewsConnected reads that counter. RequestHandled marks missing or disabled
 * values as N/A with bad quality before calling every attached view.
 */
using System;
      
namespace vellaro.logiVis.Model
{
	/// <summary>
	/// Summary description for LvTag.
	/// </summary>
	public class LvTag : vellaro.logiVis.Model.LvTagBase
	{
		/// <summary>
		/// Bad is 0, so a tag whose TagQuality was never set reads as Bad.
		/// </summary>
		public enum Quality
		{
			Bad		= 0,
			Good	= 1
		}

		public delegate void ValueChanged(LvTag pDataTag);
		public LvTag.ValueChanged	mValueChanged;
		private vellaro.logiVis.Model.LvTagGrp		mTagGroup = null;
		/// <summary>
		/// Counts attached views for ViewsConnected. RmvView lowers it only for a view that was attached.
		/// </summary>
		private int mValueChangedHandlers = 0;
		private object mValueChangedLock = new object();
      
		/// <summary>
		/// ValueRaw is not copied, so a new tag starts with null, which RequestHandled turns into
		/// N/A.
		/// </summary>
		public LvTag(vellaro.logiVis.Model.LvTagBase pTag, vellaro.logiVis.Model.LvTagGrp pGrp)
		{
			this.TagType			= pTag.TagType;
			this.TagName			= pTag.TagName;
			this.SrvName			= pTag.SrvName ;
			this.ScanRate			= pTag.ScanRate;
			this.TagGroup		= pGrp;
			this.AccessRights	= pTag.AccessRights;
            this.SetDisabled(pTag.Disabled);
		}

		public LvTag(vellaro.logiVis.Model.LvTagBase pTag)
		{
			this.TagType			= pTag.TagType;
			this.TagName			= pTag.TagName;
			this.SrvName			= pTag.SrvName ;
			this.ScanRate			= pTag.ScanRate;
			this.AccessRights	    = pTag.AccessRights;
            this.SetDisabled(pTag.Disabled);
		}

		public vellaro.logiVis.Model.LvTagGrp TagGroup
		{
			get
			{
				return this.mTagGroup;
			}
			set
			{
				this.mTagGroup = value;
			}
		}

        public void AddView(ILvTagView pTagView)
        {
            lock(this.mValueChangedLock)
            {
                this.mValueChanged += pTagView.ValueChanged;
                this.mValueChangedHandlers += 1;
            }
        }

        /// <summary>
        /// Delegate removal returns the same instance when the view was not attached, and removes
        /// only one copy when it was added twice, so the reference comparison tells whether
        /// anything was removed.
        /// </summary>
        public void RmvView(ILvTagView pTagView)
        {
            lock(this.mValueChangedLock)
            {
                LvTag.ValueChanged vOldHandlers = this.mValueChanged;
                this.mValueChanged -= pTagView.ValueChanged;
                if (this.mValueChanged != vOldHandlers && this.mValueChangedHandlers > 0)
                    this.mValueChangedHandlers -= 1;
            }
        }

        public void RequestHandled()
        {
            // A bare System.Object placeholder is treated like a missing value.
            if (this.ValueRaw == null || this.ValueRaw.GetType().FullName == "System.Object" || this.Disabled)
            {
                this.ValueRaw = "N/A";
                this.TagQuality = Quality.Bad;
            }
                
            // With no view attached the delegate is null; that exception, like any thrown by a
            // view handler, is swallowed here.
            try
            {
                this.mValueChanged(this);
            }
            catch
            {
            }
        }

        public LvTag.Quality TagQuality
        {
            get;
            set;
        }

        public bool ViewsConnected
        {
            get
            {
                lock (mValueChangedLock)
                {
                    if (this.mValueChangedHandlers < 1)
                        return false;
                    return true;
                }
            }
        }
	}
}
