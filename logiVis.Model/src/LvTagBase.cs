/*
 * Holds the descriptive data of one tag (name, server name, scan rate, access rights, value type,
 * raw value, disabled flag) and offers static helpers that convert raw values into the CLR type
 * matching an LvValueType. ConvertValue(Type) maps a CLR type to an LvValueType and forwards to
 * ConvertValue(value, type), which adds the invariant culture and forwards to the three-argument
 * overload that does the work. Strings take their own path there: boolean words are rewritten,
 * integer targets go through GetBase so a prefix such as 16# picks the radix, and fractional parts
 * are cut off. Any failed conversion yields null rather than an exception.
 */
using System;

namespace vellaro.logiVis.Model
{
	/// <summary>
	/// Base for view-side tag objects; its abstract ValueChanged has the signature of the
	/// LvTag.ValueChanged delegate.
	/// </summary>
	public abstract class LvTagViewBase : vellaro.logiVis.Model.LvTagBase
	{
		public abstract void ValueChanged(vellaro.logiVis.Model.LvTag pTag);
	}

	public class LvTagBase
	{
		/// <summary>
		/// ReadWrite (3) equals Read (1) and Write (2) combined numerically, but IsReadable
		/// compares by equality rather than testing bits.
		/// </summary>
		public enum LvAccessRights
		{
			OPCNone = 0,
			OPCRead = 1,
			OPCWrite = 2,
			OPCReadWrite = 3
		}

		public enum LvValueType
		{
            undef = 0,
			LONG = 1,
			BYTE = 2,
			SHORT = 3,
			FLOAT = 4,
			DOUBLE = 5,
			BOOL = 6,
			VARIANT_BOOL = 7,
			SCODE = 8,
			CY = 9,
			DATE = 10, 
			BYTEptr = 11,
			SHORTptr = 12,
		    LONGptr = 13,
			FLOATptr = 14,
			DOUBLEptr = 15,
			VARIANT_BOOLptr = 16, 
			SCODEptr = 17,
			CYptr = 18,
			DATEptr	= 19,
			STRINGptr = 20,
			VARIANTptr = 21,
			CHAR = 22,
			USHORT = 23,
			ULONG = 24,
			DECIMALptr = 25,
			CHARptr = 26,
			USHORTptr = 27,
			ULONGptr = 28,
			STRING = 29,
			ARRAYSTRING = 30,
			ARRAYDOUBLE = 31,
			ARRAYFLOAT = 32,
			ARRAYDWORD = 33,
			ARRAYWORD = 34,
			ARRAYLONG = 35,
			ARRAYBOOL = 36
		}

		/// <summary>
		/// Default scan rate when none is set; IsValid and IsReadable reject only zero.
		/// </summary>
		private uint mScanRate = 500;

		private bool mDisabled = false;
		private LvAccessRights mAccessRights = LvAccessRights.OPCNone;
		private string mTagName = null;
		private LvValueType mTagType = LvValueType.undef;
		private object mValue = null;
		private string mSrvName = null;

		public LvTagBase.LvAccessRights AccessRights
		{
			get
			{
				return this.mAccessRights;
			}
			set
			{
				this.mAccessRights = value;
			}
		}

		public string TagName
		{
			get
			{
				return this.mTagName;
			}
			set
			{
				this.mTagName = value;
			}
		}

		public LvTagBase.LvValueType TagType
		{
			get
			{
				return this.mTagType;
			}
			set
			{
				this.mTagType = value;
			}
		}

		public System.Object ValueRaw
		{
			get
			{
				return this.mValue;
			}
			set
			{
				this.mValue = value;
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

		/// <summary>
		/// Read-only here; SetDisabled is its only setter, called by the LvTag constructors and
		/// LvTagGrp.AddView.
		/// </summary>
		public bool Disabled
		{
			get
			{
				return this.mDisabled;
			}
		}

		/// <summary>
		/// A tag is valid when name and server name are non-empty, ScanRate is not zero and it has
		/// any access right, so a write-only tag passes.
		/// </summary>
		public bool IsValid()
		{
			if (
				this.TagName		!= null && this.TagName	  != "" && 
				this.SrvName		!= null && this.SrvName	  != "" && 
				this.ScanRate		>  0						        && 
				this.AccessRights   != LvAccessRights.OPCNone         )
				return true;
			return false;
		}

		/// <summary>
		/// Unlike IsValid, only OPCRead and OPCReadWrite pass; OPCWrite and OPCNone return false.
		/// </summary>
		public bool IsReadable()
		{
			if (this.TagName != null && this.TagName	!= "" && 
				this.SrvName != null && this.SrvName	!= "" &&  
				this.ScanRate >  0					  	    )
			{
				if (this.AccessRights == LvAccessRights.OPCRead  || 
					this.AccessRights == LvAccessRights.OPCReadWrite   )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Splits an optional radix prefix from a number string and drops anything from the first
		/// '.', ',' or apostrophe on. Examples: "16#FF" returns 16 with "FF"; "12.7" returns 0 with
		/// "12"; "2#1'000" returns 2 with "1". Text with no '#' or with two or more keeps its whole
		/// text before the cut and returns 0. A prefix that is not an integer makes Convert.ToInt32
		/// throw, and pOrigValue must not be null.
		/// </summary>
		public static int GetBase(string pOrigValue, out string pValue)
		{
			int BaseValue = 0;

			pValue = pOrigValue;

			string[] vArray = pOrigValue.Split('#');

			if (vArray.Length == 2)
			{
				pValue = vArray[1];
				BaseValue = Convert.ToInt32(vArray[0]);
			}

			// The cut applies with or without a prefix, so integer targets truncate text input
			// instead of rounding it.
			vArray = pValue.Split('.',',','\'');
			if (vArray.Length > 1)
				pValue = vArray[0];

			return BaseValue;
		}

        /// <summary>
        /// Maps a CLR type to its LvValueType: UInt64 becomes CY, sbyte CHAR, bool VARIANT_BOOL and
        /// object VARIANTptr. Any other type, such as Int64 or decimal, stays undef, which matches
        /// no case in the conversion and yields null.
        /// </summary>
        public static object ConvertValue(object pValue, Type pType)
        {
		    vellaro.logiVis.Model.LvTagBase.LvValueType	vValueType = LvValueType.undef;

            if (pType == typeof(Int16))
                vValueType = LvValueType.SHORT;
            if (pType == typeof(UInt16))
                vValueType = LvValueType.USHORT;
            if (pType == typeof(Int32))
                vValueType = LvValueType.LONG;
            if (pType == typeof(UInt32))
                vValueType = LvValueType.ULONG;
            if (pType == typeof(UInt64))
                vValueType = LvValueType.CY;

            if (pType == typeof(byte))
                vValueType = LvValueType.BYTE;
            if (pType == typeof(float))
                vValueType = LvValueType.FLOAT;

            if (pType == typeof(double))
                vValueType = LvValueType.DOUBLE;
            if (pType == typeof(sbyte))
                vValueType = LvValueType.CHAR;
            if (pType == typeof(bool))
                vValueType = LvValueType.VARIANT_BOOL;
            if (pType == typeof(string))
                vValueType = LvValueType.STRING;
            if (pType == typeof(DateTime))
                vValueType = LvValueType.DATE;
            if (pType == typeof(DateTime))
                vValueType = LvValueType.DATE;
            if (pType == typeof(object))
                vValueType = LvValueType.VARIANTptr;
            return ConvertValue(pValue, vValueType);
        }

		/// <summary>
		/// True for the eight scalar numeric types only; CHAR and all ptr forms return false.
		/// </summary>
		public static bool IsNumericType(LvValueType pType)
		{
			switch (pType)
			{
				case (LvValueType.BYTE) :	 
				case (LvValueType.SHORT) :	 
				case (LvValueType.LONG) :	 
				case (LvValueType.FLOAT) :	
				case (LvValueType.DOUBLE) :	
				case (LvValueType.CY) :
				case (LvValueType.USHORT) :
				case (LvValueType.ULONG) :
					return true;
				default :	 
					return false;
			}
		}

        /// <summary>
        /// Uses the invariant culture, so '.' is the decimal separator whatever the machine's
        /// culture is.
        /// </summary>
        public static object ConvertValue(object pValue, LvTagBase.LvValueType pType)
        {
            return ConvertValue(pValue, pType, System.Globalization.CultureInfo.InvariantCulture);
        }

		/// <summary>
		/// Returns pValue converted to the CLR type for pType, or null when pValue is null, when
		/// pType matches no case, or when the conversion throws, for example on overflow such as
		/// 300 to BYTE or on a non-numeric string.
		/// </summary>
		public static object ConvertValue(object pValue, LvTagBase.LvValueType pType, System.Globalization.CultureInfo pCulture)
		{
			object	vValue = null; 
			try
			{
				// Strings are parsed under their own rules; other values go straight to
				// Convert.ChangeType.
				if (pValue.GetType().Equals(typeof(string)))
				{
					string	vStrValue = (string)pValue;
					// For every type except the boolean ones, "true" and "false" in any case
					// become "1" and "0", so "TRUE" converted to LONG gives 1. Boolean types keep
					// the words, since Boolean parsing accepts "True" and "False" but not digits.
					switch (pType)
					{
						case (LvValueType.VARIANT_BOOL) :	 
						case (LvValueType.VARIANT_BOOLptr) :	 
							break;
						default:
							if (vStrValue.ToLower() == "false")
								vStrValue = "0";
							if (vStrValue.ToLower() == "true")
								vStrValue = "1";
							break;
					}
					int				vBase = 0;
					string			vStringValue;
					switch (pType)
					{
						case (LvValueType.LONG) :	 
						case (LvValueType.SCODE) :	 
						case (LvValueType.LONGptr) :	 
						case (LvValueType.SCODEptr) :	 
							// With a prefix, Convert.ToInt32(string, base) parses the digits and
							// accepts only bases 2, 8, 10 and 16, so "16#FF" gives 255 and "2#101"
							// gives 5. Without one the cut text is parsed with pCulture, so "12.7"
							// gives 12.
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToInt32(vStringValue, vBase); 
							else
								vValue = Convert.ChangeType(vStringValue, typeof(Int32), pCulture); 
							break;
						case (LvValueType.CY) :	 
						case (LvValueType.CYptr) :	 
						case (LvValueType.DECIMALptr) :	 
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToUInt64(vStringValue, vBase); 
							else
								vValue = Convert.ChangeType( vStringValue, typeof(UInt64), pCulture); 
							break;
						case (LvValueType.BYTE) :	 
						case (LvValueType.BYTEptr) :	 
						case (LvValueType.CHARptr) :	 
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToByte(vStringValue, vBase); 
							else
								vValue = Convert.ChangeType( vStringValue, typeof(byte), pCulture); 
							break;
						case (LvValueType.SHORT) :	 
						case (LvValueType.SHORTptr) :	 
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToInt16(vStringValue, vBase); 
							else
								vValue = Convert.ChangeType( vStringValue, typeof(Int16), pCulture); 
							break;
						case (LvValueType.USHORT) :	 
						case (LvValueType.USHORTptr) :	 
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToUInt16(vStringValue, vBase); 
							else
								vValue = Convert.ChangeType( vStringValue, typeof(UInt16), pCulture); 
							break;
						case (LvValueType.ULONG) :	 
						case (LvValueType.ULONGptr) :	 
							vBase = GetBase(vStrValue, out vStringValue);
							if (vBase > 0) 
								vValue = Convert.ToUInt32(vStringValue, vBase); 
							else			
								vValue = Convert.ChangeType( vStringValue, typeof(UInt32), pCulture); 
							break;
						// Floating types skip GetBase, so fractions are kept, but a radix prefix
						// makes parsing fail and yields null.
						case (LvValueType.FLOAT) :	 
						case (LvValueType.FLOATptr) :	 
							vValue = Convert.ChangeType(vStrValue, typeof(float), pCulture);
							break;
						case (LvValueType.DOUBLE) :	 
						case (LvValueType.DOUBLEptr) :	 
							vValue = Convert.ChangeType(vStrValue, typeof(Double), pCulture);
							break;
						case (LvValueType.CHAR) :	 
							vValue = Convert.ChangeType(vStrValue, typeof(SByte), pCulture);
							break;
						case (LvValueType.VARIANT_BOOL) :	 
						case (LvValueType.VARIANT_BOOLptr) :	 
							vValue = Convert.ChangeType(vStrValue, typeof(bool), pCulture);
							break;
						case (LvValueType.STRINGptr) :	 
						case (LvValueType.STRING) :	 
							vValue = Convert.ChangeType( vStrValue, typeof(string), pCulture); 
							break;
						case (LvValueType.DATE) :	 
						case (LvValueType.DATEptr) :	 
							vValue = Convert.ChangeType( vStrValue, typeof(DateTime), pCulture); 
							break;
						case (LvValueType.VARIANTptr) :	 
							vValue = Convert.ChangeType(vStrValue, typeof(object), pCulture);
							break;
						case (LvValueType.ARRAYSTRING) :
						case (LvValueType.ARRAYDOUBLE) :
						case (LvValueType.ARRAYFLOAT) :	
						case (LvValueType.ARRAYDWORD) :
						case (LvValueType.ARRAYWORD) :	
						case (LvValueType.ARRAYLONG) :	
						case (LvValueType.ARRAYBOOL) :
							vValue = Convert.ChangeType(vStrValue, typeof(System.Array), pCulture);
							break;
					}	
				}
				else
				{
					// Non-string values go through IConvertible, which rounds instead of
					// truncating: the double 12.7 converted to LONG gives 13 here, against 12 for
					// the string "12.7", and 12.5 gives 12 because halves round to even.
					switch (pType)
					{
						case (LvValueType.LONG) :	 
						case (LvValueType.SCODE) :	 
						case (LvValueType.LONGptr) :	 
						case (LvValueType.SCODEptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(Int32), pCulture); 
							break;
						case (LvValueType.CY) :	 
						case (LvValueType.CYptr) :	 
						case (LvValueType.DECIMALptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(UInt64), pCulture); 
							break;
						case (LvValueType.BYTE) :	 
						case (LvValueType.BYTEptr) :	 
						case (LvValueType.CHARptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(byte), pCulture); 
							break;
						case (LvValueType.SHORT) :	 
						case (LvValueType.SHORTptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(Int16), pCulture); 
							break;
						case (LvValueType.USHORT) :	 
						case (LvValueType.USHORTptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(UInt16), pCulture); 
							break;
						case (LvValueType.ULONG) :	 
						case (LvValueType.ULONGptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(UInt32), pCulture); 
							break;
						case (LvValueType.FLOAT) :	 
						case (LvValueType.FLOATptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(float), pCulture); 
							break;
						case (LvValueType.DOUBLE) :	 
						case (LvValueType.DOUBLEptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(Double), pCulture); 
							break;
						case (LvValueType.CHAR) :	 
							vValue = Convert.ChangeType(pValue, typeof(SByte), pCulture);
							break;
						case (LvValueType.VARIANT_BOOL) :	 
						case (LvValueType.VARIANT_BOOLptr) :	 
							vValue = Convert.ChangeType(pValue, typeof(bool), pCulture);
							break;
						case (LvValueType.STRINGptr) :	 
						case (LvValueType.STRING) :	 
							vValue = Convert.ChangeType( pValue, typeof(string), pCulture); 
							break;
						case (LvValueType.DATE) :	 
						case (LvValueType.DATEptr) :	 
							vValue = Convert.ChangeType( pValue, typeof(DateTime), pCulture); 
							break;
						case (LvValueType.VARIANTptr) :	 
							vValue = Convert.ChangeType(pValue, typeof(object), pCulture);
							break;
						case (LvValueType.ARRAYSTRING) :
						case (LvValueType.ARRAYDOUBLE) :
						case (LvValueType.ARRAYFLOAT) :	
						case (LvValueType.ARRAYDWORD) :
						case (LvValueType.ARRAYWORD) :	
						case (LvValueType.ARRAYLONG) :	
						case (LvValueType.ARRAYBOOL) :
							vValue = Convert.ChangeType(pValue, typeof(System.Array), pCulture);
							break;
					}	
				}
			} 
			catch 
			{
			}

			return vValue;
		}

        /// <summary>
        /// Sets the flag read by Disabled; LvTag.RequestHandled reports a disabled tag as N/A with
        /// bad quality.
        /// </summary>
        public void SetDisabled(bool pDisabled)
        {
            this.mDisabled = pDisabled;
        }

    }
}
