/*
 * Drives a toolbar that links equipment to symbol files by importing them as variable folders,
 * either as a new link or as an update of an existing symbol folder. The equipment offered for a
 * new link is rebuilt from the driver and variable services at construction, on project creation
 * and on relevant object changes. Choosing an equipment cascades into its supported formats and
 * the add command's enabled state. Both commands end in AddOrUpdateSymbolLinkAsync, which shows a
 * system-mode or file dialog, confirms updates, checks the path length and hands off to
 * AddSymbolLinkAfterValidationAsync. That method asks for a password when the file is encrypted,
 * runs the import under a progress indicator, then refreshes the variable editor and reports the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using Bellero.Core;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Logging;
using Bellero.Modules.Variables.Views;
using Bellero.Shared.Extensions;
using Bellero.Shared.Interfaces;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.ImportExport;
using Domain.Core.PropertySystem;
using Domain.Core.SystemArchitecture;
using Domain.Core.VariableManagement;
using Prism.Ioc;
using SymbolSharing.SymbolSharingModule;
using Exception = System.Exception;
using Equipment = Domain.Core.SystemArchitecture.Equipment;

namespace Bellero.Modules.Variables.ViewModels.Symbol
{
    internal class SymbolLinkToolBarViewModel : BindableBase
    {
        /// <summary>
        /// Matched against a format's FileOpenFilterText in IsEquipmentSupportSystemMode to let the
        /// one equipment named by ZallanexModBusEquipment use the system-mode dialog.
        /// </summary>
        public const string MachineExpertFile = "SoMachine Basic File only MODBUS";
        /// <summary>
        /// Compared with Equipment.InternalName, not the display Name, in
        /// IsEquipmentSupportSystemMode.
        /// </summary>
        public const string ZallanexModBusEquipment = "ZallanexModbusTCPEquipment";
        private readonly IProgressService _progressService;
        private readonly IDialogService _dialogService;
        private readonly IUIServiceProvider _uiServiceProvider;
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly IMessageDialogService _messageDialogService;
        private readonly IApplicationService _applicationService;
        private Equipment _selectedEquipment;
        private SymbolFileInformation _selectedFormat;
        private IList<Equipment> _equipmentList;
        private IList<SymbolFileInformation> _formatList;
        /// <summary>
        /// Mode flag set only by InitializeSymbolLink; it feeds IsSymbolLinkEnabled and makes
        /// OnFolderSelectionChanged skip its update check.
        /// </summary>
        private bool _isSymbolLink;
        private bool _isSymbolUpdateEnabled;
        /// <summary>
        /// Set by InitializeSymbolLink; CanUpdateLinkAsync and UpdateSymbolLinkExecuteAsync read
        /// its children, so both need that call first.
        /// </summary>
        private VariableExplorerItemViewModel _variableExplorerItemViewModel;
        /// <summary>
        /// Refreshed after every import so the editor shows the folders and variables the import
        /// created or overwrote.
        /// </summary>
        private readonly VariableEditorViewModel _variableEditorViewModel;

        /// <summary>
        /// Each of these service properties is resolved on every access with a fresh StoreInfo, so
        /// calls follow whichever project is open and throw when none is.
        /// </summary>
        private IVariableService VariableService => _serviceClientFactory.GetInstance<IVariableService>(StoreInfo);

        private IDriverService DriverService => _serviceClientFactory.GetInstance<IDriverService>(StoreInfo);

        private IAppEnvService AppEnvService => _serviceClientFactory.GetInstance<IAppEnvService>(StoreInfo);

        public SymbolLinkToolBarViewModel(IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider;
            _serviceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();
            _progressService = uiServiceProvider.Resolve<IProgressService>();
            _dialogService = uiServiceProvider.Resolve<IDialogService>();
            _messageDialogService = uiServiceProvider.Resolve<IMessageDialogService>();
            _applicationService = uiServiceProvider.Resolve<IApplicationService>();
            var eventManager = uiServiceProvider.Resolve<IDomainServiceProvider>()
                .GetService<IEventManager>();
            eventManager.Subscribe<ObjectModifiedEventArgs>(OnObjectModified);

            AddLinkCommand = new DelegateCommand(_ => AddSymbolLinkExecuteAsync(), CanAddLink);
            UpdateLinkCommand = new DelegateCommand(_ => UpdateSymbolLinkExecuteAsync());
            eventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreated);
            _variableEditorViewModel = (VariableEditorViewModel)uiServiceProvider.Resolve<object>("VariableEditorViewModel");
            // Reading AppEnvService goes through StoreInfo, so building this view model throws
            // InvalidOperationException when no project is open.
            SymbolLinkHelper.SetModuleFolderPath(Path.Combine(AppEnvService.BelleRoDataPath, "SymbolBrick"));
            // Started without awaiting, so the constructor returns before the equipment list is
            // filled.
            RevalidateCanAddSymbolFolderAsync();
        }

        public bool IsSymbolLinkEnabled
        {
            // Needs both the symbol-link mode and at least one equipment without an existing
            // folder; its change is raised by hand because the property has no setter.
            get { return _equipmentList.Count > 0 && _isSymbolLink; }
        }

        public bool IsSymbolUpdateEnabled
        {
            get { return _isSymbolUpdateEnabled; }

            set { SetProperty(ref _isSymbolUpdateEnabled, value); }
        }

        private static string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "IMPORT_FILEDLG_CAPTION");

        /// <summary>
        /// Built anew on each read from the current project id, so it never holds on to a project
        /// that has since been closed.
        /// </summary>
        public StoreInfo StoreInfo
        {
            get
            {
                var projectId = _uiServiceProvider.Resolve<IDomainServiceProvider>().
                    GetService<IAppEnvService>().CurrentProjectId;

                if (!projectId.HasValue)
                {
                    throw new InvalidOperationException("Project not opened.");
                }    

                return new StoreInfo
                {
                    StoreType = StoreType.Project,
                    StoreId = projectId.Value
                };
            }
        }

        public DelegateCommand AddLinkCommand { get; }
        public DelegateCommand UpdateLinkCommand { get; }

        

        public IList<Equipment> EquipmentList
        {
            get { return _equipmentList; }
            // Selecting the first entry cascades: SelectedEquipment reloads FormatList, which
            // selects its first format, which re-evaluates AddLinkCommand.
            private set
            {
                SetProperty(ref _equipmentList, value);
                SelectedEquipment = _equipmentList.FirstOrDefault();
            }
        }
        public Equipment SelectedEquipment
        {
            get { return _selectedEquipment; }
            set
            {
                // SetProperty returns false when the same equipment is assigned again, so the
                // format list is reloaded only on a real change.
                if (!SetProperty(ref _selectedEquipment, value))
                {
                    return;
                }

                FormatList = SymbolLinkHelper.GetSupportedSymbolFormats(_selectedEquipment, AppEnvService.BelleRoDataPath).ToList();
            }
        }
        public IList<SymbolFileInformation> FormatList
        {
            get { return _formatList; }
            private set
            {
                SetProperty(ref _formatList, value);
                // An empty list yields a null SelectedFormat, which disables AddLinkCommand
                // through CanAddLink.
                SelectedFormat = _formatList.FirstOrDefault();
            }
        }
        public SymbolFileInformation SelectedFormat
        {
            get { return _selectedFormat; }
            set
            {
                if (!SetProperty(ref _selectedFormat, value))
                {
                    return;
                }

                AddLinkCommand.InvalidateCanExecute();
            }
        }

        /// <summary>
        /// Binds the toolbar to an explorer item and mode, then computes the update state for the
        /// current selection.
        /// </summary>
        public async Task InitializeSymbolLink(bool isSymbolLink, VariableExplorerItemViewModel variableExplorerItemViewModel)
        {
            _variableExplorerItemViewModel = variableExplorerItemViewModel;
            // Removing before adding keeps one handler even when this method is called several
            // times for the same parent.
            variableExplorerItemViewModel.Parent.SelectedItems.CollectionChanged -= OnFolderSelectionChanged;
            variableExplorerItemViewModel.Parent.SelectedItems.CollectionChanged += OnFolderSelectionChanged;
            _isSymbolLink = isSymbolLink;
            // ConfigureAwait(true) resumes on the UI thread, where the property change
            // notifications are raised.
            IsSymbolUpdateEnabled = await CanUpdateLinkAsync().ConfigureAwait(true);
            OnPropertyChanged(nameof(IsSymbolLinkEnabled));
        }

        /// <summary>
        /// In symbol-link mode the update button state is left as computed by InitializeSymbolLink;
        /// otherwise each selection change recomputes it.
        /// </summary>
        private async void OnFolderSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isSymbolLink)
            {
                return;
            }

            IsSymbolUpdateEnabled = await CanUpdateLinkAsync().ConfigureAwait(true);
        }

        private async void OnProjectCreated(object a)
        {
            await RevalidateCanAddSymbolFolderAsync().ConfigureAwait(true);
        }

        /// <summary>
        /// Only changes to variable folders, PDO mappings or protocol objects can alter which
        /// equipment still lacks a symbol folder, so other changes are ignored.
        /// </summary>
        private async void OnObjectModified(ObjectModifiedEventArgs args)
        {
            if (args.ObjectTypes.Any(x => x == ObjectType.VariableFolder ||
                                          x == ObjectType.PdoMapping ||
                                          x == ObjectType.MphyProtocol))
            {
                await RevalidateCanAddSymbolFolderAsync().ConfigureAwait(true);
            }
        }

        private async Task RevalidateCanAddSymbolFolderAsync()
        {
            // Runs the refill on the dispatcher so EquipmentList and its cascade of property
            // changes are set on the UI thread.
            await Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                await FillEquipmentsAsync().ConfigureAwait(true);
                OnPropertyChanged(nameof(IsSymbolLinkEnabled));
            });
        }

        private bool CanAddLink(object arg)
        {
            return SelectedEquipment != null && SelectedFormat != null;
        }

        /// <summary>
        /// Yields true only when exactly one child of the first dataset symbol item is selected, it
        /// is a variable folder, and an equipment with the folder's name exists. A folder with no
        /// stored format passes; one with a stored format passes only if that equipment still
        /// supports a format with the same DisplayExtension. Two selected children return false.
        /// </summary>
        private async Task<bool> CanUpdateLinkAsync()
        {
            var symbolFolders = _variableExplorerItemViewModel.Children.FirstOrDefault(x => x is SymbolExplorerItem && ((SymbolExplorerItem)x).ObjectType == ObjectType.Dataset);

            if (symbolFolders == null || symbolFolders.Children.Count == 0)
            {
                return false;
            }    

            var selectedItems = symbolFolders.Children.Where(x => x.IsSelected).ToList();

            if (selectedItems.Count != 1)
            {
                return false;
            }

            var folder = selectedItems[0];
            var selectedSymbolFolder = folder as VariableFolderExplorerItem;

            if (selectedSymbolFolder == null)
            {
                return false;
            }

            // The symbol folder's name is used as the equipment name, the same pairing
            // FillEquipmentsAsync relies on when it hides equipment that already has a folder.
            var equipment = await DriverService.GetEquipmentByName(selectedSymbolFolder.FolderName).FirstOrDefaultAsync()
                .ConfigureAwait(true);

            if (equipment == null)
            {
                return false;
            }

            if (selectedSymbolFolder.SymbolFileFormat == null)
            {
                return true;
            }

            var supportedFormats = SymbolLinkHelper.GetSupportedSymbolFormats(equipment, AppEnvService.BelleRoDataPath).Any(x => x.DisplayExtension == selectedSymbolFolder.SymbolFileFormat);

            return supportedFormats;
        }

        private async Task AddSymbolLinkExecuteAsync()
        {
            await AddOrUpdateSymbolLinkAsync(SelectedEquipment, SelectedFormat, FormatList).ConfigureAwait(true);
        }

        /// <summary>
        /// Rebuilds the import inputs from the stored symbol folder: its equipment, its recorded
        /// format and its recorded source path.
        /// </summary>
        private async Task UpdateSymbolLinkExecuteAsync()
        {
            var symbolFolders = _variableExplorerItemViewModel.Children.FirstOrDefault(x => x is SymbolExplorerItem && ((SymbolExplorerItem)x).ObjectType == ObjectType.Dataset);

            // Takes the first selected child, whereas CanUpdateLinkAsync insists on exactly one
            // selection.
            var selectedSymbolFolder = symbolFolders?.Children.FirstOrDefault(x => x.IsSelected) as VariableFolderExplorerItem;

            if (selectedSymbolFolder == null)
            {
                return;
            }

            // Looks the folder up by name and IsSymbol in the variable service, because the stored
            // format and path live on the domain object, not on the explorer item.
            var symbolFolder = await VariableService.GetByFilterAsync<VariableFolder>(folder => folder.Name == selectedSymbolFolder.FolderName && folder.IsSymbol).FirstOrDefaultAsync()
                .ConfigureAwait(true);

            var equipment = await DriverService.GetEquipmentByName(symbolFolder.Name).FirstOrDefaultAsync()
                .ConfigureAwait(true);

            if (equipment == null)
            {
                return;
            }

            var formatList = SymbolLinkHelper.GetSupportedSymbolFormats(equipment, AppEnvService.BelleRoDataPath).ToList();

            // When a format was recorded, the list is narrowed to that format so the dialog starts
            // with it; with none recorded every supported format is offered.
            if (!string.IsNullOrEmpty(symbolFolder.SymbolFileFormat))
            {
                formatList = formatList.Where(x => x.DisplayExtension == symbolFolder.SymbolFileFormat).ToList();
            }

            // Passing true selects the update path: a confirmation prompt and
            // ImportOption.Overwrite later on.
            await AddOrUpdateSymbolLinkAsync(equipment, formatList.First(), formatList, symbolFolder.SymbolFilePath, true).ConfigureAwait(true);
        }

        async Task AddOrUpdateSymbolLinkAsync(
            Equipment equipment, 
            SymbolFileInformation fileFormat, 
            IList<SymbolFileInformation> formatList,
            string sourcePath=null,
            bool isSymbolUpdate = false)
        {
            if (equipment != null && fileFormat != null)
            {
                // Scan rate names are loaded first because both dialog variants take them as their
                // list of choices.
                var scanRates = await VariableService.GetByFilterAsync<ScanRate>()
                    .Select(x => x.Name).ToListAsync().ConfigureAwait(true);
                var importSymbolContext = GetSymbolImportSymbolDialogContext(equipment, fileFormat, formatList, sourcePath, scanRates);

                    // A null context is not treated as cancel here; it still ends with no import
                    // because SourceFileName then reads as null below.
                    if (importSymbolContext != null && !(importSymbolContext.DialogResult ?? false))
                    {
                    return;
                    }
                    if (isSymbolUpdate && ShowUpdateConfirmationDialog() != MessageDialogResult.Yes)
                    {
                        return;
                    }

                // CheckFilePathIsExceedingLimit returns true when the path is short enough, so the
                // import runs only for a non-empty path under the limit.
                if (!string.IsNullOrEmpty(importSymbolContext?.SourceFileName) && CheckFilePathIsExceedingLimit(importSymbolContext?.SourceFileName))
                {
                    await AddSymbolLinkAfterValidationAsync(importSymbolContext, equipment, isSymbolUpdate).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// Chooses the system-mode dialog when the application is in system mode and the equipment
        /// and format qualify; otherwise the ordinary file dialog.
        /// </summary>
        private ImportSymbolDialogContext GetSymbolImportSymbolDialogContext(Equipment equipment, SymbolFileInformation fileFormat, 
            IList<SymbolFileInformation> formatList, string sourcePath, List<string> scanRates)
        {
            ImportSymbolDialogContext importSymbolContext;
            if (_uiServiceProvider.Resolve<ISystemModeProperties>().IsSystemMode && IsEquipmentSupportSystemMode(equipment, fileFormat))
            {
                importSymbolContext = SystemModeUiHelper.ShowDialog(_uiServiceProvider, equipment, fileFormat, scanRates, sourcePath);
            }
            else
            {
                var importFileDialogParams = new SymbolImportFileDialogParams(formatList, scanRates)
                {
                    SelectedEquipment = equipment,

                    SelectedFileFormat = fileFormat
                };

                // A stored path splits at the first '/': "a/b/c" gives Source "a" and
                // SelectedContainer "b/c"; with no '/' the whole path becomes Source and no
                // container is set.
                if (!string.IsNullOrEmpty(sourcePath))
                {
                    var sourcePathParts = sourcePath.Split('/');
                    var containerSeparatorIndex = sourcePath.IndexOf('/');

                    if (containerSeparatorIndex != -1)
                    {
                        importFileDialogParams.SelectedContainer = sourcePath.Substring(containerSeparatorIndex + 1);
                    }

                    importFileDialogParams.Source = sourcePathParts[0];
                }

                importSymbolContext = ShowSymbolImportFileDialog(Title, importFileDialogParams);
            }

            return importSymbolContext;
        }

        private bool CheckFilePathIsExceedingLimit(string filePath)
        {
            // The check is strict: a 511-character path passes, a 512-character one shows the
            // FILE_IMPORT_FAILED notification and returns false.
            const int FilePathLimit = 512;
            if (filePath.Length < FilePathLimit)
            {
                return true;
            }

            _applicationService.StatusNotificationService.ShowNotification("FILE_IMPORT_FAILED");

            return false;
        }

        /// <summary>
        /// No is the default button, so dismissing the prompt without choosing does not overwrite
        /// the link.
        /// </summary>
        private MessageDialogResult ShowUpdateConfirmationDialog()
        {
            var messageDialogInfo = new MessageDialogInfo
            {
                Title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "MSG_SYMBOLUPDATE_LABEL"),
                Caption = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "MSG_CONFIRM_UPDATE_SYMBOL_LINK"),
                Image = MessageDialogImage.Question,
                DialogButtons = MessageDialogButtonGroup.YesNo,
                DefaultButton = MessageDialogResult.No
            };

            return _messageDialogService.ShowMessageDialog(messageDialogInfo);
        }

        private static bool IsEquipmentSupportSystemMode(Equipment equipment, SymbolFileInformation fileFormat)
        {
            // Equipment that SymbolLinkHelper does not mark as system-mode capable never gets the
            // system-mode dialog, whatever the format.
            if (!SymbolLinkHelper.IsSystemModeSupported(equipment))
            {
                return false;
            }

            // Once system mode is supported, any equipment other than ZallanexModBusEquipment
            // qualifies. That one equipment qualifies only when the chosen format's filter text
            // equals MachineExpertFile.
            return equipment.InternalName != ZallanexModBusEquipment || (equipment.InternalName == ZallanexModBusEquipment && fileFormat.FileOpenFilterText == MachineExpertFile);
        }

        /// <summary>
        /// Builds a fresh view and view model on each call; the as-cast yields null when the dialog
        /// returns anything other than an ImportSymbolDialogContext.
        /// </summary>
        public ImportSymbolDialogContext ShowSymbolImportFileDialog(string title, SymbolImportFileDialogParams importFileDialogParams)
        {
            var symbolViewModel = new ImportSymbolFileDialogViewModel(importFileDialogParams, _dialogService);
            var view = new ImportSymbolFileDialogView();
            var dialogViewInfo = new DialogViewInfo(view, symbolViewModel,
                    new DialogOptions()
                    {
                        DialogTitle = title,
                        ResizeMode = ResizeMode.NoResize
                    });
            return _dialogService.ShowDialog(dialogViewInfo, Application.Current.MainWindow) as ImportSymbolDialogContext;
        }

        private async Task AddSymbolLinkAfterValidationAsync(ImportSymbolDialogContext importSymbolContext, 
            Equipment equipment, bool isSymbolUpdate = false)
        {
            SecureString password = null;
            // The encryption check uses both the chosen file and format; for unencrypted files
            // password stays null.
            if (SymbolLinkHelper.IsSymbolFileEncrypted(importSymbolContext.SourceFileName, importSymbolContext.SelectedFormat))
            {
                var symbolPasswordDialogContext = ShowSymbolPasswordDialog();

                // A null or false result means the prompt was cancelled, and nothing is imported.
                if (symbolPasswordDialogContext.DialogResult == null || symbolPasswordDialogContext.DialogResult == false)
                {
                    return;
                }

                password = symbolPasswordDialogContext.Password;
            }

            // Progress reports from the import go through ImportExportReportProgress, which
            // updates the progress service opened below.
            var progress = new ProgressReporter(ImportExportReportProgress);
            var variableFileFormat = SymbolLinkHelper.GetSupportedSymbolFormats(equipment, AppEnvService.BelleRoDataPath).ToList();

            var symbolImportParams = new SymbolImportParams(importSymbolContext.SourceFileName, ImportFileType.Symbol, StoreInfo, progress)
            {
                EquipmentName = equipment.Name,

                FilterIndex = variableFileFormat.IndexOf(f => f.DisplayExtension == importSymbolContext.SelectedFormat.DisplayExtension),

                ScanRate = importSymbolContext.ScanRate,

                Password = password,

                SystemModeInfo = importSymbolContext.SystemModeInfo,

                IsSymbolUpdate = isSymbolUpdate,

                FileFormat = importSymbolContext.SelectedFormat.DisplayExtension,

                ImportOption = isSymbolUpdate ? ImportOption.Overwrite : ImportOption.ImportAsNew,

                SelectSymbolContainerCallback = SelectSymbolContainer,

                SelectedContainer = importSymbolContext.SelectedContainer
            };

            // The undo/redo stack is cleared before the import, so earlier edits in this project
            // cannot be undone across it.
            AppContextProvider.CurrentContext.ClearUndoRedoStack(StoreInfo);
            ImportResult importResult;

            // Disposing the handle closes the progress indicator before the editor refresh and the
            // summary dialog.
            using (ShowProgress("TXT_VARIABLE_IMPORT_PROGRESS_MESSAGE"))
            {
                importResult = await VariableService.Import(symbolImportParams).ConfigureAwait(true);
            }

            _variableEditorViewModel.Refresh();
            ShowImportResultDialog(importResult);

            // A failed import with an information key surfaces that key as a status notification;
            // the summary dialog only shows for successful imports.
            if (!importResult.Imported && !string.IsNullOrEmpty(importResult.InformationKey))
            {
                _applicationService.StatusNotificationService.ShowNotification(importResult.InformationKey);
            }
        }

        /// <summary>
        /// The title key is always localized; the message is localized only when localizeMessage is
        /// true, otherwise passed as given.
        /// </summary>
        private IDisposable ShowProgress(string titleKey, string message = null, bool localizeMessage = false)
        {
            return _progressService.StartProgress(
                VariableUiHelper.GetLocalizedText(titleKey),
                localizeMessage ? VariableUiHelper.GetLocalizedText(message) : message);
        }

        private void ShowImportResultDialog(ImportResult result)
        {
            // Nothing is shown for a failed import or an empty summary, and CanShowDialog gives
            // the summary view model a further veto.
            if (!result.Imported || !result.ImportSummary.Any())
            {
                return;
            }

            var model = new VariableImportMessageModel();
            var viewModel = new VariableImportMessageViewModel(model, result);

            if (viewModel.CanShowDialog())
            {
                var dialogViewInfo = new DialogViewInfo(
                    new VariableImportMessageView(),
                    viewModel,
                    new DialogOptions()
                    {
                        DialogTitle = $"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TBL_IMPORT_LABEL")} {LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_SUMMARY")}",
                        ShowOkButton = false,
                        ShowCancelButton = false,
                        ResizeMode = ResizeMode.NoResize
                    });

                _dialogService.ShowDialog(dialogViewInfo, Application.Current.MainWindow);
            }
        }

        private void ImportExportReportProgress(ProgressEventArgs progressEventArgs)
        {
            // The message is used as a localization key; when the lookup returns null the raw
            // message is shown instead.
            var localizedProgressMessage = (LocalizationTextProvider.Default.GetLocalizedText(
                    "Bellero.Variable.Localization", progressEventArgs.Message))
                ?? progressEventArgs.Message;

            // Indeterminate reports switch the bar to indeterminate and change only the text;
            // determinate ones switch it back and set the value with the text.
            if (progressEventArgs.IsIndeterminate)
            {
                _progressService.ToggleProgressState(progressEventArgs.IsIndeterminate);
                _progressService.UpdateProgressMessage(localizedProgressMessage);
            }
            else
            {
                _progressService.ToggleProgressState(false);
                _progressService.UpdateProgress(progressEventArgs.Value, localizedProgressMessage);
            }
        }

        /// <summary>
        /// Offers equipment that has no variable folder with the same name and at least one
        /// configured symbol format. With equipment A, B and C, a folder named A, and B having no
        /// configured formats, the list becomes just C.
        /// </summary>
        private async Task FillEquipmentsAsync()
        {
            var equipments = await DriverService.GetByFilterAsync<Equipment>()
                .ToListAsync()
                .ConfigureAwait(true);

            var eqpNames = equipments
                .Select(x => x.Name)
                .ToHashSet();

            // Only folder names that match some equipment name are fetched, via the name set built
            // above.
            var folderNames = await VariableService.GetByFilterAsync<VariableFolder, string>(x => eqpNames.Contains(x.Name), x => x.Name)
                .ToListAsync().ConfigureAwait(true);

            // A null format collection makes ?.Count > 0 false, so such equipment is left out like
            // one with zero formats.
            EquipmentList = equipments.Where(equipment => !folderNames.Contains(equipment.Name) && SymbolLinkHelper.GetSupportedFormatsFromConfig(equipment)?.Count > 0).ToList();
        }

        /// <summary>
        /// Invoked by the import when a choice between containers is needed; Dispatcher.Invoke
        /// blocks the caller until the selector closes, so the choice is returned directly.
        /// </summary>
        private string SelectSymbolContainer(IList<string> containerList)
        {
            string selectedContainer = null;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The running progress indicator is ended so the device selector can be used, and
                // a new one is started after it closes.
                _progressService.EndProgress();

                selectedContainer =  SystemModeUiHelper.OpenDeviceSelector(_uiServiceProvider, containerList);

                //Restart Progress
                _progressService.StartProgress(LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "TXT_VARIABLE_IMPORT_PROGRESS_MESSAGE"));
            });

            return selectedContainer;
        }

        /// <summary>
        /// Returns the dialog's context as a SymbolPasswordDialogContext, whose DialogResult and
        /// Password are read by AddSymbolLinkAfterValidationAsync.
        /// </summary>
        public SymbolPasswordDialogContext ShowSymbolPasswordDialog()
        {
            var symbolPasswordViewModel = new SymbolPasswordViewModel();
            var view = new SymbolPasswordView();
            var title = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "SYMBOL_PASSWORD");

            var dialogViewInfo = new DialogViewInfo(view, symbolPasswordViewModel, 
                new DialogOptions
                {
                    DialogTitle = title,
                    ResizeMode = ResizeMode.NoResize
                });
            return _dialogService.ShowDialog(dialogViewInfo, Application.Current.MainWindow) as SymbolPasswordDialogContext;
        }
    }
}
