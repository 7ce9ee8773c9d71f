using System;
using System.Windows;
using System.Windows.Interop;

namespace Bellero.UI.Shared.Behaviors
{
    /// <summary>
    /// Window fixes set through styles. <c>Handle64BitNCHitTestLParameter</c>: in a 64-bit process a WM_NCHITTEST whose
    /// lParam does not fit in 32 bits makes the window chrome's own hit test overflow; such a message is answered here
    /// (as client area) before it reaches the chrome.
    /// </summary>
    public static class WindowBehavior
    {
        private const int WmNcHitTest = 0x0084;
        private const int HtClient = 1;

        public static readonly DependencyProperty Handle64BitNCHitTestLParameterProperty =
            DependencyProperty.RegisterAttached("Handle64BitNCHitTestLParameter", typeof(bool), typeof(WindowBehavior),
                new PropertyMetadata(false, OnHandle64BitNCHitTestLParameterChanged));

        public static bool GetHandle64BitNCHitTestLParameter(DependencyObject element) => (bool)element.GetValue(Handle64BitNCHitTestLParameterProperty);

        public static void SetHandle64BitNCHitTestLParameter(DependencyObject element, bool value) => element.SetValue(Handle64BitNCHitTestLParameterProperty, value);

        private static void OnHandle64BitNCHitTestLParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Window window) || !(bool)e.NewValue || !Environment.Is64BitProcess)
            {
                return;
            }

            if (PresentationSource.FromVisual(window) is HwndSource source)
            {
                source.AddHook(WndProc);
            }
            else
            {
                window.SourceInitialized += (_, __) => (PresentationSource.FromVisual(window) as HwndSource)?.AddHook(WndProc);
            }
        }

        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmNcHitTest)
            {
                long value = lParam.ToInt64();
                if (value > int.MaxValue || value < int.MinValue)
                {
                    handled = true;
                    return new IntPtr(HtClient);
                }
            }

            return IntPtr.Zero;
        }
    }
}
