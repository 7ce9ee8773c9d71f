/*
 * Declares the Win32 SetFocus import, which gives keyboard focus to a window handle.
 */
using System.Runtime.InteropServices;

namespace Bellero.Modules.LanguageTable.Views
{
    internal static class NativeMethods
    {
        [DllImport("User32.dll")]
        internal static extern System.IntPtr SetFocus(System.IntPtr handle);
    }
}
