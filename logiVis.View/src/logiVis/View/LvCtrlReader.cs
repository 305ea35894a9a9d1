using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Reflection;
using System.Xml;
using vellaro.logiVis.Common;

namespace vellaro.logiVis.View
{
	/// <summary>
	/// Reads control properties from XML elements.
	/// </summary>
	internal class LvCtrlReader
	{
		private LvView mLvView;

		#region Static members
		
		/// <summary>
		/// Static, so lookups from element name to type are shared by all readers and views for the
		/// life of the process. Names that resolve to null are not stored and are looked up again
		/// each time.
		/// </summary>
		private static Hashtable mCachedTypes = new Hashtable ();
		
		#endregion
		
		public LvCtrlReader( LvView pCurrentView )
		{
			mLvView = pCurrentView;
		}
		
		/// <summary>
		/// Applies each child element of pXmlElem to pItem; text and comment nodes are skipped.
		/// </summary>
		public void ReadItem ( object pItem, XmlElement pXmlElem )
		{
			if ( pXmlElem.HasChildNodes )
			{
				foreach (XmlNode lNode in pXmlElem.ChildNodes)
				{
					XmlElement lElement = lNode as XmlElement;
					if (lElement != null)
					{
						SetProperties(pItem, lElement);
					}
				}				
			}
		}
		
		/// <summary>
		/// Unknown property names are ignored. Enums go through Enum.Parse, which is
		/// case-sensitive; other non-string types use the TypeConverter with the invariant culture.
		/// </summary>
		private void SetPropValue(object pObject, string pPropName, string pPropValue)
		{
			PropertyInfo lPropInfo = pObject.GetType().GetProperty(pPropName);
			
			if (lPropInfo != null)
			{
				// test if this is a new struct by testing the range operator {}
				if (pPropValue.StartsWith("{", StringComparison.OrdinalIgnoreCase)
				    &&
				    pPropValue.EndsWith("}", StringComparison.OrdinalIgnoreCase))
				{
					object structVal = null;
					// For a struct this is a boxed copy. The recursive calls change that box, so
					// the new values take effect only through the SetValue below. The current
					// value must not be null.
					structVal = lPropInfo.GetValue(pObject, null);

					// search for substrings i.e. Bold=true, name=bla bla
					Regex structSplitter = new Regex(@"(?<Keyword>[\w]+)\s*=\s*(?<Value>[\w\d]+)");
					// Values match word characters only, so "{Size=12.5}" sets Size to "12" and
					// ".5" is ignored.
					MatchCollection subStrings = structSplitter.Matches(pPropValue);
					foreach (Match lSubStr in subStrings)
					{
						SetPropValue(structVal, lSubStr.Result("${Keyword}"), lSubStr.Result("${Value}"));
					}
					
					// apply all new settings on struct
					if (lPropInfo.CanWrite)
						lPropInfo.SetValue(pObject, structVal, null);
					
				}
				else
				{					
					if (lPropInfo.PropertyType.IsEnum)
					{
						lPropInfo.SetValue(pObject, Enum.Parse(lPropInfo.PropertyType, pPropValue), null);
					}
					else if (lPropInfo.PropertyType == typeof(System.Drawing.Color))	// special handling for coloes
					{
						System.Drawing.Color lColor = (System.Drawing.Color)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Color)).ConvertFromInvariantString(pPropValue);
						lPropInfo.SetValue(pObject, lColor, null);
					}
					else if (lPropInfo.PropertyType == typeof(System.Drawing.Font))	// special handling for fonts
					{
						// get font from string: Algerian,16,1
						string lFontString = pPropValue.Replace(',', ';');
						// Commas become semicolons before LvConverter.ConvertToFont. On
						// ArgumentException the property keeps its current font.
						try
						{
							System.Drawing.Font lFont = LvConverter.ConvertToFont(lFontString);
							lPropInfo.SetValue(pObject, lFont, null);
						}
						catch( ArgumentException )
						{                       // not able to convert, so let the font be default!
						}
					}
					else if (lPropInfo.PropertyType == typeof(String))
					{
						lPropInfo.SetValue(pObject, pPropValue, null);
					}
					else
						lPropInfo.SetValue(pObject, System.ComponentModel.TypeDescriptor.GetConverter(lPropInfo.PropertyType).ConvertFromInvariantString(pPropValue), null);
				}
			}
		}
		
		/// <summary>
		/// Creates one list item from an element named after the item type. With a "value"
		/// attribute, the text is converted by Convert.ChangeType under the invariant culture.
		/// Otherwise the item is constructed and its child elements are read recursively, and an
		/// unresolved type gives null.
		/// </summary>
		private object CreateCollectionItem(XmlElement pXmlElem)
		{
			System.Type lType = null;
			// remember used item types in list (massive improvement for reading)
			object lCachedType = mCachedTypes[pXmlElem.Name];
			if (lCachedType != null)
				lType = lCachedType as System.Type;
			if (lType == null)		// not cached before
			{
				lType = mLvView.GetType(pXmlElem.Name);
				if (lType != null)
					mCachedTypes[pXmlElem.Name] = lType;
			}
			
			// test if the element has an attribute "value", this means we have to convert the xml innertext to the objekte type (i.e. string, int, double)
			if (pXmlElem.Attributes["value"] != null)
				return Convert.ChangeType(pXmlElem.Attributes["value"].InnerText, lType, System.Globalization.CultureInfo.InvariantCulture);
			
			object newObj = null;
			
			if (lType != null)
			{
				// Assembly.CreateInstance needs a public parameterless constructor.
				newObj = lType.Assembly.CreateInstance(lType.FullName);
				// let's see whether there're some child items themselves
				ReadItem(newObj, pXmlElem);
			}
			return newObj;
		}
		
		/// <summary>
		/// With a "value" attribute the element sets a property directly. Otherwise only a property
		/// whose current value implements IList is handled. Items are appended to the existing
		/// list, never replacing it, and null items are skipped.
		/// </summary>
		private void SetProperties (object pItem, XmlElement pXmlElem)
		{
			if (pXmlElem.Attributes["value"] != null)
			{
				// that's the most easy job: just set this property/value belonging to its current parent object
				string lVal = pXmlElem.Attributes["value"].InnerText;
				SetPropValue(pItem, pXmlElem.Name, lVal);
			}
			else
			{
				// it's a member of the parent object
				// find its property name
				PropertyInfo lPropInfo = pItem.GetType().GetProperty(pXmlElem.Name);
				
				if (lPropInfo != null)
				{
					// check if it's a collection, so perform another recursive method to read this item along the collection...
					// the easy way to realise: get the underlying (and maybe initialized) object from the property and see if it implements IList...
					
					IList lCol = lPropInfo.GetValue(pItem, null) as IList;
					// A null or non-list property value is skipped, so lists must already exist on
					// the object before it is read.
					if (lCol != null)
					{
						foreach(XmlNode lNode in pXmlElem.ChildNodes)
						{
							XmlElement lElement = lNode as XmlElement;
							if (lElement != null)
							{
								// now the type of the item should be the same as the one in property list
								// so get an item from property list and start this method again for its inner elements
								object lNewObj = CreateCollectionItem(lElement);
								if (lNewObj != null)
								{
									lCol.Add(lNewObj);
								}
							}
						}
					}
				}
			}
		}
	}
}
