/*
 * Deals with unhandled exceptions for a WPF application, both from its dispatcher and from the
 * wider AppDomain. Dispatcher exceptions whose stack passes through any of three known method and
 * type pairs are marked handled and dropped without logging. Any other dispatcher exception is
 * logged as fatal, reported to the user in a message box and followed by shutdown. The AppDomain
 * path logs when it can and always shuts down without showing a message.
 */
using System.Diagnostics;
using Bellero.Core.Annotations;
using Bellero.Logging.Services;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

namespace Bellero.Main
{
    static class ExceptionHandler
    {
        
        public static void HandleException([NotNull] this Application application, [NotNull] DispatcherUnhandledExceptionEventArgs e)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (e == null)
                throw new ArgumentNullException(nameof(e));

            // Passing true asks for file and line details in the captured frames; only the method
            // names and declaring type names are compared below.
            var stackTrace = new StackTrace(e.Exception, true);
            var handlingException = stackTrace.GetFrames().Any(
                frame =>
                {
                    MethodBase method = frame.GetMethod();
                    if (method != null && method.DeclaringType != null)
                    {
                        if ((method.Name == "OnMouseEnter" && method.DeclaringType.Name == "LayoutAnchorableTabItem") ||
                            (method.Name == "GetChildren" && method.DeclaringType.Name == "AutomationPeer") || 
                            (method.Name == "MoveFocus" && method.DeclaringType.Name == "ICoreWebView2Controller"))
                        {
                            return true;
                        }
                    }
                    return false;
                });
            // A matching frame anywhere in the trace is enough. The exception is then marked
            // handled and the application keeps running, with nothing logged.
            if (handlingException)
            {
                e.Handled = true;
                return;
            }

            var message = LogService.GetExceptionMessage(e.Exception);
            LogService.LogFatal(message);

            // The message is shown before Shutdown is requested, and Handled stops WPF's default
            // crash handling.
            ShowErrorMessage();
            application.Shutdown();
            e.Handled = true;
        }

        public static void HandleException([NotNull] this Application application, [NotNull] UnhandledExceptionEventArgs e)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));

            if (e == null)
                throw new ArgumentNullException(nameof(e));

            // ExceptionObject is not always an Exception, so logging happens only when it is;
            // shutdown follows either way.
            if (e.ExceptionObject is Exception exception)
            {
                var message = LogService.GetExceptionMessage(exception);
                LogService.LogFatal(message);
            }

            application.Shutdown();
        }

        private static void ShowErrorMessage()
        {
            void ShowMessageLocal()
            {
                var window = Application.Current?.MainWindow;
                if (window != null)
                    MessageBox.Show(window, Localization.LocalizedStrings.UNEXPECTED_ERROR, Localization.LocalizedStrings.UNEXPECTED_ERROR_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
                else
                    MessageBox.Show(Localization.LocalizedStrings.UNEXPECTED_ERROR, Localization.LocalizedStrings.UNEXPECTED_ERROR_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // Invoke runs the box on the UI thread and blocks until it closes; with no application
            // dispatcher it is shown on the calling thread. The main window, when it exists, owns
            // the box.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher != null)
                dispatcher.Invoke(new Action(ShowMessageLocal));
            else
                ShowMessageLocal();
        }
    }
}
