/*
 * Runs the project-transfer command of the download module and handles the dialogs that the
 * download controller raises while a transfer runs. A transfer first publishes a save request,
 * then checks the signatures of the transfer libraries and builds a fresh DownloadController from
 * the current target's settings. For Ethernet targets it asks the user to confirm, and then it
 * starts the controller. The controller calls back through events, which this class handles in two
 * ways: for runtime data, it turns the device's report into Keep/Clear choices and returns them in
 * the event's DataCollection; for authentication, it shows login dialogs and passes the
 * credentials back through TryUnprotectTarget. The count of failed tries is kept in
 * _unprotectTries across these callbacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JaldeMex.BrandIdentity.Controls.Extensions;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.TextScripting;
using Bellero.Logging.Services;
using Bellero.Modules.Download.Views;
using Bellero.UI.Shared.Common;
using Domain.Core.CodeGeneration;
using Domain.Core.Common;
using Domain.Core.DownloadManagement;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using Prism.Commands;
using Domain.Core;
using Domain.Core.PropertySystem;
using TransferManagerInterface;
using CommunicationReturnStatus = Domain.Core.DownloadManagement.CommunicationReturnStatus;
using static Bellero.Shared.Extensions.StringExtensions;
using Bellero.Shared.Helpers;

namespace Bellero.Modules.Download.ViewModels
{
    /// <summary>
    /// Owns at most one DownloadController at a time, held in _controller; each transfer replaces
    /// it, and Dispose unhooks and disposes the current one.
    /// </summary>
    public class DownloadViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Paths relative to the application base directory whose signatures must verify before a
        /// transfer; IsTransferFileSigned skips any entry that does not exist on disk.
        /// </summary>
        private static readonly string[] FileListToCheckSignature = {"TransferManagerInterface.dll",
                                                                            @"TransferCore\TransferCore.dll",
                                                                            "TransferCoreDotNET.dll",
                                                                            "TransferManager_x64.dll",
                                                                            "TransferCoreDotNETInterface.dll",
                                                                            @"TransferCore\VjdTransferCore.dll",
                                                                            @"TransferCore\ftpclientlan.dll",
                                                                            @"TransferCore\ftpclientusbp.dll",
                                                                            @"TransferCore\TransferCore.dll"};

        /// <summary>
        /// DownloadManager is the localization key for dialog titles, IconButton and Help are
        /// application resource keys for the help button's style and brush, and TransferFolder is
        /// the subfolder appended to the build-files path.
        /// </summary>
        private const string DownloadManager = "DOWNLOAD_MANAGER";
        private const string IconButton = "IconButton";
        private const string Help = "Help";
        private const string TransferFolder = "Transfer";

        private bool _disposedValue;
        /// <summary>
        /// Counts failed login notifications from the controller: wrong user, wrong password and
        /// invalid security each add one, and the max-count notification resets it to zero before
        /// the value is passed to UnprotectTarget.
        /// </summary>
        private ushort _unprotectTries;

        private readonly IEventManager _eventManager;
        private readonly IDomainServiceProvider _domainServiceProvider;
        private readonly IMessageDialogService _messageService;
        private readonly IProgressService _progressService;
        private readonly IDialogService _dialogService;
        private readonly ISignatureValidator _signatureValidator;

        /// <summary>
        /// Null until the first transfer; built again by InitializeDownloadController on every
        /// transfer.
        /// </summary>
        private DownloadController _controller;
        private readonly IAppEnvService _appEnvService;

        /// <summary>
        /// Both providers are required; the UI provider is checked first, because it supplies the
        /// event manager, the command and the message service that InitializeEvents depends on.
        /// </summary>
        public DownloadViewModel([NotNull] IUIServiceProvider uiServiceProvider, [NotNull]IDomainServiceProvider domainServiceProvider)
        { 
            if (uiServiceProvider == null)
            {
                throw new ArgumentNullException(nameof(uiServiceProvider));
            }
            _eventManager = uiServiceProvider.Resolve<IEventManager>();
            IsTransferWithoutValidationEnabled = false;
            // The command must exist before InitializeEvents runs, because every subscription
            // there calls TransferCommand.RaiseCanExecuteChanged.
            TransferCommand = new DelegateCommand<object>(
            d => ExecuteMethod(), CanTransfer);

            _messageService = uiServiceProvider.Resolve<IMessageDialogService>();

            InitializeEvents();

            // The domain provider is null-checked only after the event subscriptions are made, so
            // a null domain provider throws after handlers have already been registered with the
            // event manager.
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));


            _progressService = uiServiceProvider.Resolve<IProgressService>();
            var licenseHandler = _domainServiceProvider.GetService<IVersionLicenseState>();
            _dialogService = uiServiceProvider.Resolve<IApplicationService>()?.DialogService;
            _appEnvService = domainServiceProvider.GetService<IAppEnvService>();
            _signatureValidator = domainServiceProvider.GetService<ISignatureValidator>();
        }

        #region Properties

        /// <summary>
        ///     Gets the transfer command.
        /// </summary>
        /// <value>
        ///     The transfer command.
        /// </value>
        public DelegateCommand<object> TransferCommand { get; }

        /// <summary>
        /// Get-only and assigned false in the constructor, so it stays false for the life of the
        /// instance.
        /// </summary>
        public bool IsTransferWithoutValidationEnabled { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes events.
        /// </summary>
        private void InitializeEvents()
        {
            // Project creation, project closing and script-processing changes all affect
            // CanTransfer's inputs, so each one asks the UI to query the command again.
            _eventManager.Subscribe<ProjectCreatedEventArgs>(_ => TransferCommand.RaiseCanExecuteChanged());
            _eventManager.Subscribe<ProjectClosedEventArgs>(_ =>
            {
                TransferCommand.RaiseCanExecuteChanged();
                // On close, the handlers on the current controller are detached, but the
                // controller itself is kept until Dispose.
                UnSubscribeEvents();
            });
            _eventManager.Subscribe<TextScriptProcessingStateChangedEventArgs>(_ => TransferCommand.RaiseCanExecuteChanged());
        }

        /// <summary>
        ///     Unsubscribe events.
        /// </summary>
        private void UnSubscribeEvents()
        {
            // Nothing to detach before the first transfer, when no controller has been created
            // yet.
            if (_controller is null) return;
            _controller.RuntimeDataDecisionRequired -= OnRuntimeDataDecisionRequired;
            _controller.AuthenticationNotificationInvalidSecurity -= OnAuthenticationNotificationInvalidSecurity;
            _controller.AuthenticationNotificationMaxCount -= OnAuthenticationNotificationMaxCount;
            _controller.AuthenticationNotificationWrongPass -= OnAuthenticationNotificationWrongPass;
            _controller.AuthenticationNotificationWrongUser -= OnAuthenticationNotificationWrongUser;
            _controller.AuthenticationRequired -= OnAuthenticationRequired;
        }

        /// <summary>
        ///     Determines whether this project can be transferred.
        /// </summary>
        /// <param name="o">Transfer button classification</param>
        /// <returns>
        ///     <c>true</c> if this project can be transferred; otherwise, <c>false</c>.
        /// </returns>
        private bool CanTransfer(object o)
        {
            // The cheap local checks come first, so the download service is only queried when a
            // project store is open and no text script is being processed.
            if (!IsStoreOpened()) return false;

            if (TextScriptProcessingStatus.IsProcessingScript) return false;

            try
            {
                // Blocks the calling thread until the download service's asynchronous CanTransfer
                // completes, because command can-execute checks must answer synchronously.
                return _domainServiceProvider.GetService<IDownloadService>().CanTransfer().ConfigureAwait(true).GetAwaiter().GetResult();
            }
            catch
            {
                // An exception raised while the project is closing is treated as "cannot
                // transfer"; with the store still open, the exception is rethrown to the caller.
                if(!IsStoreOpened())
                {
                    return false;
                }

                throw;
            }
        }

        /// <summary>
        ///     Executes the transfer method asynchronously.
        /// </summary>
        private Task ExecuteMethod()
        {
            return Transfer();
        }

        /// <summary>
        ///     Transfers the project.
        /// </summary>
        private async Task Transfer()
        {
            // The save must succeed before anything else happens; a false result from the save
            // task ends the transfer with no further checks and no garbage collection.
            if (!(await SaveOnBeforeTransfer().ConfigureAwait(true)))
                return;

            // The finally block covers every path after a successful save, including an early
            // return on a signature failure or a declined Ethernet confirmation.
            try
            {
                // When a signature fails, the application is shut down, so no controller is
                // created.
                if (!ValidateSignatureAndShowDialogIfRequired())
                    return;

                // Builds a new controller and reads the target settings before the transfer type
                // is known, since TargetTransferType is filled in here.
                await InitializeDownloadController().ConfigureAwait(true);

                // Only Ethernet targets need the user's confirmation; a "No" answer ends the
                // transfer before any progress UI is shown.
                if (_controller.TargetTransferType == TransferTypes.Ethernet && !IsTransferEthernetType())
                    return;

                // Progress is started here but ended here only in the catch blocks below; the
                // success path leaves ending it to code outside this method.
                _progressService.StartProgress(LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "PREPARE_DOWNLOAD"), false, true, true);
                _progressService.UpdateProgressMessage(LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_VALIDATING"));

                try
                {
                    // Start may raise the runtime-data and authentication events handled further
                    // down, while it is being awaited.
                    await _controller.Start().ConfigureAwait(true);
                }
                catch (CodeGenerationException codeGenerationException)
                {
                    _progressService?.EndProgress();
                    LogService.LogError("ERROR!\tAction: Transfer Project, CodeGenerationException Details: " + LogService.GetExceptionMessage(codeGenerationException));
                    ShowMessage(codeGenerationException);
                }
                catch (Exception exception)
                {
                    _progressService?.EndProgress();
                    LogService.LogError("ERROR!\tAction: Transfer Project, Exception Details: " + LogService.GetExceptionMessage(exception));
                    // A CodeGenerationException wrapped as the inner exception still gets the
                    // screen-specific message; any other exception gets the generic one.
                    var e = exception.InnerException as CodeGenerationException;
                    if (e != null)
                    {
                        ShowMessage(e);
                    }
                    else
                    {
                        ShowMessage(exception);
                    }
                }
            }
            finally
            {
                // Runs after both success and failure, once the save has passed.
                MemoryHelper.PerformGarbageCollection();
            }
        }

        /// <summary>
        /// Checks the signatures of the transfer files; if any is not trusted,
        /// shows an error message and shuts the application down.
        /// </summary>
        /// <returns>Returns if file signature is verrified</returns>
        private bool ValidateSignatureAndShowDialogIfRequired()
        {
            // When every signature check passes, the method returns at once and no dialog is
            // shown.
            if (IsTransferFileSigned()) return true;
            _messageService.ShowMessageDialog(MessageDialogInfo.CreateWithLocalization(
                "MSG_INVALID_SIGNATURE_OPERATION_EXIT", 
                "MSG_ERROR", 
                MessageDialogImage.Error,
                MessageDialogButtonGroup.OK,
                "Bellero.Main.Localization"), new MessageDialogOptions());
            
            // Shuts the application down after the user closes the error dialog; false is still
            // returned so that Transfer stops at once.
            Application.Current.Shutdown();
            return false;
        }

        /// <summary>
        /// Verrifies every file signature in FileListToCheckSignature
        /// if cerification function throws exception is no need for further chceck
        /// and returns false. If at least one file signature is not trusted that method 
        /// also return false.
        /// </summary>
        /// <returns><c>true</c> if every existing file has a trusted signature; otherwise, <c>false</c>.</returns>
        private bool IsTransferFileSigned()
        {
            foreach (var file in FileListToCheckSignature)
            {
                // Relative entries, including those in the TransferCore subfolder, are resolved
                // against the application's base directory, not the working directory.
                var fullFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

                // A missing file is not counted as a failure, so with none of the files present
                // the method returns true.
                if (!File.Exists(fullFilePath)) continue;

                try
                {
                    var verificationSucceeded = _signatureValidator.VerifySignature(fullFilePath);
                    if (!verificationSucceeded) return false;
                }
                catch (Exception)
                {
                    // An exception from the validator is treated like a failed verification, and
                    // the remaining files are not checked.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Shows the error message.
        /// </summary>
        private void ShowMessage(Exception ex)
        {
            var codeGenerationException = ex as CodeGenerationException;
            // For a code-generation failure, the message template receives the screen id, the
            // screen name and the log location in that order; for any other error it receives only
            // the log location.
            var message = codeGenerationException != null ?
                                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_SCREEN_ERROR_TRANSFER_SIMULATE"), 
                                    codeGenerationException.ScreenId, codeGenerationException.ScreenName, LogService.GetLogLocation()) :
                                    string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_UNEXPECTED_ERROR_TRANSFER_SIMULATE"),
                                    LogService.GetLogLocation());
            var messgeDialogInfo = new MessageDialogInfo
            {
                Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "MSG_CAP_FAILED_TRANSFER_SIMULATE"),
                Message = message,
                DialogButtons = MessageDialogButtonGroup.OK,
                Image = MessageDialogImage.Error
            };
            _messageService.ShowMessageDialog(messgeDialogInfo);
        }

        private async Task<bool> SaveOnBeforeTransfer()
        {
            // IsSaveOnTransfer marks the request as coming from a transfer; subscribers to the
            // published event supply the SaveTask that is awaited below.
            var e = new SaveRequestEventArgs
            {
                IsSaveOnTransfer = true
            };
            _eventManager.Publish(e);
            // Whatever subscriber set SaveTask decides whether the transfer goes on.
            return await e.SaveTask.ConfigureAwait(true);
        }

        /// <summary>
        ///     Initializes the download controller.
        /// </summary>
        /// <returns>Awaitable task for initialization</returns>
        private async Task InitializeDownloadController()
        {
            var appEnvService = _domainServiceProvider.GetService<IAppEnvService>();
            var target = await _domainServiceProvider.GetService<ITargetService>().GetCurrentTargetAsync().ConfigureAwait(true);
            // A new controller is built on every call; the field is replaced, and the old instance
            // is not unsubscribed or disposed here.
            _controller = new DownloadController(_domainServiceProvider, _messageService, _progressService);
            // Events are hooked before the target properties are set, so the controller can raise
            // callbacks as soon as Start is called.
            SubscribeEvents(_controller);
            _controller.TargetName = target.Model;
            // Missing target settings become empty strings instead of nulls, for example no
            // "Transfer.IpAddress" entry gives an empty IP address.
            _controller.TargetIpAddress = target.GetValueOrDefault("Transfer.IpAddress", string.Empty);
            _controller.TargetBuildPath = Path.Combine(appEnvService.CurrentBuildFilesPath, TransferFolder);
            // An empty or unparseable "Transfer.Type" value falls back to Ethernet, so a target
            // with no type setting still gets the Ethernet confirmation.
            _controller.TargetTransferType = target.GetValueOrDefault("Transfer.Type", string.Empty).TryParseToEnumOrDefault(TransferTypes.Ethernet);
            _controller.TargetTransferPath = target.GetValueOrDefault("Transfer.Path", string.Empty);
        }

        /// <summary>
        /// Ask if user understood the system. Only for Ethernet type.
        /// </summary>
        /// <returns>User answer</returns>
        private bool IsTransferEthernetType()
        {
            // Non-Ethernet targets return false; Transfer only calls this method after it has
            // checked for Ethernet itself.
            if (_controller.TargetTransferType != TransferTypes.Ethernet)
                return false;

            var button = new Button
            {
                Style = Application.Current.Resources[IconButton] as Style,
                BorderBrush = Application.Current.Resources[Help] as VisualBrush,
                ToolTip = GetFormattedLocalizedText("Bellero.Main.Localization", "MSG_TRANSFER_HELP")
            };
            // The help button opens the transfer help from inside the dialog; the handler is
            // removed again right after the dialog closes, so the button holds no reference to
            // this handler afterwards.
            button.Click += NavigateToHelp;
            var messageDialogInfo = new MessageDialogInfo
            {
                Caption = GetFormattedLocalizedText("Bellero.Main.Localization", "MSG_TRANSFER_CONFIRM"),
                Title = GetFormattedLocalizedText("Bellero.Main.Localization", "MSG_CONFIRMATION_LABEL"),
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.No,
                Image = MessageDialogImage.Warning
            };
            var result =
                _messageService.ShowMessageDialog(messageDialogInfo, new MessageDialogOptions { ExtendedCommands = button });
            button.Click -= NavigateToHelp;
            // Any answer other than an explicit No, including a value the dialog returns when it
            // is dismissed, counts as confirmation; No is also the default button.
            return result != MessageDialogResult.No;
        }

        private static void NavigateToHelp(object sender, RoutedEventArgs e)
        {
            Bellero.Infrastructure.Helpers.HelperFile.LaunchTransferHelpPath();
        }

        /// <summary>
        ///     Subscribes the events.
        /// </summary>
        /// <param name="controller">The controller.</param>
        private void SubscribeEvents(DownloadController controller)
        {
            controller.RuntimeDataDecisionRequired += OnRuntimeDataDecisionRequired;
            controller.AuthenticationNotificationInvalidSecurity += OnAuthenticationNotificationInvalidSecurity;
            controller.AuthenticationNotificationMaxCount += OnAuthenticationNotificationMaxCount;
            controller.AuthenticationNotificationWrongPass += OnAuthenticationNotificationWrongPass;
            controller.AuthenticationNotificationWrongUser += OnAuthenticationNotificationWrongUser;
            controller.AuthenticationRequired += OnAuthenticationRequired;
        }

        private void OnRuntimeDataDecisionRequired(object sender, DataEventArgs e)
        {
            // A fresh view model is used for each decision, and the group dictionary built below
            // hands its sets this same runtimeVm.
            var runtimeVm = new RuntimeDataManagementViewModel();
            var keepClearData = new Dictionary<string, string>();
            // When the event carries no list of CommunicationInformation, the dialog opens with
            // the view model's default groups, and nothing below changes them.
            if (e.EventDataObject is List<CommunicationInformation> lastUpdateCommunicationInformationVm)
            {
                // Each call creates new group objects, so the visibility and selection flags set
                // below never carry over from an earlier transfer.
                var runtimeDataGroups = GetRuntimeDataGroups(runtimeVm);
                var groupedData = new Dictionary<string, RunTimeDataGroup>();
                foreach (var lastUpdateCommunicationInformation in lastUpdateCommunicationInformationVm)
                {
                    SelectRuntimeDataGroup(lastUpdateCommunicationInformation, runtimeDataGroups, groupedData);
                }

                // The default groups are replaced by the merged groups; only groups named in the
                // device's report are shown.
                runtimeVm.AllGroups.Clear();
                foreach (var runTimeDataGroup in groupedData.Values)
                {
                    // Sets that share a header are sorted by their GroupName, for example Alarm,
                    // DataLogging, OperationLog inside the data-value group.
                    runTimeDataGroup.Items = runTimeDataGroup.Items.OrderBy(item => item.GroupName).ToList();
                }

                runtimeVm.AllGroups.AddRange(groupedData.Values);
                // The Keep-all and Clear-all checkboxes must be set after the groups are final,
                // because they are computed from every set.
                UpdateKeepAndClearAllCheckedStatus(runtimeVm);
            }

            var options = new DialogOptions
            {
                DialogTitle = GetFormattedLocalizedText("Bellero.Download.Localization", DownloadManager),
                ResizeMode = ResizeMode.NoResize
            };

            var newView = new RuntimeDataManagementView();

            var dialogInfo = new DialogViewInfo(newView, runtimeVm, options);

            // Blocks until the user closes the dialog; blur is switched back on for the main
            // window when it returns.
            DialogContext result = _dialogService.ShowDialog(dialogInfo, Application.Current.MainWindow);
            Application.Current.MainWindow.SetEnableBlur(true);
            // When the dialog is cancelled or closed, e.DataCollection is left unset.
            if (result == null || result.DialogResult != true)
            {
                return;
            }

            // No Keep/Clear for all Ethernet Data
            if (runtimeVm.RtData == RuntimeDataManagement.REFRESH_ALL) { return; }

            // Only sets where the user chose Keep or Clear take part; sets with neither choice are
            // absent from the result.
            var runtimeDataSets = runtimeVm.AllGroups.SelectMany(data => data.Items.Where(set => (set.IsKeepSelected || set.IsClearSelected))).ToList();
            // Keyed by the set's GroupName, which GetRuntimeDataGroups fills with the
            // InformationData name, for example "DataLogging", so the lookup by RuntimeData name
            // below matches on the same text.
            var runtimeVmProps = runtimeDataSets.ToDictionary(s => s.GroupName);

            // A set whose Keep is selected maps to "Keep"; any other selected set, meaning Clear,
            // maps to "Overwrite".
            string GetKeepOrOverwrite(bool runtimeVmProp) => runtimeVmProp ? "Keep" : "Overwrite";

            foreach (RuntimeData runtimeVmProp in Enum.GetValues(typeof(RuntimeData)))
            {
                // Keep user management by defualt if there was no record to keep (all at once)
                if (!_controller.IsProjectIdDifferent && !runtimeVmProps.ContainsKey(InformationData.UserManagement.ToString()) && !keepClearData.ContainsKey(InformationData.UserManagement.ToString()))
                {
                    keepClearData.Add(InformationData.UserManagement.ToString(), GetKeepOrOverwrite(true));
                }

                // For example, a DataLogging set with Clear selected adds the entry "DataLogging"
                // = "Overwrite".
                if (runtimeVmProps.TryGetValue(runtimeVmProp.ToString(), out RunTimeDataSets runtimeData))
                {
                    keepClearData.Add(runtimeVmProp.ToString(), GetKeepOrOverwrite(runtimeData.IsKeepSelected));
                }
            }

            // Handing the dictionary back through the event is how the controller receives the
            // user's choices.
            e.DataCollection = keepClearData;
        }

        /// <summary>
        /// Update the overall selected sets (Checkbox for ALL =>
        /// (True) All groups have selected sets.
        ///  False / Null => some or no sets are selected)
        /// </summary>
        /// <param name="runtimeVm">The runtime vm.</param>
        private static void UpdateKeepAndClearAllCheckedStatus(RuntimeDataManagementViewModel runtimeVm)
        {
            // Flattens every set of every group, so the counts cover all groups together.
            var allsets = runtimeVm.AllGroups.SelectMany(group => group.Items).ToList();
            int count = allsets.Count;

            // Update Keep All sets selected flag
            int keepCount = allsets.Count(item => item.IsKeepSelected);
            // With no sets at all, both counts equal zero and both checkboxes become true.
            if (keepCount == count)
            {
                runtimeVm.KeepAllChecked = true;
            }
            else
            {
                // For example, with 3 sets: Keep on all 3 gives true, on none gives false, and on
                // 1 or 2 gives null, the indeterminate state.
                runtimeVm.KeepAllChecked = (keepCount == 0) ? false : (bool?)null;
            }

            // Update Clear All sets selected flag
            int clearCount = allsets.Count(item => item.IsClearSelected);
            if (clearCount == count)
            {
                runtimeVm.ClearAllChecked = true;
            }
            else
            {
                runtimeVm.ClearAllChecked = (clearCount == 0) ? false : (bool?)null;
            }
        }

        /// <summary>
        /// Selects the runtime data group.
        /// </summary>
        /// <param name="lastUpdateCommunicationInformation">The last update communication information.</param>
        /// <param name="runtimeDataGroups">The runtime data groups.</param>
        /// <param name="groupedData">The grouped data.</param>
        private static void SelectRuntimeDataGroup(CommunicationInformation lastUpdateCommunicationInformation,
                                            Dictionary<string, RunTimeDataGroup> runtimeDataGroups, Dictionary<string, RunTimeDataGroup> groupedData)
        {
            // When the status's string form is itself a group key, that single group is shown with
            // Keep preselected, and the Informations list is not read.
            if (runtimeDataGroups.TryGetValue(lastUpdateCommunicationInformation.Status.ConvertToString(), out RunTimeDataGroup runTimeDataGroup))
            {
                // Each group built by GetRuntimeDataGroups holds exactly one set, so Items[0] is
                // that set.
                runTimeDataGroup.Items[0].IsVisible = true;
                runTimeDataGroup.Items[0].IsKeepSelected = true;
                runTimeDataGroup.Items[0].IsKeepEnabled = true;
                runTimeDataGroup.Items[0].IsClearSelected = false;
                runTimeDataGroup.Items[0].IsClearEnabled = true;
                GroupRuntimeData(groupedData, runTimeDataGroup);
                return;
            }
            foreach (var dataObjectToDisplay in lastUpdateCommunicationInformation.Informations)
            {
                // Every name in Informations must be a key of runtimeDataGroups; the indexer
                // throws KeyNotFoundException for any other name.
                var dataGroup = runtimeDataGroups[dataObjectToDisplay];
                dataGroup.Items[0].IsVisible = true;
                // ApplicationModified preselects and enables Keep, ApplicationMissing preselects
                // Clear, and any other status leaves both unchecked with Keep disabled; Clear is
                // always enabled.
                dataGroup.Items[0].IsKeepSelected = (lastUpdateCommunicationInformation.Status == CommunicationReturnStatus.ApplicationModified);
                dataGroup.Items[0].IsKeepEnabled = (lastUpdateCommunicationInformation.Status == CommunicationReturnStatus.ApplicationModified);
                dataGroup.Items[0].IsClearSelected = (lastUpdateCommunicationInformation.Status == CommunicationReturnStatus.ApplicationMissing);
                dataGroup.Items[0].IsClearEnabled = true;
                GroupRuntimeData(groupedData, dataGroup);
            }
        }

        /// <summary>
        /// Groups the runtime data.
        /// </summary>
        /// <param name="groupedData">The grouped data.</param>
        /// <param name="runTimeDataGroup">The run time data group.</param>
        private static void GroupRuntimeData(Dictionary<string, RunTimeDataGroup> groupedData,
                                            RunTimeDataGroup runTimeDataGroup)
        {
            // Groups merge on their localized header, so DataLogging, Alarm and OperationLog,
            // which share one header text, end up in a single displayed group.
            if (!groupedData.TryGetValue(runTimeDataGroup.GroupName, out RunTimeDataGroup existingRunTimeDataGroup))
            {
                existingRunTimeDataGroup = new RunTimeDataGroup();
                // The first group seen for a header is stored as it is and becomes the target for
                // later sets with that header.
                groupedData.Add(runTimeDataGroup.GroupName, runTimeDataGroup);
            }

            // When the header was already present, the incoming group's sets are appended to the
            // stored group.
            existingRunTimeDataGroup.Items.AddRange(runTimeDataGroup.Items);
        }

        /// <summary>
        /// Occurs when [authentication notification invalid security].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataEventArgs"/> instance containing the event data.</param>
        private void OnAuthenticationNotificationInvalidSecurity(object sender, DataEventArgs e)
        {
            ShowDownloadErrorMessage(e);
        }

        /// <summary>
        /// Occurs when [authentication notification max count].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataEventArgs"/> instance containing the event data.</param>
        private void OnAuthenticationNotificationMaxCount(object sender, DataEventArgs e)
        {
            // The notification is shown first and the counter reset after, so the login dialog
            // that follows starts a new round of tries from zero.
            ShowMessageDialogInfo(e);
            // Reset to zero only here.
            _unprotectTries = 0;
            var options = new DialogOptions
            {
                ResizeMode = ResizeMode.NoResize
            };

            DialogContext result = _dialogService.ShowDialog(DownloadScreenController.Instance.AuthenticationViewModelCompositionKey, Application.Current.MainWindow, options);
            // NewValue carries the log-on-required flag and OldValue the legacy-mode flag, both as
            // text the extension parses.
            e.NewValue.TryParseToBoolean(out bool logOnRequired);
            e.OldValue.TryParseToBoolean(out bool runningLegacy);

            // The credentials are passed on only when the dialog was accepted and returned an
            // AuthenticationDialogContext.
            if (result.DialogResult.HasValue)
            {
                if (result.DialogResult.Value)
                {
                    if (result is AuthenticationDialogContext context)
                        TryUnprotectTarget(context.UserName, context.Password, logOnRequired, _unprotectTries,
                            runningLegacy, SecurityVersions.Unlimited);
                }
            }
        }

        /// <summary>
        /// Occurs when [authentication required].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataEventArgs"/> instance containing the event data.</param>
        private void OnAuthenticationRequired(object sender, DataEventArgs e)
        {
            // The dialog is shown only when NewValue parses as a boolean; that same value marks
            // the user name as required and is passed on as logOnRequired.
            if (e.NewValue.TryParseToBoolean(out bool isUserNameRequired))
            {
                var options = new DialogOptions
                {
                    DialogTitle = GetFormattedLocalizedText("Bellero.Download.Localization", DownloadManager),
                    ResizeMode = ResizeMode.NoResize
                };

                var view = new AuthenticationView();

                var viewModel = new AuthenticationViewModel {IsUserNameRequired = isUserNameRequired };

                var dialogInfo = new DialogViewInfo(view, viewModel, options);

                var result = _dialogService.ShowDialog(dialogInfo, Application.Current.MainWindow);
                Application.Current.MainWindow.SetEnableBlur(true);
                // The same NewValue parsed again, now as the log-on flag for UnprotectTarget.
                e.NewValue.TryParseToBoolean(out bool logOnRequired);
                e.OldValue.TryParseToBoolean(out bool runningLegacy);

                if (result.DialogResult.HasValue)
                {
                    if (result.DialogResult.Value)
                    {
                        if (result is AuthenticationDialogContext authenticationDialogContext)
                            TryUnprotectTarget(authenticationDialogContext.UserName,
                                authenticationDialogContext.Password, logOnRequired, _unprotectTries,
                                runningLegacy, SecurityVersions.Unlimited);
                    }
                }
            }
        }

        /// <summary>
        /// Tries the unprotect target.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <param name="logOnRequired">if set to <c>true</c> [log on required].</param>
        /// <param name="tries">The tries.</param>
        /// <param name="runningLegacy">if set to <c>true</c> [running legacy].</param>
        /// <param name="securityVersionCheck">The security version to check.</param>
        public bool TryUnprotectTarget(string userName, SecureString password, bool logOnRequired, ushort tries,
            bool runningLegacy, SecurityVersions securityVersionCheck)
        {
            // Requires a controller, so it can only be used once a transfer has created one; the
            // failed-try count travels with the credentials.
            return _controller.UnprotectTarget(userName, password, logOnRequired, tries, runningLegacy, securityVersionCheck);
        }

        /// <summary>
        /// Occurs when [authentication notification wrong pass].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataEventArgs"/> instance containing the event data.</param>
        private void OnAuthenticationNotificationWrongPass(object sender, DataEventArgs e)
        {
            ShowDownloadErrorMessage(e);
        }

        private void ShowDownloadErrorMessage(DataEventArgs e)
        {
            ShowMessageDialogInfo(e);
            // Counts one more failed try for the next UnprotectTarget call.
            _unprotectTries++;
        }

        /// <summary>
        /// Occurs when [authentication notification wrong user].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataEventArgs"/> instance containing the event data.</param>
        private void OnAuthenticationNotificationWrongUser(object sender, DataEventArgs e)
        {
            ShowMessageDialogInfo(e);
            _unprotectTries++;
        }

        /// <summary>
        /// Shows the message dialog information.
        /// </summary>
        /// <param name="e">The <see cref="DataEventArgs" /> instance containing the event data.</param>
        private void ShowMessageDialogInfo(DataEventArgs e)
        {
            // The event's NewValue is shown as the message text under the localized
            // download-manager title.
            var messgeDialogInfo = new MessageDialogInfo
            {
                Message = e.NewValue,
                Title = GetFormattedLocalizedText("Bellero.Download.Localization", DownloadManager),
                Image = MessageDialogImage.Error
            };
            _messageService.ShowMessageDialog(messgeDialogInfo, new MessageDialogOptions());
        }

        private static string GetFormattedLocalizedText(string assemblyLocalization, string key)
        {
            return LocalizationTextProvider.Default.GetLocalizedText(assemblyLocalization, key);
        }

        private bool IsStoreOpened()
        {
            // A store counts as open only when a project id exists and the environment reports
            // that project's store as open; with no project id the check stops there.
            var projectId = _appEnvService.CurrentProjectId;
            return projectId.HasValue && _appEnvService.IsStoreOpened(new StoreInfo { StoreId = projectId.Value, StoreType = StoreType.Project });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeat calls to Dispose harmless.
            if (_disposedValue)
                return;

            // The controller is touched only on an explicit Dispose; from the finalizer, disposing
            // is false, so this block is skipped.
            if (disposing && _controller != null)
            {
                UnSubscribeEvents();
                _controller.Dispose();
                _controller = null;
            }

            _disposedValue = true;
        }
        #endregion

        #region RunTime Data

        /// <summary>
        /// Runs only when Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~DownloadViewModel()
        {
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// The dictionary is keyed by InformationData names. Each group holds one set whose
        /// GroupName is that same name, while the group's own GroupName is a localized header (user
        /// management, data value or configuration value) that GroupRuntimeData uses for merging.
        /// </summary>
        private static Dictionary<string, RunTimeDataGroup> GetRuntimeDataGroups(RuntimeDataManagementViewModel runtimeVm)
        {
            // The label is CLEAR for the logging, alarm, operation-log and local-storage sets, and
            // OVERWRITE for user management and the two Ethernet settings.
            return  new Dictionary<string, RunTimeDataGroup>
            {
                {InformationData.UserManagement.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("PI_User_Management"),
                                GroupName = GetLocalizationText("TXT_USERMANAGEMENT_UNIVERSE"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("PI_User_Management"),
                                                                    GroupName = InformationData.UserManagement.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("OVERWRITE")
                                                                    }}
                            }
                },
                {InformationData.DataLogging.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("TXT_LoggingData"),
                                GroupName = GetLocalizationText("TXT_Data_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("TXT_LoggingData"),
                                                                    GroupName = InformationData.DataLogging.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("CLEAR")
                                                                    }}
                            }
                },
                {InformationData.Alarm.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("TXT_Alarm_Log_Data"),
                                GroupName = GetLocalizationText("TXT_Data_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("TXT_Alarm_Log_Data"),
                                                                    GroupName = InformationData.Alarm.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("CLEAR")
                                                                    }}
                            }
                },
                {InformationData.OperationLog.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("TXT_Operation_Log_Data"),
                                GroupName = GetLocalizationText("TXT_Data_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("TXT_Operation_Log_Data"),
                                                                    GroupName = InformationData.OperationLog.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("CLEAR")
                                                                    }}
                            }
                },
                {InformationData.Ethernet1.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("Ethernet1"),
                                GroupName = GetLocalizationText("TXT_Configuration_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("Ethernet1"),
                                                                    GroupName = InformationData.Ethernet1.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("OVERWRITE")
                                                                    }}
                            }
                },
                {InformationData.Ethernet2.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("Ethernet2"),
                                GroupName = GetLocalizationText("TXT_Configuration_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("Ethernet2"),
                                                                    GroupName = InformationData.Ethernet2.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("OVERWRITE")
                                                                    }}
                            }
                },
                {InformationData.KeepLocalStorage.ToString(),
                    new RunTimeDataGroup{
                                Name = GetLocalizationText("PI_LocalStorage"),
                                GroupName = GetLocalizationText("TXT_Configuration_Value_Header"),
                                Items = new List<RunTimeDataSets>{new RunTimeDataSets(runtimeVm)
                                                                    {
                                                                    Name = GetLocalizationText("PI_LocalStorage"),
                                                                    GroupName = InformationData.KeepLocalStorage.ToString(),
                                                                    ClearOrOverWriteText = GetLocalizationText("CLEAR")
                                                                    }}
                            }
                },
            };
        }

        /// <summary>
        /// Every runtime-data label is read from the download module's localization resources.
        /// </summary>
        private static string GetLocalizationText(string localizationKey)
        {
            return LocalizationTextProvider.Default.GetLocalizedText("Bellero.Download.Localization", localizationKey);
        }
    }
}
