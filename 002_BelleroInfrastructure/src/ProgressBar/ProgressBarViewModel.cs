/*
 * Drives one shared progress window. ShowProgressBar marks the bar open and either opens the
 * window at once, disabling the main window, or starts a two-second timer whose tick does the
 * same, so short work can finish before anything appears. UpdateProgress feeds in values and text
 * and, at 100, either hides the bar or switches the button to a close label. HideProgressBar stops
 * the timer, forgets the window and closes it on that window's dispatcher. The cancel command only
 * publishes CloseDownloadEvent.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Dialogs;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Infrastructure.ProgressBar
{
    public class ProgressBarViewModel : BindableBase, IProgressBarViewModel, IDefaultWindow
    {
        /// <summary>
        /// Shared instance created by GetInstance; later calls return it and ignore their
        /// arguments.
        /// </summary>
        private static ProgressBarViewModel _instance;
        private readonly IDialogService _dialogservice;
        private readonly IEventAggregator _eventAggregator;
        private readonly DispatcherTimer _timer;
        private string _buttonLabel;
        private bool _canCancel;
        private Visibility _isCancelVisible;
        private bool _isIndeterminate;
        private bool _isOpen;
        private bool _isValueTextVisible;
        private string _message;
        private ProgressBarParameter _progressBarParameter;
        private ProgressBarView _progressBarView;
        private string _progressValue;
        private Window _progressWindow;
        private bool _showPopup;
        private string _title;
        private int _value;

        private ProgressBarViewModel(IDialogService dialogService, IEventAggregator eventAggregator)
        {
            _dialogservice = dialogService;
            _eventAggregator = eventAggregator;

            ContentWidthHeight = SizeToContent.WidthAndHeight.ToString();
            CancelCommand = new DelegateCommand(HandleCancelCommand);
            CloseCommand = new DelegateCommand(HandleCloseCommand);

            // One-shot delay: the tick stops the timer first, so each Start opens the window at
            // most once. A DispatcherTimer ticks on the dispatcher of the thread that created it,
            // which here is the thread that first called GetInstance.
            _timer = new DispatcherTimer(DispatcherPriority.Normal) {Interval = TimeSpan.FromSeconds(2), IsEnabled = false};
            _timer.Tick += (s, args) =>
            {
                _timer.Stop();
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    // The main window stays disabled while the progress window is up;
                    // HideProgressBar enables it again after closing.
                    Application.Current.MainWindow.IsEnabled = false;
                }

                _progressWindow = _dialogservice?.ShowCancelCloseWindow(_progressBarView, this);
                _timer.IsEnabled = false;

            };
        }

        public string ButtonLabel
        {
            get => _buttonLabel;
            set
            {
                // Unlike most properties here, ButtonLabel and CanCancel raise PropertyChanged
                // only when the value changes.
                if (_buttonLabel != value)
                {
                    _buttonLabel = value;
                    OnPropertyChanged(() => ButtonLabel);
                }
            }
        }

        public bool CanCancel
        {
            get => _canCancel;
            set
            {
                if (_canCancel != value)
                {
                    _canCancel = value;
                    OnPropertyChanged(() => CanCancel);
                }
            }
        }

        public DelegateCommand CancelCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public string ContentWidthHeight { get; set; }
        public bool? DialogResult { get; set; }

        public string DialogTitle
        {
            get => _title;
            set => _title = value;
        }

        public Visibility IsCancelVisible
        {
            get => _isCancelVisible;
            set => _isCancelVisible = value;
        }

        public bool IsIndeterminate
        {
            get => _isIndeterminate;
            set
            {
                _isIndeterminate = value;
                OnPropertyChanged(() => IsIndeterminate);
            }
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                OnPropertyChanged(() => IsOpen);
            }
        }

        public bool IsValueTextVisible
        {
            get => _isValueTextVisible;
            set
            {
                _isValueTextVisible = value;
                OnPropertyChanged(() => IsValueTextVisible);
            }
        }

        public DelegateCommand LoadCommand { get; set; }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Assigning a parameter object applies its values at once through SetParameters, which
        /// reads its fields directly, so the value must not be null.
        /// </summary>
        public ProgressBarParameter ProgressBarParameter
        {
            get => _progressBarParameter;
            set
            {
                _progressBarParameter = value;
                SetParameters();
            }
        }

        public string ProgressBrush
        {
            get => _progressValue;
            set
            {
                _progressValue = value;
                OnPropertyChanged(() => ProgressBrush);
            }
        }

        public Window ProgressWindow => _progressWindow;

        public bool ShowPopup
        {
            get => _showPopup;
            set
            {
                _showPopup = value;
                OnPropertyChanged(() => ShowPopup);
            }
        }

        public int Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(() => Value);
            }
        }

        public static ProgressBarViewModel GetInstance(IDialogService dialogService, IEventAggregator eventAggregator)
        {
            if (_instance == null)
            {
                _instance = new ProgressBarViewModel(dialogService, eventAggregator);
            }

            return _instance;
        }

        [CoverageExclude]
        public void HideProgressBar()
        {
            // Stopping the timer first keeps a pending delayed show from opening a window after
            // the bar was hidden. If the timer never fired, there is no window to close and the
            // main window was never disabled.
            _timer.Stop();
            if (IsOpen || _progressBarView != null)
            {
                IsOpen = false;
                ShowPopup = false;
                Window windowToCLose = _progressWindow;
                _progressWindow = null;
                _progressBarView = null;
                // Closing is posted to the window's dispatcher, so callers on other threads can
                // hide it; the main window is re-enabled there unless a new window has opened.
                windowToCLose?.Dispatcher.InvokeAsync(() =>
                {
                    windowToCLose.Close();

                    if (_progressWindow == null && Application.Current != null && Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.IsEnabled = true;
                    }
                }, DispatcherPriority.Normal);
            }
        }

        public void PauseResumeTimer(bool isResume = false)
        {
            if (_timer != null)
            {
                // After a pause, resuming begins a fresh two-second wait rather than continuing
                // the remaining time.
                if (isResume)
                {
                    _timer.IsEnabled = true;
                    _timer.Start();
                }
                else
                {
                    _timer.Stop();
                }
            }
        }

        [CoverageExclude]
        public void ShowProgressBar(bool showInstantly = false)
        {
            // An open bar is hidden first, closing its window, so reopening replaces the previous
            // window instead of stacking a second one.
            if (IsOpen)
            {
                HideProgressBar();
            }

            ButtonLabel = ResourceOf("BTN_CANCEL_LABEL");
            IsOpen = true;
            if (_progressBarView == null)
            {
                _progressBarView = new ProgressBarView();
            }

            if (showInstantly)
            {
                if (Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.IsEnabled = false;
                }

                _progressWindow = _dialogservice.ShowCancelCloseWindow(_progressBarView, this);
            }
            else
            {
                // A countdown that is already running is left as it is rather than restarted.
                if (!_timer.IsEnabled)
                {
                    _timer.Start();
                }
            }
        }

        public void UpdateProgress(ProgressBarParameter args)
        {
            if (args == null)
            {
                return;
            }

            // Once Value reaches 100 it stays there: with Value at 100, an update carrying 20
            // leaves it at 100 until SetParameters assigns a new value.
            if (Value < 100)
            {
                Value = args.Value;
            }

            // Any positive value switches the bar from indeterminate to determinate display.
            if (Value > 0)
            {
                IsIndeterminate = false;
            }

            // A null message or brush keeps the previous one, so an update may carry only a value.
            if (args.Message != null)
            {
                Message = args.Message;
            }

            if (args.ProgressBrush != null)
            {
                ProgressBrush = args.ProgressBrush;
            }

            // Completion is judged from the incoming value; 100 or more either hides the bar or,
            // when AutomaticClosed is false, keeps it open with the close label.
            if (args.Value >= 100)
            {
                if (args.AutomaticClosed)
                {
                    HideProgressBar();
                }
                else
                {
                    ButtonLabel = ResourceOf("BTN_CLOSE_LABEL");
                }
            }
        }

        private static string ResourceOf(string key)
        {
            // Each key is prefixed with Constants.Localization.MainLocalizationAssembly to form
            // the lookup key.
            return LocExtension.GetLocalizedValue<string>(Constants.Localization.MainLocalizationAssembly + key);
        }

        private void HandleCancelCommand()
        {
            // Cancelling closes nothing here; it only publishes CloseDownloadEvent with an empty
            // string payload.
            _eventAggregator.GetEvent<CloseDownloadEvent>().Publish(string.Empty);
        }

        private void HandleCloseCommand()
        {
            // Resets DialogResult to null and sets ShowPopup and IsOpen to true; it does not close
            // the window itself.
            DialogResult = default;
            ShowPopup = true;
            IsOpen = true;
        }

        private void SetParameters()
        {
            DialogTitle = _progressBarParameter.Title;

            IsOpen = _progressBarParameter.IsOpen;

            IsIndeterminate = _progressBarParameter.IsIndeterminate;

            Value = _progressBarParameter.Value;

            IsValueTextVisible = _progressBarParameter.IsValueTextVisible;

            Message = _progressBarParameter.Message;

            IsCancelVisible = _progressBarParameter.IsCancelVisible;

            CanCancel = _progressBarParameter.CanCancel;

            // A blank brush falls back to the text of the application resource "Accent-3", or to
            // null when no such resource is found or no application exists.
            ProgressBrush = !string.IsNullOrWhiteSpace(_progressBarParameter.ProgressBrush)
                ? _progressBarParameter.ProgressBrush
                : Application.Current?.TryFindResource("Accent-3")?.ToString();
        }
    }
}
