/*
 * Presents the ArrayList that an LvProgressBar keeps in its dynColors field as a non-generic IList
 * of DynamicColor entries. The collection stores no items itself, so every read and write goes to
 * the owner's list. After a change through the typed indexer, Insert, RemoveAt, Remove or
 * IList.Add, it raises Changed, and subscribers can then react to the new contents.
 */
using System;
using System.Collections;

namespace vellaro.logiVis.ControlLib.Collections
{
	// ########################################################################################

	public class DynamicColorCollection : IList
	{
		/// <summary>
		/// Must be non-null, because InnerArray dereferences it on every access.
		/// </summary>
		private LvProgressBar owner;

		public DynamicColorCollection(LvProgressBar pOwner)
		{
			owner = pOwner;
		}

		/// <summary>
		/// Raises Changed with EventArgs.Empty when at least one handler is attached, and does
		/// nothing otherwise.
		/// </summary>
		public void OnChanged()
		{
			if (Changed != null)
			{
				Changed(this, EventArgs.Empty);
			}
		}

		// #######################################################################
		#region --- Properties       ---
		public DynamicColor this[int index]
		{
			get
			{
				if (index < 0 || index >= InnerArray.Count)
				{
					throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));
				}
				return (DynamicColor)InnerArray[index];
			}
			set
			{
				// The null check runs before the range check, so a null value at a bad index
				// reports ArgumentNullException.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				if (index < 0 || index >= InnerArray.Count)
				{
					throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));
				}
				InnerArray[index] = value;
				OnChanged();
			}
		}

		internal ArrayList InnerArray
		{
			get
			{
				return owner.dynColors;
			}
		}
		#endregion

		// #######################################################################
		#region --- Events           ---
		public event EventHandler Changed;
		#endregion

		// #######################################################################
		public IEnumerator GetEnumerator()
		{
			return InnerArray.GetEnumerator();
		}

		// #######################################################################
		#region --- Lists            ---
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
			{
				throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));
			}
			InnerArray.RemoveAt(index);
			OnChanged();
		}

		public void Remove(object value)
		{
			// IndexOf goes through ArrayList and Equals, and DynamicColor does not override
			// Equals, so an item is found only by reference. If no item matches, nothing is
			// removed and Changed is not raised.
			int loc = InnerArray.IndexOf(value);
			if (loc != -1)
			{
				RemoveAt(loc);
			}
		}

		public void Insert(int index, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// Accepts an index equal to Count, which appends. With 3 items, index 3 is allowed and
			// index 4 throws.
			if (index < 0 || index > InnerArray.Count)
			{
				throw new ArgumentOutOfRangeException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "index", index));
			}
			InnerArray.Insert(index, value);
			OnChanged();
		}

        public int IndexOf(object value)
        {
            // Throws on null rather than returning -1, so Contains(null) throws as well.
            if (value == null)
            {
                throw new ArgumentNullException(System.String.Format(System.Globalization.CultureInfo.CurrentCulture, "Invalid Argument {0}: {1}", "value", "null"));
            }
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
		}

        // Methods
        public bool Contains(object value)
        {
            // Reuses IndexOf, so the match is by reference and a null argument throws.
            return !(IndexOf(value) == -1);
        }

        void ICollection.CopyTo(Array dest, int index)
        {
            // Writes item i to dest[index + i]. If dest is too short, Array.SetValue throws
            // partway through the copy.
            for (int i = 0; i < InnerArray.Count; i++)
            {
                dest.SetValue(InnerArray[i], i + index);
            }
        }

        /// <summary>
        /// Unlike Insert, this accepts null and objects of any type. The typed indexer's cast then
        /// throws InvalidCastException for an item that is not a DynamicColor.
        /// </summary>
        int IList.Add(object item)
        {
            int index = InnerArray.Add(item);
            OnChanged();
            return index;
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
                // Returns the collection itself as the lock object, and IsSynchronized reports
                // that no locking is done here.
                return this;
            }
        }

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				// A value that is not a DynamicColor fails this cast before any other check. A
				// null value passes the cast and then hits the typed setter's
				// ArgumentNullException.
				this[index] = (DynamicColor)value;
			}
		}
		#endregion
	}

	// ########################################################################################

}
