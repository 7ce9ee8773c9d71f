namespace Bellero.Modules.ScreenDesign.Tools
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;

    /// <summary>
    /// Tells when the content of the Windows clipboard changes: it registers the window as a
    /// clipboard format listener and raises <see cref="ClipboardChanged"/> on each update message.
    /// </summary>
    public sealed class ClipboardWatcher : IDisposable
    {
        /// <summary>
        /// WM_CLIPBOARDUPDATE, sent to registered clipboard format listeners.
        /// </summary>
        private const int WmClipboardUpdate = 0x031D;

        private readonly IntPtr _windowHandle;
        private HwndSource _source;

        public ClipboardWatcher(IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
            _source = HwndSource.FromHwnd(windowHandle);
            // A handle without an HwndSource leaves the watcher inert: no event is ever raised,
            // and Dispose does nothing.
            if (_source == null)
            {
                return;
            }

            _source.AddHook(WndProc);
            // The hook is attached first so the first update after registering is not missed.
            AddClipboardFormatListener(windowHandle);
        }

        public event EventHandler ClipboardChanged;

        public void Dispose()
        {
            if (_source == null)
            {
                return;
            }

            // The listener is unregistered before the hook is removed; clearing _source makes a
            // second Dispose a no-op.
            RemoveClipboardFormatListener(_windowHandle);
            _source.RemoveHook(WndProc);
            _source = null;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WmClipboardUpdate)
            {
                ClipboardChanged?.Invoke(this, EventArgs.Empty);
            }

            // handled stays false, so the message still reaches other hooks and the window.
            return IntPtr.Zero;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool RemoveClipboardFormatListener(IntPtr hwnd);
    }
}
