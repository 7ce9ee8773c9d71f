using System;
using System.Windows;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Bellero.Modules.LanguageTable
{
    /// <summary>
    /// Wraps a WPF window and exposes a Win32 window handle for it. Useful for
    /// setting the owner of a Win32 dialog or window to a WPF window.
    /// </summary>
    public class Wpf32Window : IWin32Window
    {
        /// <summary>
        /// Creates a Wpf32Window object.
        /// </summary>
        /// <param name="wpfWindow">The WPF window whose handle is exposed.</param>
        public Wpf32Window(Window wpfWindow)
        {
            // The handle is read once; a window without a native handle yet yields IntPtr.Zero,
            // and later changes are not seen.
            Handle = new WindowInteropHelper(wpfWindow).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
