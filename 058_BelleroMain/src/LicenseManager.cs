/*
 * Runs the application's license flow on top of IBrickManager: validation at startup, activation,
 * a trial warning and periodic revalidation. HandleVijeoXDLicense decides the starting state, asks
 * the user to activate when none is found and starts a timer. Each tick revalidates and shuts the
 * application down once no valid license remains. Every state change goes through
 * UpdateLicenseState, which writes it into the shared version manager and applies its
 * restrictions.
 */
using System;
using System.Timers;
using System.Windows;
using Bellero.Core.ApplicationServices;
using Bellero.Main.License;
using Bellero.Main.License.ViewModels;
using Bellero.Main.License.Views;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Microsoft.Win32;
using static WPFLocalizeExtension.Extensions.LocExtension;
using static Bellero.Core.Localization.LocalizationTextProvider;
using Domain.Core.Common;
using System.Configuration;
using Bellero.Shared.Helpers;
using System.Globalization;

namespace Bellero.Main
{
    [CoverageExclude("")]
    public class LicenseManager : IDisposable, ILicenseManager
    {
        readonly IBrickManager _brickManager;
        Timer _cyclicChecker;
        readonly IVersionManager _versionManager;
        readonly IDialogService _dialogService;

        public LicenseManager(IBrickManager brickManager)
        {
            _brickManager = brickManager;
            _versionManager = UIServiceProvider.Instance.Resolve<IVersionManager>();
            _dialogService = UIServiceProvider.Instance.Resolve<IApplicationService>().DialogService;
        }

        /// <summary>
        /// A developer version skips the native check and runs as Professional with no timer.
        /// </summary>
        public void HandleVijeoXDLicense()
        {
            if (_versionManager.IsDeveloperVersion)
            {
                UpdateLicenseState(LicenseState.Professional);
                return;
            }
            var licenseState = _brickManager.ValidateApplicationLicenseState();

            if (licenseState == LicenseState.None)
            {
                var messageService = UIServiceProvider.Instance.Resolve<IMessageDialogService>();
                if (messageService != null)
                {
                    var msg = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LOAD_LICENSE_MANAGER"));
                    var title = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "VALID_LICENCE_NOTFOUND"));

                    var messageDialogInfo = new MessageDialogInfo()
                    {
                        Caption = msg,
                        DialogButtons = MessageDialogButtonGroup.OK,
                        Image = MessageDialogImage.Stop,
                        Title = title
                    };

                    var result = MessageDialogHelper.GetConvertedMessageDialogResult(messageService.ShowMessageDialog(messageDialogInfo, new MessageDialogOptions(), null));

                    // Only a confirmed dialog result starts activation; shutdown is requested
                    // after the dialog whatever the user chose.
                    if (result.HasValue && result.Value)
                    {
                        licenseState = _brickManager.ActivateVijeoXD();
                    }
                }
                Application.Current.Shutdown();
            }

            if (licenseState == LicenseState.Trial)
            {
                UpdateLicenseState(LicenseState.Trial);
                ShowWarningMessage();
            }

            if(licenseState != LicenseState.None)
            {
                UpdateLicenseState(licenseState);
                // System.Timers.Timer takes milliseconds, so revalidation runs every 18 seconds.
                double interval = 18000;
                _cyclicChecker = new Timer(interval);
                _cyclicChecker.Elapsed += CyclicCheckerElapsed;
                _cyclicChecker.Start();
            }
        }

        public void RegisterVijeoXD()
        {
            UpdateLicenseState(_brickManager.ActivateVijeoXD());
        }

        public void Dispose()
        {
            if (_cyclicChecker != null)
            {
                // The timer is disposed before the handler is detached.
                _cyclicChecker.Dispose();
                _cyclicChecker.Elapsed -= this.CyclicCheckerElapsed;
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the dialog and shutdown
        /// are marshalled to the UI thread through the dispatcher. The state is read back from the
        /// version manager, so the stop only happens if UpdateLicenseState actually stored the new
        /// state.
        /// </summary>
        private void CyclicCheckerElapsed(object sender, ElapsedEventArgs e)
        {
            UpdateLicenseState(_brickManager.ValidateApplicationLicenseState());
            if(_versionManager.ApplicationLicenseState == LicenseState.None)
            {
                // Stopped before the dialog so later ticks do not open more dialogs while this one
                // is waiting.
                _cyclicChecker.Stop();

                var messageService = UIServiceProvider.Instance.Resolve<IMessageDialogService>();
                var msg = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "MSG_NO_VALID_LICENSE"));
                var title = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "VALID_LICENCE_NOTFOUND"));
                Application.Current.Dispatcher.Invoke(delegate
                {
                    if (messageService != null)
                    {
                        var messageDialogInfo = new MessageDialogInfo()
                        {
                            Caption = msg,
                            DialogButtons = MessageDialogButtonGroup.OK,
                            Image = MessageDialogImage.Warning,
                            Title = title
                        };
                        MessageDialogHelper.GetConvertedMessageDialogResult(messageService.ShowMessageDialog(messageDialogInfo, new MessageDialogOptions(), null));
                        // Shutdown sits inside the service check, so without a dialog service the
                        // timer stays stopped but the application keeps running.
                        Application.Current.Shutdown();
                    }
                });
            }
        }

        private void ShowWarningMessage()
        {
            var installedAppNameWithVersion = $"{ConfigurationManager.AppSettings["InstalledAppName"]} {ConfigurationManager.AppSettings["DisplayAppVersion"]}";
            // Registry.GetValue returns the empty-string default when the value is missing and
            // null when the key is missing; null is treated as "False", so the warning shows
            // unless the stored value parses as true.
            var hideReminder = Registry.GetValue($"HKEY_CURRENT_USER\\SOFTWARE\\JaldeMex\\{installedAppNameWithVersion}\\{_versionManager.VersionDeterminant}\\License", "HideReminder", string.Empty);
            StringExtensions.TryParseToBoolean(hideReminder != null ? hideReminder.ToString() : bool.FalseString, out var hideOrDoNotShowReminder);

            if (hideOrDoNotShowReminder)
            {
                return;
            }

            var title = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "TXT_POTENTIAL_RISK_WARNING"));
            var message = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LICENSEWARNING1"))
                          + Environment.NewLine
                          + GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LICENSEWARNING2"))
                          + Environment.NewLine
                          + GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LICENSEWARNING3"))
                          + Environment.NewLine
                          + GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LICENSEWARNING4"))
                          + Environment.NewLine
                          + GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "LICENSE_TRIAL_STARTING_MESSAGE"));
            // The five localized lines, joined by newlines, form one format string with
            // RemainingDays as argument 0; for example 14 remaining days fills that placeholder
            // with "14".
            message = string.Format(CultureInfo.InvariantCulture, message, (int)_brickManager.RemainingDays);

            var doNoShowMessage = GetLocalizedValue<string>(ComposeFullPath("Bellero.Main.Localization", "TRIAL_WARNING_CHECKBOX_TEXT"));

            var dialogOptions = new DialogOptions()
            {
                DialogTitle = title,
                ResizeMode = ResizeMode.NoResize
            };

            var view = new TrialWarningDialog();
            var viewModel = new TrialWarningDialogViewModel() { WarningText = message, DoNotShowMessage = doNoShowMessage };
            var model = new DialogViewInfo(view, viewModel, dialogOptions);
            // The dialog is owned by the application's main window.
            _dialogService.ShowDialog(model, Application.Current.MainWindow);
        }

        /// <summary>
        /// The state is stored only when the version manager implements ILicenseStageChangeHandler,
        /// but ApplyRestrictions runs on every call.
        /// </summary>
        private void UpdateLicenseState(LicenseState applicationState)
        {
            if (_versionManager is ILicenseStageChangeHandler handlerInterface)
                handlerInterface.ApplicationLicenseState = applicationState;

            _versionManager.ApplyRestrictions();
        }
    }
}
