/*
 * Shows a modal progress window on its own STA background thread while the main window is blurred
 * and its input is blocked. One instance serves as the window's DataContext and as the IDisposable
 * returned by StartProgress, so disposing it ends the progress. Starting runs on the application
 * thread: it records the main window's position, hooks that window's events and launches
 * RunThread, which builds the ProgressView and runs it with ShowDialog. Updates reach that
 * window's dispatcher through InvokeAsync. _lock guards IsRunning and _progressWindow across the
 * two threads.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Localization;
using JaldeMex.BrandIdentity.Controls.Extensions;
using Bellero.UI.Shared.Common;

namespace Bellero.Main.Progress
{
    /// <summary>
    /// Provides service for showing progress.
    /// </summary>
    public sealed class ProgressService : BindableBase, IProgressService, IDisposable
    {
        /// <summary>
        /// Divisor used to centre the progress window over the parent. With parent Left 100, width
        /// 1000 and window width 400, the window's Left becomes 100 + (1000 - 400) / 2 = 400.
        /// </summary>
        private const int HalfWidthFactor = 2;
        private readonly object _lock = new object();
        private bool _isIndeterminate;
        private string _progressMessage;
        private bool _showPopup;
        private string _title;
        private int _progressValue;
        private bool _isParentWindowMaximized;
        private double _parentWindowHeight;
        private double _parentWindowLeft;
        private double _parentWindowTop;
        private double _parentWindowWidth;
        /// <summary>
        /// Set by the progress thread and cleared by EndProgressCore; a null value tells
        /// InvokeAsync to run actions inline.
        /// </summary>
        private ProgressView _progressWindow;
        private bool _isValueTextVisible = true;
        private Brush _progressBrush;
        /// <summary>
        /// Reflection handle for Window's private modal flag, looked up once and reused by
        /// IsModalWindow.
        /// </summary>
        private FieldInfo _showAsDialogField;
        /// <summary>
        /// Tasks that finish within this delay never show a window.
        /// </summary>
        private const int MillisecondsDelay = 2000;
        private bool _isCloseButtonEnabled;
        private bool _isCloseButtonVisible;

        public ProgressService()
        {
            this.CloseCommand = new DelegateCommand(this.ExecuteClose);
        }

        public DelegateCommand CloseCommand { get; set; }
        
        public string CloseLocalizationText { get; set; }

        public bool IsRunning { get; private set; }

        public bool IsIndeterminate
        {
            get => this._isIndeterminate;
            set => this.SetProperty(ref this._isIndeterminate, value);
        }

        public bool IsValueTextVisible
        {
            set => this.SetProperty(ref this._isValueTextVisible, value);
            get => this._isValueTextVisible;
        }

        public bool IsCloseButtonVisible
        {
            get => this._isCloseButtonVisible;
            set => this.SetProperty(ref this._isCloseButtonVisible, value);
        }

        public Brush ProgressBrush
        {
            get => this._progressBrush ?? Application.Current?.TryFindResource("Accent-3") as Brush;
            set => this.SetProperty(ref this._progressBrush, value);
        }

        public bool ShowPopup
        {
            get => this._showPopup;
            set => this.SetProperty(ref this._showPopup, value);
        }

        public string ProgressMessage
        {
            get => this._progressMessage;
            set => this.SetProperty(ref this._progressMessage, value);
        }

        public string Title
        {
            get => this._title;
            set => this.SetProperty(ref this._title, value);
        }

        public int ProgressValue
        {
            get => this._progressValue;
            set => this.SetProperty(ref this._progressValue, value);
        }

        public bool IsCloseButtonEnabled
        {
            get => this._isCloseButtonEnabled;
            set => this.SetProperty(ref this._isCloseButtonEnabled, value);
        }

        public void EnableCloseButton(bool enable)
        {
            this.InvokeAsync(() => this.IsCloseButtonEnabled = enable);
        }

        public void SetCloseButtonVisibility(bool visibility)
        {
            this.InvokeAsync(() => this.IsCloseButtonVisible = visibility);
        }

        public void UpdateProgressType(bool isIndeterminate)
        {
            this.InvokeAsync(() => this.IsIndeterminate = isIndeterminate);
        }

        private void ExecuteClose(object obj)
        {
            // The bool returned by EndProgressCore is ignored here.
            InvokeInAppThread(this.EndProgressCore);
        }

        /// <summary>
        ///     If task executed under 2 seconds, do not show progress.
        /// </summary>
        public void ShowTaskWithProgress([NotNull] Task task, string title, bool indeterminate = true)
        {
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The returned task is not awaited, so this call returns at once and the window
            // appears later only if the task is still running.
            this.ShowTaskWithProgressCore(task, title, indeterminate);
        }

        private async Task ShowTaskWithProgressCore(Task task, string title, bool indeterminate)
        {
            // Wait 2 seconds before showing progress frame
            await Task.Delay(ProgressService.MillisecondsDelay).ConfigureAwait(true);
            // A task that finished during the delay shows no window at all.
            if (task.IsCompleted)
            {
                return;
            }

            // The using block ends the progress when the task completes, whether it succeeds or
            // fails.
            using (this.StartProgress(title, indeterminate, false))
            {
                await task.ConfigureAwait(true);
            }
        }

        public IDisposable StartProgress(string title, bool indeterminate = false, bool canClose = false, bool showClose = false)
        {
            return this.StartProgress(title, null, indeterminate, canClose, showClose);
        }

        public IDisposable StartProgress(string title, string message, bool indeterminate = false, bool canClose = false, bool showClose = false)
        {
            // Runs synchronously on the application thread, blocking a caller on another thread
            // until setup finishes.
            return InvokeInAppThread(() => this.StartProgressCore(title, message, indeterminate, canClose, showClose));
        }

        private IDisposable StartProgressCore(string title, string message, bool indeterminate = false, bool canClose = false, bool showClose = false)
        {
            lock (this._lock)
            {
                // When a window already exists, this queues the new values onto its thread, so a
                // repeated start while running updates the visible window. With no window it runs
                // inline.
                this.InvokeAsync(() =>
                {
                    this.Title = title;
                    this.ProgressMessage = message;
                    this.IsIndeterminate = indeterminate;
                    this.IsCloseButtonEnabled = canClose;
                    this.IsCloseButtonVisible = showClose;
                });

                // Nested starts get back this same instance without a second window, so the first
                // Dispose ends the shared window.
                if (this.IsRunning)
                {
                    return this;
                }

                // While another modal window is open, no progress window starts and IsRunning
                // stays false, so the later Dispose does nothing.
                if (this.IsDialogOpened())
                {
                    // Old dialogs show are modal. Show Progress is moved to async way and can shown after dialog.Show().
                    // This condition is to remove invalid progress window. 
                    return this;
                }

                // Set before the thread starts, so RunThread only shows the window if EndProgress
                // has not cleared it in the meantime.
                this.IsRunning = true;
                this.SetupApplicationWindow();

                this.Title = title;
                this.ProgressMessage = message;
                this.IsIndeterminate = indeterminate;
                this.IsCloseButtonEnabled = canClose;
                this.IsCloseButtonVisible = showClose;
                // A plain property with no change notification, so it is filled in before the
                // thread creates the window.
                this.CloseLocalizationText = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "Document_Close");

                // A background thread does not keep the process alive. STA is required for a WPF
                // window, which gets its own dispatcher on this thread.
                Thread thread = new Thread(this.RunThread)
                {
                    IsBackground = true
                };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();

                return this;
            }
        }

        private bool IsDialogOpened()
        {
            return Application.Current.Windows
                                      .OfType<Window>()
                                      .Any(this.IsModalWindow);
        }

        private void RunThread()
        {
            ProgressView progressWindow;
            lock (this._lock)
            {
                // The window is built under the lock so InvokeAsync and EndProgressCore see either
                // no window or a complete one.
                progressWindow = new ProgressView
                {
                    DataContext = this,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                // With a close button the window grows in height to fit its content.
                if (this.IsCloseButtonVisible)
                {
                    progressWindow.SizeToContent = SizeToContent.Height;
                }

                progressWindow.Loaded += this.OnProgressWindowLoaded;
                progressWindow.Closed += OnProgressWindowClosed;
                progressWindow.Deactivated += this.OnProgressWindowDeactivated;

                this._progressWindow = progressWindow;
            }

            // ShowDialog blocks this thread in the window's dispatcher loop until it closes. If
            // progress was ended before this point, the window is never shown.
            if (this.IsRunning)
            {
                progressWindow.ShowDialog();
            }

            // Unsubscribes once the window has closed, or right away if it was never shown.
            progressWindow.Loaded -= this.OnProgressWindowLoaded;
            progressWindow.Closed -= OnProgressWindowClosed;
            progressWindow.Deactivated -= this.OnProgressWindowDeactivated;
        }

        void IDisposable.Dispose()
        {
            this.EndProgress();
        }

        public void EndProgress()
        {
            InvokeInAppThread(this.EndProgressCore);
        }

        private bool EndProgressCore()
        {
            lock (this._lock)
            {
                // Returns false when nothing is running, for example after a repeated Dispose or a
                // start that was skipped because a modal dialog was open.
                if (this.IsRunning == false)
                {
                    return false;
                }

                // Undoes the blur that SetupApplicationWindow applied to the main window.
                Application.Current.MainWindow.SetEnableBlur(false);

                this.IsRunning = false;

                ProgressView progressWindow = this._progressWindow;
                // The fields are reset directly, so no change notification is raised for these
                // values.
                this._progressValue = 0;
                this._progressMessage = null;
                this._title = null;
                if (progressWindow == null)
                {
                    return false;
                }

                this._progressWindow = null;
                // CanClose lets ProgressView.OnClosing accept this close instead of cancelling it.
                progressWindow.CanClose = true;

                // The close must run on the window's own thread; any exception thrown while
                // closing is swallowed.
                progressWindow.Dispatcher.InvokeAsync(() =>
                {
                    // Sometimes there are quit problems.
                    try
                    {
                        progressWindow.Close();
                    }
                    catch (Exception)
                    {
                    }
                }, DispatcherPriority.Normal);

                this.IsCloseButtonEnabled = false;
                this.IsCloseButtonVisible = false;
                // Restores the default accent brush for the next run.
                this._progressBrush = Application.Current?.TryFindResource("Accent-3") as Brush;

                // Hands focus back to an open modal window or to the main window.
                this.FixFocusIssue();
                return true;
            }
        }

        public void UpdateProgress(int progressValue, string progressMessage)
        {
            this.InvokeAsync(() =>
            {
                // The first progress value switches an indeterminate bar to determinate.
                if (this.IsIndeterminate)
                {
                    this.IsIndeterminate = false;
                }

                this.ProgressValue = progressValue;
                this.ProgressMessage = progressMessage;
            });
        }

        public void UpdateProgressValue(int progressValue)
        {
            this.InvokeAsync(() =>
            {
                this.IsIndeterminate = false;
                this.ProgressValue = progressValue;
            });
        }

        public void UpdateProgressBrush(string brush)
        {
            if (string.IsNullOrEmpty(brush))
            {
                return;
            }
            // "red" in any letter case maps to Brushes.Red. Any other name is looked up as an
            // application resource, and an unknown name gives null, which the ProgressBrush getter
            // turns back into Accent-3.
            if (string.Equals(brush, "red", StringComparison.OrdinalIgnoreCase))
            {
                this.InvokeAsync(() => this.ProgressBrush = Brushes.Red);
            }
            else
            {
                this.InvokeAsync(() => this.ProgressBrush = Application.Current?.TryFindResource(brush) as Brush);
            }
        }

        public void UpdateProgressTitle(string progressTitle)
        {
            this.InvokeAsync(() => this.Title = progressTitle);
        }

        public void UpdateProgressMessage(string progressMessage)
        {
            this.InvokeAsync(() => this.ProgressMessage = progressMessage);
        }

        public void ToggleProgressState(bool isIndeterminate)
        {
            this.InvokeAsync(() => this.IsIndeterminate = isIndeterminate);
        }

        private void InvokeAsync(Action action)
        {
            ProgressView progressWindow;
            lock (this._lock)
            {
                // Only the reference is read under the lock; the action runs outside it so the
                // lock is not held during dispatch.
                progressWindow = this._progressWindow;
            }

            Dispatcher dispatcher = progressWindow?.Dispatcher;
            // With no window, or with its dispatcher shutting down, the action runs inline on the
            // caller's thread.
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished)
            {
                action();
            }
            else
            {
                dispatcher.InvokeAsync(action, DispatcherPriority.Normal);
            }
        }

        private static T InvokeInAppThread<T>(Func<T> callback)
        {
            Application application = Application.Current;
            Dispatcher dispatcher = application?.Dispatcher;
            // Runs inline when already on the application thread, when there is no application, or
            // when its dispatcher is shutting down; otherwise Invoke waits for the result.
            if (dispatcher == null || dispatcher.HasShutdownStarted || dispatcher.HasShutdownFinished || dispatcher.CheckAccess())
            {
                return callback();
            }

            return dispatcher.Invoke(callback);
        }

        private void OnProgressWindowDeactivated(object sender, EventArgs e)
        {
            this.TryActivateProgressWindow();
        }

        private void TryActivateProgressWindow()
        {
            if (Debugger.IsAttached)
            {
                // Not allowed when debugging.
                return;
            }

            lock (this._lock)
            {
                if (IsRunning == false)
                {
                    // Deactivated expectedly or already dispatched async deactivation. Do not activate because may be modal dialog exists in other app.
                    return;
                }

                ProgressView window = _progressWindow;
                if (window == null)
                {
                    return;
                }

                // Restore and activation are queued onto the progress window's thread, because
                // that thread owns the window.
                window.Dispatcher.InvokeAsync(() =>
                {
                    //if modal dialog exists in this task, the following code will be ignored
                    try
                    {
                        window.WindowState = WindowState.Normal;
                        window.Activate();
                        window.Focus();
                    }

                    catch (Exception)
                    {
                    }
                }, DispatcherPriority.Normal);
            }
        }

        private void SetupApplicationWindow()
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            // Removing the handlers before adding them keeps repeated starts from attaching each
            // handler twice. The handlers stay attached afterwards and check IsRunning themselves.
            mainWindow.StateChanged -= this.OnMainWindowStateChanged;
            mainWindow.PreviewKeyDown -= this.OnMainWindowPreviewKeyDown;
            mainWindow.Activated -= this.OnMainWindowActivated;
            mainWindow.PreviewMouseDown -= this.OnMainWindowPreviewMouseDown;

            mainWindow.StateChanged += this.OnMainWindowStateChanged;
            mainWindow.PreviewKeyDown += this.OnMainWindowPreviewKeyDown;
            mainWindow.Activated += this.OnMainWindowActivated;
            mainWindow.PreviewMouseDown += this.OnMainWindowPreviewMouseDown;

            // When the main window is maximized its size is not recorded, and
            // OnProgressWindowLoaded skips centring.
            if (mainWindow.WindowState == WindowState.Maximized)
            {
                this._isParentWindowMaximized = true;
            }
            else
            {
                this._isParentWindowMaximized = false;
                this._parentWindowHeight = mainWindow.ActualHeight;
                this._parentWindowWidth = mainWindow.ActualWidth;
            }

            this._parentWindowLeft = mainWindow.Left;
            this._parentWindowTop = mainWindow.Top;

            mainWindow.SetEnableBlur(true);
        }

        private void OnMainWindowStateChanged(object sender, EventArgs e)
        {
            if (this.IsRunning == false || !(sender is Window mainWindow))
            {
                return;
            }

            ProgressView progressWindow;
            lock (this._lock)
            {
                progressWindow = this._progressWindow;
            }

            if (progressWindow == null)
            {
                return;
            }

            // The main window's state is read here on its own thread before queueing, because the
            // progress thread may not touch it.
            WindowState mainWindowState = mainWindow.WindowState;
            progressWindow.Dispatcher.InvokeAsync(() => progressWindow.WindowState = mainWindowState, DispatcherPriority.Normal);
        }

        private void OnMainWindowActivated(object sender, EventArgs e)
        {
            if (this.IsRunning == false)
            {
                return;
            }

            this.TryActivateProgressWindow();
        }

        private void OnMainWindowPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (this.IsRunning == false)
            {
                return;
            }

            // Marking the input handled keeps the main window from acting on it while progress
            // runs, and focus is pushed back to the progress window.
            e.Handled = true;
            this.TryActivateProgressWindow();
        }

        private void OnMainWindowPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.IsRunning == false)
            {
                return;
            }

            e.Handled = true;
            this.TryActivateProgressWindow();
        }

        /// <summary>
        /// Closed is raised on the progress thread, so CurrentDispatcher is that thread's
        /// dispatcher, and shutting it down lets RunThread finish.
        /// </summary>
        private static void OnProgressWindowClosed(object sender, EventArgs e)
        {
            // When progress view is closed, worker thread should be shutting down.
            Dispatcher.CurrentDispatcher.InvokeShutdown();
        }

        private void OnProgressWindowLoaded(object sender, RoutedEventArgs e)
        {
            var window = (Window)sender;
            
            // Loaded event can be fired more than once. remove event if has already done.
            window.Loaded -= this.OnProgressWindowLoaded;
            
            // Center when parent window is not maximized. Window.Left/Top are not accurate when parent window is maximized.
            this.FixFocusIssue();
            window.Activate();
            
            // Centring uses the main window's left, top, width and height recorded by
            // SetupApplicationWindow, for example Top 50, height 800 and window height 200 give 50
            // + (800 - 200) / 2 = 350.
            if (this._isParentWindowMaximized)
            {
                return;
            }

            window.Left = this._parentWindowLeft + (this._parentWindowWidth - window.ActualWidth) / HalfWidthFactor;
            window.Top = this._parentWindowTop + (this._parentWindowHeight - window.ActualHeight) / HalfWidthFactor;
        }

        private void FixFocusIssue()
        {
            // Invoke async because the dialog does get a focus after progress is shown.    
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow == null)
                {
                    return;
                }

                var windows = Application.Current.Windows;
                // The first modal window found takes focus; only when none is open is the main
                // window activated.
                var window = windows.OfType<Window>().FirstOrDefault(this.IsModalWindow);
                (window ?? mainWindow).Activate();
            }, DispatcherPriority.Normal);
        }

        private bool IsModalWindow(Window window)
        {
            // We need to use field info because `ShowDialog` flag is internal.
            if (this._showAsDialogField == null)
            {
                this._showAsDialogField = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
            }

            // If the private field cannot be found, every window counts as not modal.
            object value = this._showAsDialogField?.GetValue(window);
            return value is bool && (bool)value;
        }
    }
}
