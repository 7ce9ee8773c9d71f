using System.Runtime.InteropServices;

namespace Bellero.Infrastructure.Helpers
{
    /// <summary>The Windows calls that the helpers of this namespace make.</summary>
    internal static class NativeMethods
    {
        /// <summary>The free space of the disk that holds the folder: for the caller, in all, and free in all.</summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
    }
}
