/*
 * Adapts a WPF Window to the Windows Forms IWin32Window interface so it can own a Forms dialog.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Interop;

    using Bellero.Utilities;

    [CoverageExclude]
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        #region Constructors

        public Wpf32Window(Window wpfWindow)
        {
            // The native handle is captured once; a window whose handle is not yet created yields
            // IntPtr.Zero.
            Handle = new WindowInteropHelper(wpfWindow).Handle;
        }

        #endregion Constructors

        #region Properties

        public IntPtr Handle { get; private set; }

        #endregion Properties
    }
}
