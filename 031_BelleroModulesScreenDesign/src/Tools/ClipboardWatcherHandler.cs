/*
 * Lazily creates one shared ClipboardWatcher bound to a window handle and subscribes callers to
 * its ClipboardChanged event. The window is used only on the first call; later calls reuse the
 * existing watcher.
 */
namespace Bellero.Modules.ScreenDesign.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Interop;

    public static class ClipboardWatcherHandler
    {
        private static object lockForSingleton = new object();

        public static ClipboardWatcher Handle
        {
            get;
            private set;
        }

        public static void Initialize(EventHandler func, Window win = null)
        {
            if (Handle == null)
            {
                lock (lockForSingleton)
                {
                    // Falls back to the application's main window when no window is passed. The
                    // handle comes from WindowInteropHelper.
                    var windowHandle = new WindowInteropHelper(win ?? Application.Current.MainWindow).Handle;
                    Handle = new ClipboardWatcher(windowHandle);
                }
            }

            // Runs on every call, so calling it twice with the same handler subscribes it twice.
            Handle.ClipboardChanged += func;
        }
    }
}
