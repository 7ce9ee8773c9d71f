/*
 * Adapts a WPF window to the WinForms IWin32Window owner interface by reading its native handle
 * once, at construction.
 */
namespace Bellero.Modules.UserManagement.FileDialog
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Interop;

    using Bellero.Utilities;

    [CoverageExcludeAttribute]
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window wpfWindow)
        {
            // A window that has no native handle yet gives IntPtr.Zero.
            this.Handle = new WindowInteropHelper(wpfWindow).Handle;
        }

        public IntPtr Handle { get; }
    }
}
