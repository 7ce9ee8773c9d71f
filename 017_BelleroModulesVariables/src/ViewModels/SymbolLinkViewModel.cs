/*
 * Drives the add and remove symbol link controls of the variable universe view. Services come from
 * the Unity container stored as the "IocContainer" application resource, and the universe view
 * model's UpdateButtonsEvent refreshes command availability and the bound lists. Adding a link
 * validates the chosen equipment and format, then opens ImportSymbolFileDialog with a filter built
 * from the supported formats. If IsSymbolFileEncrypted returns true, the file is imported on a
 * background task behind a progress bar; if it returns false, an event is published for the
 * password dialog. Removing asks for confirmation, then removes the selected folders from both the
 * universe view model and the variable type service.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.SymbolLink;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Modules.Project.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.ViewModels
{
    public class SymbolLinkViewModel :BindableBase
    {
        #region Private Members
        /// <summary>
        /// The single list instance bound by the view and handed by reference to
        /// ImportSymbolFileDialog; AddEquipments clears and refills it in place each time
        /// EquipmentList is read.
        /// </summary>
        private readonly ObservableCollection<IEquipment> _equipmentList;
        private readonly IEventAggregator _eventAggregator;
        private readonly ISymbolLinkService _msymbolLinkService;
        private readonly IDriverService _resService;
        private readonly IVariableService _variableService;
        private readonly IVariableTypeService _variableTypeService;
        private readonly VariableUniverseItemViewModel _variableUniverseItemViewModel;
        private IMessageBoxService _messageService;
        private IEquipment _selectedEquipment;
        private ISymbolFileInformation _selectedFileType;
        private ISymbolFileInformation _selectedFormat;
        private IDialogService dialogService;
        private ObservableCollection<ISymbolFileInformation> formatList;
        private ILocalizationFactory localizationFactory;
        private IProgressService progressService;
        /// <summary>
        /// Null until ShowProgressBar first runs; after CloseProgressBar it stays assigned, so
        /// later progress events still reach the hidden bar.
        /// </summary>
        private ProgressBarViewModel progressBarViewModel;
        #endregion
        #region Constructor
        public SymbolLinkViewModel(VariableUniverseItemViewModel variableUniverseItemViewModel)
        {
            _equipmentList = new ObservableCollection<IEquipment>();
            // If the resource is missing, every service field stays null and the null-conditional
            // subscriptions below are skipped.
            var unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            _eventAggregator = unityContainer?.Resolve<IEventAggregator>();
            _variableService = unityContainer?.Resolve<IVariableService>();
            _msymbolLinkService = unityContainer?.Resolve<ISymbolLinkService>();
            _resService = unityContainer?.Resolve<IDriverService>();
            _variableTypeService = unityContainer?.Resolve<IVariableTypeService>();
            _variableService = unityContainer?.Resolve<IVariableService>();
            _messageService = unityContainer?.Resolve<IMessageBoxService>();
            dialogService = unityContainer?.Resolve<IDialogService>();
            localizationFactory = unityContainer?.Resolve<ILocalizationFactory>();
            progressService = unityContainer?.Resolve<IProgressService>();
            _variableUniverseItemViewModel = variableUniverseItemViewModel;
            // Detaching before attaching keeps the handler registered once for this instance even
            // if the same universe view model is passed in again.
            _variableUniverseItemViewModel.UpdateButtonsEvent -= OnUpdateButtonsEvent;
            _variableUniverseItemViewModel.UpdateButtonsEvent += OnUpdateButtonsEvent;
            // The CanExecute lambdas read the universe view model's flags only when queried, and
            // they are re-queried only after OnUpdateButtonsEvent calls RaiseCanExecuteChanged.
            AddLinkCommand = new DelegateCommand(AddSymbolLink, () => _variableUniverseItemViewModel.CanAddLink);
            RemoveLinkCommand = new DelegateCommand(RemoveSymbolLink, () => _variableUniverseItemViewModel.CanRemoveLink);
            _eventAggregator?.GetEvent<ImportSymbolLinkProgressValueEvent>().Subscribe(ImportSymbolLinkProgressUpdated);
            // The event's string list goes to the device selector dialog, and the dialog's chosen
            // result is handed back to the symbol link service.
            _variableService?.EventHandler?.Subscribe<SymbolContainerListAddEvent>(e =>
            {
                SelectSymbolContainer(e.EventArgs);
            });
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Mirrors CanAddLink; its change notification is raised in OnUpdateButtonsEvent, because
        /// nothing else signals a change.
        /// </summary>
        public bool DropDownEnabled => _variableUniverseItemViewModel.CanAddLink;
        [CoverageExclude]
        private void ImportSymbolLinkProgressUpdated(object obj)
        {
            // Progress reports that arrive before any bar has been shown are dropped.
            if (progressBarViewModel == null)
                return;
            // The payload is converted with the invariant culture, so "40" becomes 40. Any value
            // of 0 or below sets the localized import message, and every report switches the bar
            // to determinate before applying the value.
            var value = Convert.ToInt32(obj, CultureInfo.InvariantCulture);
            if (value <= 0)
            {
                string message = localizationFactory?.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.VariableLocalizationAssembly + "TXT_SYMBOL_IMPORT_PROGRESS_MESSAGE");
                progressBarViewModel.Message = message;
            }
            progressBarViewModel.IsIndeterminate = false;
            progressBarViewModel.UpdateProgress(new ProgressBarParameter() { Value = value });
        }
        private void SelectSymbolContainer(List<string> objEventArgs)
        {
            // No filter is passed here; the dialog receives only the current equipment list and
            // the container names.
            var deviceSelectorFileDialog = new ImportSymbolFileDialog(null, _equipmentList);

            String fileInfo = deviceSelectorFileDialog.OpenDeviceSelectorDialog(objEventArgs);
            _msymbolLinkService.SelectSymbolContainer(fileInfo);
        }

        public DelegateCommand AddLinkCommand
        {
            get;
        }
        
        /// <summary>
        /// Reading has side effects: each read rebuilds the list and, when nothing is selected,
        /// selects the first equipment. That setter in turn raises change notifications for
        /// FormatList and SelectedFormat.
        /// </summary>
        public ObservableCollection<IEquipment> EquipmentList
        {
            get
            {
                AddEquipments();
                if (SelectedEquipment == null)
                {
                    SelectedEquipment = _equipmentList.FirstOrDefault();
                }
                return _equipmentList;
            }
        }

        public ObservableCollection<ISymbolFileInformation> FormatList
        {
            get
            {
                // Each read queries the service for the current equipment, replaces formatList and
                // resets SelectedFormat to the first entry. AddSymbolLink later looks up its
                // filter index in this cached formatList, so the view must have read FormatList
                // first.
                formatList = _msymbolLinkService.GetSupportedSymbolFormat(SelectedEquipment).ToObservableCollection();
                SelectedFormat = formatList.FirstOrDefault();
                return formatList;
            }
        }

        public bool IsSystemMode
        {
            get
            {
                // The container is resolved again on every read; nothing is cached.
                ISystemModeProperties systemModeProperties = (ResourceHelper.GetResource("IocContainer") as IUnityContainer).Resolve<ISystemModeProperties>();
                return systemModeProperties.IsSystemMode;
            }
        }

        public DelegateCommand RemoveLinkCommand
        {
            get;
        }

        public IEquipment SelectedEquipment
        {
            get
            {
                return _selectedEquipment;
            }
            set
            {
                _selectedEquipment = value;
                OnPropertyChanged(nameof(SelectedEquipment));
                // Notifying FormatList makes a bound view re-read it, which also resets
                // SelectedFormat to the first format of the new equipment.
                OnPropertyChanged(nameof(FormatList));
                OnPropertyChanged(nameof(SelectedFormat));
            }
        }

        /// <summary>
        /// Set by ImportSymbolLink from the dialog's filter index, separately from the drop-down's
        /// SelectedFormat. The validation and import that run after the dialog use this value.
        /// </summary>
        public ISymbolFileInformation SelectedFileType
        {
            get
            {
                return _selectedFileType;
            }

            set
            {
                _selectedFileType = value;
                OnPropertyChanged(nameof(SelectedFileType));
            }
        }

        public ISymbolFileInformation SelectedFormat
        {
            get
            {
                return _selectedFormat;
            }
            set
            {
                _selectedFormat = value;
                OnPropertyChanged(nameof(SelectedFormat));
            }
        }
        #endregion
        #region private methods
        private void AddEquipments()
        {
            var variableFolders = _variableService.Folders;
            if (_equipmentList != null)
            {
                _equipmentList.Clear();
                if (_resService?.Drivers != null)
                {
                    // The folders are materialized once, so the Any check below does not
                    // re-enumerate the source for every equipment.
                    var variableFolderList = variableFolders as IList<IVariableFolder> ?? variableFolders.ToList();
                    foreach (var resDriver in _resService?.Drivers)
                    {
                        foreach (var equipment in resDriver.Equipments)
                        {
                            // An equipment is left out when a symbol folder with the same name
                            // already exists.
                            if (!variableFolderList.Any(folder => folder.Name == equipment.Name && folder.IsSymbolFolder))
                            {
                                _equipmentList.Add(equipment);
                            }
                        }
                    }
                }
            }
        }
        [CoverageExclude]
        private void AddSymbolLink()
        {
            // SelectedFormat is the drop-down choice; an unsupported combination ends the command
            // without opening any dialog.
            if (_msymbolLinkService.ValidateSymbolFormat(SelectedEquipment, SelectedFormat))
            {
                string filter = string.Empty;
                var fileInformations = GetFileInformations(ref filter);
                // GetFileInformations leaves a trailing pipe, so extensions "A" and "B" give
                // "A|B|", which is cut to "A|B".
                filter = filter.Substring(0, filter.Length - 1);
                ImportSymbolFileDialog importSymbolFile = new ImportSymbolFileDialog(filter, _equipmentList);
                var selectedFormat = formatList.FirstOrDefault(x => x.FileOpenFilterText == SelectedFormat.FileOpenFilterText);
                // This is the position in the cached formatList of the first format whose filter
                // text matches SelectedFormat, or -1 if none matches.
                int filterIndex = formatList.IndexOf(selectedFormat);
                // The import starts only on OK when both the chosen equipment name and the file
                // path are non-empty.
                if (importSymbolFile.ShowDialog(IsSystemMode, SelectedEquipment, SelectedFormat.FileOpenFilterText, filterIndex) == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(importSymbolFile.SelectedEquipmentName)
                                            && !string.IsNullOrEmpty(importSymbolFile.File))
                {
                    ImportSymbolLink(importSymbolFile, fileInformations);
                    // ImportSymbolLink reaches an async void method that returns at its first
                    // await, so the stack may be cleared while the background import is still
                    // running.
                    _variableUniverseItemViewModel.ClearVariableUndoRedoStack();
                }
            }
        }

        private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
        {
            var progressBarParameter = CreateProgressBarParameter(title, message, isIndeterminate);
            // The instance from GetInstance is stored so that progress events and CloseProgressBar
            // act on the same bar.
            progressBarViewModel = ProgressBarViewModel.GetInstance(dialogService, _eventAggregator);
            progressBarViewModel.ProgressBarParameter = progressBarParameter;
            progressBarViewModel.ShowProgressBar(showInstantly);
        }
        /// <summary>
        /// Because this is async void, callers continue as soon as the first await is reached, and
        /// any exception from AddLink is caught here rather than propagated.
        /// </summary>
        private async void AddSymbolLinkAfterValidation(ImportSymbolFileDialog importSymbolFile)
        {
            string progressTitle = localizationFactory?.GetLocalizedValue<string>(
                Infrastructure.Constants.Localization.VariableLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_TITLE");
            if (_msymbolLinkService.ValidateSymbolFormat(SelectedEquipment, SelectedFileType))
            {
                if (_msymbolLinkService.IsSymbolFileEncrypted(importSymbolFile.File, SelectedFileType))
                {
                    var equipmentName = _resService.GetEquipmentBasedOnName(importSymbolFile.SelectedEquipmentName)?.InternalName;
                    // No progress bar is shown for that one equipment internal name. If the
                    // equipment lookup fails, the name is null and the bar is shown.
                    if (equipmentName != "SiemensTIAEquipment")
                    {
                        ShowProgressBar(progressTitle, message: null, isIndeterminate: true);
                    }
                    bool isLinkAdded = false;
                    try
                    {
                        await Task.Run(() =>
                        {
                            // Runs on a thread-pool thread; the result is false when no equipment
                            // is selected, and the catch below also turns any exception into
                            // false.
                            isLinkAdded = SelectedEquipment != null && _msymbolLinkService.AddLink(importSymbolFile.File, SelectedEquipment.Name, SelectedFileType, null);
                        });
                    }
                    catch (Exception)
                    {
                        isLinkAdded = false;
                    }
                    // This runs back on the calling context after the await and closes whatever
                    // bar was last shown, even when the bar was skipped above.
                    NotifyEventsAfterImport(isLinkAdded);
                }
                else
                {
                    // The file, the file type and the equipment are handed to the password dialog
                    // through the event aggregator; nothing is imported and no progress bar is
                    // shown on this path.
                    _eventAggregator.GetEvent<Infrastructure.Events.SymbolLinkPasswordDialogViewEvent>()
                        ?.Publish(new SymbolLinkFileInformation(importSymbolFile.File, SelectedFileType,
                            SelectedEquipment,true));
                }
            }
            else
            {
                string caption = localizationFactory?.GetLocalizedValue<string>(
                    Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_INFO_TITLE");
                // The localized template receives the dialog's equipment name as {0}.
                var message = string.Format(provider: CultureInfo.InvariantCulture, 
                                            format: WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + "DO_NOT_SUPPORT_FILE_FORMAT"), 
                                            arg0: importSymbolFile.SelectedEquipmentName);
                _messageService.ShowMessage(message, caption, Infrastructure.Defines.MessageType.Information,
                    DialogButtons.OK, DefaultMessageActionButton.Ok);
            }
        }

        private void NotifyEventsAfterImport(bool isLinkAdded)
        {
            // The change events are published only on success, but the progress bar is closed in
            // both cases.
            if (isLinkAdded)
            {
                _eventAggregator.GetEvent<SymbolChangedEvent>().Publish(new VariableUniverseItem(null, null, VariableUniverseItems.VariableLink));
                _eventAggregator.GetEvent<SymbolLinkImportedEvent>().Publish(null);
            }
            CloseProgressBar();
        }

        private void CloseProgressBar()
        {
            progressBarViewModel?.HideProgressBar();
        }

        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            return new ProgressBarParameter
            {
                IsIndeterminate = isIndeterminate,
                IsOpen = false,
                Title = title,
                Value = 0,
                IsValueTextVisible = true,
                Message = message,
                IsCancelVisible = System.Windows.Visibility.Collapsed
            };
        }


        /// <summary>
        /// Appends each DisplayExtension followed by a pipe to filter, in the same order as the
        /// returned list, so a filter position maps directly to a list index.
        /// </summary>
        private IList<ISymbolFileInformation> GetFileInformations(ref string filter)
        {
            var fileInformations = _msymbolLinkService.GetSupportedSymbolFormat(SelectedEquipment);
            IList<ISymbolFileInformation> fileInforms = fileInformations as IList<ISymbolFileInformation> ??
                                                        fileInformations.ToList();
            foreach (ISymbolFileInformation fileInformation in fileInforms)
            {
                filter = filter + fileInformation.DisplayExtension + "|";
            }
            return fileInforms;
        }

        private void ImportSymbolLink(ImportSymbolFileDialog importSymbolFile, IList<ISymbolFileInformation> fileInformations)
        {
            // Reading EquipmentList rebuilds the list; the selection becomes the equipment named
            // in the dialog, or null when no name matches.
            if (EquipmentList != null)
            {
                SelectedEquipment =
                    EquipmentList.FirstOrDefault(x => x.Name == importSymbolFile.SelectedEquipmentName);
            }
            if (importSymbolFile != null)
            {
                // The dialog index is treated as one-based: 1 maps to fileInformations[0] and 2 to
                // fileInformations[1]. An index of 0 also maps to the first entry.
                SelectedFileType = importSymbolFile.FilterIndex >=1 ? fileInformations[importSymbolFile.FilterIndex -1] : fileInformations[importSymbolFile.FilterIndex];
            }
            AddSymbolLinkAfterValidation(importSymbolFile);
        }

        private void OnUpdateButtonsEvent(object sender, EventArgs e)
        {
            AddLinkCommand.RaiseCanExecuteChanged();
            RemoveLinkCommand.RaiseCanExecuteChanged();
            // Raising EquipmentList makes a bound view read it again, which rebuilds the list from
            // the current drivers and folders.
            OnPropertyChanged(nameof(EquipmentList));
            OnPropertyChanged(nameof(SelectedEquipment));
            OnPropertyChanged(nameof(IsSystemMode));
            OnPropertyChanged(nameof(DropDownEnabled));
        }
        private void RemoveFolders()
        {
            // The view model removes the selected folders first; then every item left in
            // SelectedItems after that call is also removed from the type service by its
            // DisplayLabel.
            _variableUniverseItemViewModel.RemoveSelectedVariableFolders();
            foreach (var item in _variableUniverseItemViewModel.SelectedItems)
            {
                _variableTypeService.RemoveFolderByName(item.DisplayLabel);
            }
        }
        private void RemoveSymbolLink()
        {
            // Nothing happens without at least one selected item. Only an explicit Yes (true)
            // removes anything; No (false) or a closed box (null) leaves everything unchanged.
            if (_variableUniverseItemViewModel.SelectedItems != null && _variableUniverseItemViewModel.SelectedItems.Count > 0)
            {
                bool? result = _messageService.ShowMessage(LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_DELETE_LABEL"), LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "MSG_CONFIRMATION_LABEL"), MessageType.Warning, DialogButtons.YesNo, DefaultMessageActionButton.No);
                if (result.HasValue && result.Value == true)
                {
                    RemoveFolders();
                }
            }
        }
        #endregion
    }
}
