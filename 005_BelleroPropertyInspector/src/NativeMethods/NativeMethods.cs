 /*
  * Imports the Win32 SetFocus call, which gives keyboard focus to a native window handle.
  */
 using System;
using System.Runtime.InteropServices;

namespace Bellero.PropertyInspector.NativeMethods
{

    internal class NativeMethods
    {

        [DllImport("User32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
    }
}
