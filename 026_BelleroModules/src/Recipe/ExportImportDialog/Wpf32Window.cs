/*
 * Wraps a WPF window's native handle as a Windows Forms IWin32Window so WinForms dialogs can use
 * that window as their owner.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using Bellero.Utilities;

namespace Bellero.Modules.Recipe.ExportImportDialog
{
    [CoverageExclude]
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window wpfWindow)
        {
            // The handle is read once, here; a window that has no native handle yet gives
            // IntPtr.Zero.
            Handle = new WindowInteropHelper(wpfWindow).Handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
