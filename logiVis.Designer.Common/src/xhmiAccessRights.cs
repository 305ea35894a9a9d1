/*
 * Read and write access modes for an item; drag data defaults to OPCReadWrite.
 */
namespace vellaro.logiVis.Designer.Common{
	public enum xhmiAccessRights { 
		OPCRead, 
		OPCWrite, 
		OPCReadWrite
	}
}
