/*
 * Exposes, as an IList, a list of CollDynProperties items whose storage is the owner control's
 * collectionArrayList, so this wrapper holds no items of its own. Reads, Count and enumeration go
 * straight to that list. The indexer setter, Insert, RemoveAt and IList.Add raise Changed after
 * they modify it. Listeners can therefore react to edits made through this wrapper, for example
 * from a collection editor.
 */
using System;
using System.Collections;
using System.Globalization;

namespace vellaro.logiVis.ControlLib
{
	public class DynamicPropertiesCollection : IList

	{
		/// <summary>
		/// Supplies the backing list through InnerArray; the whole collection depends on it.
		/// </summary>
		LvBaseControl owner;

		public DynamicPropertiesCollection(LvBaseControl pOwner){
			owner = pOwner;
		}
		public void OnChanged(){
			if (Changed != null){
				Changed(this, EventArgs.Empty);
			}
		}

		public CollDynProperties this[int index]
		{
			// Valid indexes run from 0 to Count-1; on an empty list every index throws
			// ArgumentOutOfRangeException.
			get
			{
				if (index < 0 || index >= InnerArray.Count)
				{
					CultureInfo ci = CultureInfo.CurrentCulture;
					string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
					throw new ArgumentOutOfRangeException(msg);
				}
				return((CollDynProperties)InnerArray[index]);
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException ("value");

				if (index < 0 || index >= InnerArray.Count)
				{
					CultureInfo ci = CultureInfo.CurrentCulture;
					string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
					throw new ArgumentOutOfRangeException(msg);
				}
				InnerArray[index] = value;
				OnChanged();
			}
		}
		
		/// <summary>
		/// Returns the owner's list itself, so any edit here shows at once in the owner.
		/// </summary>
		internal ArrayList InnerArray
		{
			get { return owner.collectionArrayList; }
		}
		public event EventHandler Changed;

		#region IList Members

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (CollDynProperties) value;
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
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
				throw new ArgumentOutOfRangeException(msg);
			}
			InnerArray.RemoveAt(index);
			OnChanged();
		}

		/// <summary>
		/// A value that is not in the list is ignored without an error and raises no Changed.
		/// </summary>
		public void Remove(object value)
		{
			int index = InnerArray.IndexOf(value, 0);
			if (index != -1) 
			{
				RemoveAt(index);
			}
		}

		public void Insert(int index, object value)
		{
			if (value == null)
				throw new ArgumentNullException ("value");
			
			// Count is accepted here, unlike in the indexer, so Insert(Count, x) appends x.
			if (index < 0 || index > InnerArray.Count)
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "index", index);
				throw new ArgumentOutOfRangeException(msg);
			}

			InnerArray.Insert(index, value);
			OnChanged();
		}

		public int IndexOf(object value)
		{
			if (value == null)
			{
				CultureInfo ci = CultureInfo.CurrentCulture;
				string msg = String.Format(ci, "Invalid Argument {0}: {1}", "value", "null");
				throw new ArgumentNullException(msg);
			}
			return InnerArray.IndexOf(value, 0);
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

		/// <summary>
		/// Goes through IndexOf, so Contains(null) throws instead of returning false.
		/// </summary>
		public bool Contains(object value)
		{
			return IndexOf(value) != -1;
		}

		/// <summary>
		/// Writes element i to dest[index + i]; dest must have room for Count slots from index on.
		/// </summary>
		void ICollection.CopyTo(Array dest, int index)
		{
			int count = InnerArray.Count;
			for (int i = 0; i < count; ++i)
			{
				dest.SetValue(InnerArray[i], i+index);
			}
		}

		int IList.Add(object item)
		{
			int i = InnerArray.Add(item);
			OnChanged();
			return i;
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
}
