/*
 * Bundles the tags for one transfer with a server connection, marked as a read (RECEIVE) or a
 * write (SEND). Each request also carries the time it was created and the time it was handled. The
 * group constructor builds a read from the tags of an LvTagGrp that have views connected. The
 * single-tag constructor builds a write carrying one raw value.
 */
using System;
using System.Collections.Generic;
using vellaro.logiVis.Model;

namespace vellaro.logiVis.Comm
{
    public class LvDataRequest
    {
        #region LvDirection enumeration
        public enum LvDirection
        {
            SEND,
            RECEIVE
        }
        #endregion

        #region member variables
        private LvDirection	            mDirection;
        private long                    mRequestedTimestamp;
        private long                    mHandledTimestamp;
        private List<LvTag>			    mTagList = new List<LvTag>();
        #endregion

        #region constructors
        /// <summary>
        /// Skips tags with no connected views, so a group without any still yields a RECEIVE
        /// request, but one whose tag list is empty.
        /// </summary>
        internal LvDataRequest(LvTagGrp pTagGroup)
        {
            foreach (LvTag tag in pTagGroup.DataTags)
            {
                if (tag.ViewsConnected)
                {
                    Tags.Add(tag);
                }
            }
            Direction = LvDirection.RECEIVE;
            // Local-clock ticks, at 10,000 per millisecond; the connection compares this against
            // DateTime.Now and drops reads older than 120000 ms.
            mRequestedTimestamp = DateTime.Now.Ticks;
        }
        internal LvDataRequest(LvTagBase pTag, object pTagValue)
        {
            // Wraps the given tag in a new LvTag that holds the value to write.
            LvTag tag = new LvTag(pTag);
            tag.ValueRaw = pTagValue;
            Tags.Add(tag);
            Direction = LvDirection.SEND;
            mRequestedTimestamp = DateTime.Now.Ticks;
        }
        #endregion

        #region properties

        // property: direction
        /// <summary>
        /// send or receive tags?
        /// </summary>
        /// <value>The direction.</value>
        public LvDirection Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        // property: tags
        /// <summary>
        /// tag list to be handled by this request
        /// </summary>
        /// <value>The tags.</value>
        public List<LvTag> Tags
        {
            get { return mTagList; }
        }

        // property: requested timestamp
        /// <summary>
        /// Requested timestamp
        /// </summary>
        /// <value>The requested timestamp.</value>
        public long RequestedTimestamp
        {
            get { return mRequestedTimestamp; }
        }

        // property: handled timestamp
        /// <summary>
        /// Handled timestamp
        /// </summary>
        /// <value>The handled timestamp.</value>
        public long HandledTimestamp
        {
            // Stays 0 until set, and RequestHandled sets it from the same local clock as
            // RequestedTimestamp.
            set { mHandledTimestamp = value; }
            get { return mHandledTimestamp; }
        }
        #endregion
    }
}
