// Stand-in for Accon.AGLink, the PLC communication library that opens Siemens TIA Portal
// projects and reads their symbols. The library and its device drivers are not here: every
// project open fails with an error code and its message, so callers take their error path.
using System;

namespace Accon.AGLink
{
    public static class AGL4
    {
        /// <summary>Error code returned when the communication library is not installed.</summary>
        public const int AGL40_DLL_NOT_LOADED = -1;

        /// <summary>Opens a TIA Portal project's symbols; fills ProjectHandle and returns 0 on success.</summary>
        public static int Symbolic_LoadTIAProjectSymbols(string ProjectFile, ref nint ProjectHandle, bool ReadHMIVariables)
        {
            ProjectHandle = IntPtr.Zero;
            return AGL40_DLL_NOT_LOADED;
        }

        /// <summary>Frees a handle given by Symbolic_LoadTIAProjectSymbols; returns 0 on success.</summary>
        public static int Symbolic_FreeHandle(IntPtr Handle)
        {
            return Handle == IntPtr.Zero ? AGL40_DLL_NOT_LOADED : 0;
        }

        /// <summary>The text of an error code.</summary>
        public static int GetErrorMsg(int ErrorCode, out string ErrorText)
        {
            ErrorText = ErrorCode == AGL40_DLL_NOT_LOADED ? "AGLink communication library not available" : "AGLink error " + ErrorCode;
            return 0;
        }
    }
}
