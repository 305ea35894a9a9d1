/*
 * Lists the data types an item can carry: scalar kinds, kinds with a ptr suffix, and ARRAY kinds;
 * undef comes first, so it is the zero default.
 */
namespace vellaro.logiVis.Designer.Common{
	public enum xhmiItemType {
		undef,
		LONG,
		BYTE,
		SHORT, 
		FLOAT,
		DOUBLE,
		VARIANT_BOOL,
		SCODE,
		CY, 
		DATE, 
		BYTEptr,
		SHORTptr,
		LONGptr,
		FLOATptr,
		DOUBLEptr,
		VARIANT_BOOLptr, 
		SCODEptr, 
		CYptr, 
		DATEptr, 
		STRINGptr, 
		VARIANTptr, 
		CHAR, 
		USHORT, 
		ULONG,
		DECIMALptr,
		CHARptr,
		USHORTptr,
		ULONGptr,
		STRING, 
		ARRAYSTRING,
		ARRAYDOUBLE,
		ARRAYFLOAT,
		ARRAYDWORD,  
		ARRAYWORD,
		ARRAYLONG,
		ARRAYBOOL
	}
}
