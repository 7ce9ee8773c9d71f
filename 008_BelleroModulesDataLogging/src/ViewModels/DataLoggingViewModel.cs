/*
 * Hosts the data-logging editor as a document screen. Each universe-item selection event builds a
 * fresh grid view model through a factory: one for all groups when the payload is null, or one for
 * a single group's records otherwise. Add, copy, paste, delete, import and export are forwarded to
 * that current grid. After each change the three commands and the delete and copy-paste groups are
 * told to re-evaluate. Progress and group-removal events arrive through the target service's event
 * handler; removed groups have their undo/redo commands purged. Dispose detaches the
 * subscriptions, and RegisterForNotification/DeregisterFromNotification pair up around the
 * document-changed event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Events;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Microsoft.Practices.Prism.Commands;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.EventHandlers;
using Caliburn.Micro;
using Bellero.CommonControls.Interfaces;
using Bellero.Utilities;
using Bellero.Infrastructure.ProgressBar;
using Bellero.Modules.DataLogging.UndoRedoCommands;
using Bellero.DomainLayer.Interface.Services.Binding;
using System.Windows.Controls.Primitives;
using Bellero.Infrastructure.Extensions;
using System.Text.RegularExpressions;
using Bellero.Infrastructure.Interfaces.Dialogs;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Controls;
using System.ComponentModel;
using System.Windows.Shell;
using WPFLocalizeExtension.Engine;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.DataLogging.ViewModels
{
    using Constants = Bellero.Infrastructure.Constants;

    /// <summary>
    /// Document screen whose copy, paste, delete and undo interfaces act on whichever grid view
    /// model is current; most members do nothing useful until the first selection event has created
    /// that grid.
    /// </summary>
    public class DataLoggingViewModel : Caliburn.Micro.Screen, IDataLoggingViewModel, IDocument, ILayoutItem, IDocumentChangedNotification, ICopyPaste, IDisposable, IDelete, IUndoable, IFocusableView
    {
        #region Private Readonly variables
        private readonly Microsoft.Practices.Prism.PubSubEvents.IEventAggregator _eventAggregator;
        private readonly IDataLoggingGridViewModelFactory _gridViewModelFactory;
        private readonly ILocalizationFactory _localizationFactory;

        private readonly IProgressService _progressBarService;
        private readonly Microsoft.Practices.Unity.IUnityContainer _unityContainer;
        private readonly ILoggingService _loggingService;
        /// <summary>
        /// Holds the same instance as _targetService (both set from the constructor argument); only
        /// the document-data-changed subscription uses it.
        /// </summary>
        private readonly ITargetService resService;
        /// <summary>
        /// Kept as the concrete type so UpdateSelectedGroup can ask it for the group category
        /// metadata; the as-cast leaves it null if the resolved factory is of another type.
        /// </summary>
        private DataLoggingPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        #endregion Private Readonly variables
        #region Private Variables

        /// <summary>
        /// Token from RegisterForNotification; null whenever the document is not registered.
        /// </summary>
        private IEventSubscriptionToken token;

        private LoggingGroupSelectionType _selectedGroupType;
        private ILoggingGroup _selectedLoggingGroup;
        private ICopyPasteGroup _copyPasteGroup;
        /// <summary>
        /// The active editor grid; replaced on every selection, and each new grid carries its own
        /// undo/redo stack.
        /// </summary>
        private IDataLoggingEditorViewModel _currentGridViewModel;
        private IDataLoggingUniverseItemViewModel _dataLoggingUniverseItemViewModel;
        private IDeleteGroup _deleteGroup;
        private string _id;
        private bool _isSelected;
        private IEventSubscriptionToken _progressBarUpdate;
        private IEventSubscriptionToken _removeGroupToken;
        /// <summary>
        /// Collects the progress and group-removal tokens; Dispose removes both again after
        /// unsubscribing them.
        /// </summary>
        private List<IEventSubscriptionToken> _subscriptionTokens;
        private ITargetService _targetService;
        /// <summary>
        /// The instance injected into the constructor; UpdateSelectedGroup pushes the selected
        /// group into it for the property inspector.
        /// </summary>
        private ISelectedObjectViewModel selectedObjViewModel;
        /// <summary>
        /// Set from the argument of each UpdateSelectedGroup call, so RefreshGridContext can pass
        /// the same object back in.
        /// </summary>
        private ISelectedObjectViewModel _selectedObjViewModel;
        private string displayName;
        #endregion Private Variables

        #region Events
        /// <summary>
        /// Raised for every LoggingServiceDataChangedArgs published while RegisterForNotification
        /// is in effect.
        /// </summary>
        public event EventHandler DocumentDataChanged;

        #endregion Events
        #region Constructor
        /// <summary>
        /// Until the first selection event the grid is null, so all three command predicates start
        /// false. For import and export, a null grid fails the type test, so no logging groups are
        /// queried.
        /// </summary>
        public DataLoggingViewModel(ITargetService targetService, Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregatorInstance, Microsoft.Practices.Unity.IUnityContainer unityContainer, IUndoRedoFactory undoRedoFactory, ILocalizationFactory localizationFactory, ILoggingService loggingService, IDataLoggingGridViewModelFactory gridViewModelFactory, ISelectedObjectViewModel _selectedObjViewModel, IBindingService _bindingFactory, IDialogFactory _dialogFactory)
        {
            _eventAggregator = eventAggregatorInstance;
            _unityContainer = unityContainer;
            _targetService = targetService;

            _loggingService = loggingService;
            _gridViewModelFactory = gridViewModelFactory;
            _subscriptionTokens = new List<IEventSubscriptionToken>();

            AddCommand = new DelegateCommand(AddAssignment, () => CanAddAssignment);
            ExportLoggingCommand = new DelegateCommand(ExportLogging, () => CanExportLogging);
            ImportLoggingCommand = new DelegateCommand(ImportLogging, () => CanImportLogging);

            _localizationFactory = localizationFactory;
            // Records the all-groups mode before any grid exists; the first selection event
            // replaces it.
            SelectedGroupType = LoggingGroupSelectionType.AllGroups;
            resService = targetService;
            selectedObjViewModel = _selectedObjViewModel;
            _deleteGroup = _unityContainer.Resolve<IDeleteGroup>();
            _copyPasteGroup = _unityContainer.Resolve<ICopyPasteGroup>();
            _progressBarService = _unityContainer?.Resolve<IProgressService>();

            _dataLoggingUniverseItemViewModel = _unityContainer.Resolve<IDataLoggingUniverseItemViewModel>("DataLoggingUniverseItemViewModel");
            propertyInspectorMetadataFactory = _unityContainer?.Resolve<IPropertyInspectorMetadataFactory>("DataLoggingPropertyInspectorMetadataFactory") as DataLoggingPropertyInspectorMetadataFactory;

            // A null payload selects the all-groups grid with no group; a non-null payload selects
            // the record grid for that group.
            _eventAggregator.GetEvent<Bellero.Infrastructure.Events.DataLoggingUniverseItemSelectedEvent>().Subscribe(e =>
            {
                UpdateSelectedGroup(e != null ? e : null, e == null ? LoggingGroupSelectionType.AllGroups : LoggingGroupSelectionType.GroupRecords, selectedObjViewModel);
            });

            // With the null-conditional call, a missing EventHandler leaves this token null, and
            // no progress updates arrive.
            _progressBarUpdate = _targetService.EventHandler?.Subscribe<CopyPasteProgressUpdated>((CopyPasteProgressUpdated args) =>
            {
                OnPercentageUpdated(args.EventArgs);
            });

            _removeGroupToken = _targetService.EventHandler?.Subscribe<LoggingGroupsRemovedEvent>(OnGroupRemoved);

            // The Contains check keeps the same token from being listed twice.
            if (!_subscriptionTokens.Contains(_progressBarUpdate))
            {
                _subscriptionTokens?.Add(_progressBarUpdate);
            }

            if (!_subscriptionTokens.Contains(_removeGroupToken))
            {
                _subscriptionTokens?.Add(_removeGroupToken);
            }            
            
            SetViewTitle();
            // Re-reads the localized title whenever the localization dictionary reports a property
            // change; Dispose removes this handler.
            LocalizeDictionary.Instance.PropertyChanged += ApplicationLanguageChanged;
        }

        private void ApplicationLanguageChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetViewTitle();
        }

        /// <summary>
        /// Publishes a blocking event with CanSearchCancel preset to true; any subscriber that sets
        /// it to false stops the import before the grid is called.
        /// </summary>
        private void ImportLogging()
        {
            var searchCancelEventArgs = new IsSearchCancelEventArgs() { CanSearchCancel = true };
            _eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(searchCancelEventArgs);
            if (!searchCancelEventArgs.CanSearchCancel)
            {
                return;
            }

            CurrentGridViewModel.ImportLogging();
        }

        /// <summary>
        /// Builds the resource key from the module's string-table prefix plus the title constant
        /// and falls back to "Logging" when the lookup yields null. The explicit notification is
        /// needed because the DisplayName setter raises none.
        /// </summary>
        private void SetViewTitle()
        {
            DisplayName = _localizationFactory.GetLocalizedValue<string>("Bellero.DataLogging.Localization:LocalizedStrings:" + Constants.Localization.DataLoggingEditorTitle) ?? "Logging";
            NotifyOfPropertyChange(() => DisplayName);
        }
        #endregion Constructor
        #region Public Properties
        public DelegateCommand AddCommand { get; set; }

        /// <summary>
        /// Add needs a grid whose own CanAdd is true; the record limit is checked only when the
        /// command runs.
        /// </summary>
        public bool CanAddAssignment => CurrentGridViewModel != null && CurrentGridViewModel.CanAdd;

        public bool CanCopy => _currentGridViewModel != null && _currentGridViewModel.CanCopy;

        public bool CanCut => _currentGridViewModel != null && _currentGridViewModel.CanCut;

        public bool CanDelete => CurrentGridViewModel != null && CurrentGridViewModel.CanRemove;

        /// <summary>
        /// Export and import are offered only in the all-groups grid, and only while the logging
        /// service returns at least one group.
        /// </summary>
        public bool CanExportLogging => CurrentGridViewModel is AllDataLoggingGroupGridViewModel && _loggingService.GetLoggingGroups().Any();

        public bool CanImportLogging => CurrentGridViewModel is AllDataLoggingGroupGridViewModel && _loggingService.GetLoggingGroups().Any();

        public bool CanPaste => _currentGridViewModel != null && _currentGridViewModel.CanPaste;

        public IDataLoggingEditorViewModel CurrentGridViewModel
        {
            get { return _currentGridViewModel; }
            // Every assignment, including null from Dispose, notifies the view and re-evaluates
            // command enablement.
            set
            {
                _currentGridViewModel = value;
                NotifyOfPropertyChange(() => CurrentGridViewModel);
                UpdateButtonState();
            }
        }

        /// <summary>
        /// Overrides the base property with a plain backing field, so setting it raises no change
        /// notification by itself.
        /// </summary>
        public override string DisplayName { get => displayName; set => displayName = value; }

        public DelegateCommand ExportLoggingCommand { get; private set; }

        /// <summary>
        /// Raises a notification only when the value actually changes; the same holds for
        /// IsSelected and SelectedLoggingGroup.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    NotifyOfPropertyChange(() => Id);
                }
            }
        }

        public DelegateCommand ImportLoggingCommand { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// Stores the mode without raising a notification; RefreshGridContext reads it back to
        /// rebuild the same kind of grid.
        /// </summary>
        public LoggingGroupSelectionType SelectedGroupType
        {
            get
            {
                return _selectedGroupType;
            }
            set
            {
                _selectedGroupType = value;
            }
        }
        public ILoggingGroup SelectedLoggingGroup
        {
            get
            {
                return _selectedLoggingGroup;
            }
            set
            {
                if (_selectedLoggingGroup != value)
                {
                    _selectedLoggingGroup = value;
                    NotifyOfPropertyChange(() => SelectedLoggingGroup);
                }
            }
        }
        /// <summary>
        /// Follows the current grid, so it changes with each selection and is null while no grid
        /// exists.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => CurrentGridViewModel?.UndoRedoStack;

        #endregion

        #region IDocument Methods
        /// <summary>
        /// Needs a current grid; callers gate it with CanCopy.
        /// </summary>
        public void Copy()
        {
            _currentGridViewModel.Copy();
        }
        public void Cut()
        {
        }

        /// <summary>
        /// After the grid removes its selection, the command states and the delete group are
        /// refreshed so they reflect what remains.
        /// </summary>
        public void Delete()
        {
            CurrentGridViewModel.Remove();
            UpdateButtonState();
            _deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Unsubscribes and disposes the token, then nulls it so that a second call does nothing.
        /// </summary>
        public void DeregisterFromNotification()
        {
            if (this.token != null)
            {
                resService.EventHandler.Unsubscribe(token);
                token.Dispose();
                token = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Focus is passed on only when the grid implements IFocusableView; otherwise the call does
        /// nothing.
        /// </summary>
        public void Focus()
        {
            (CurrentGridViewModel as IFocusableView)?.Focus();
        }

        public IList<object> GetToolboxViewModels()
        {
            return new List<object>();
        }

        public void Paste()
        {
            PasteItem();
        }

        /// <summary>
        /// Rebuilds the grid from the last selected group, mode and selected-object view model,
        /// which reloads its data.
        /// </summary>
        public void RefreshGridContext()
        {
            UpdateSelectedGroup(SelectedLoggingGroup, SelectedGroupType, _selectedObjViewModel);
        }

        /// <summary>
        /// Forwards each logging-service data change as DocumentDataChanged;
        /// DeregisterFromNotification ends it.
        /// </summary>
        public void RegisterForNotification()
        {
            token = resService.EventHandler.Subscribe((LoggingServiceDataChangedArgs args) =>
            {
                DocumentDataChanged?.Invoke(this, new EventArgs());
            });
        }
        #endregion IDocument Methods

        #region CaliburnScreenMethods
        /// <summary>
        /// After base activation, the grid refreshes the variable names shown in the editor.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            CurrentGridViewModel?.UpdateVariableNameInEditor();
        }

        /// <summary>
        /// Only a real close clears undo/redo, cleans up the grid and forces a collection; a plain
        /// deactivation keeps all state.
        /// </summary>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);

            if (close)
            {
                UndoRedoStack?.Clear();
                CurrentGridViewModel?.CleanUp();
                GC.Collect();
            }
        }

        #endregion CaliburnScreenMethods

        #region Add Methods

        /// <summary>
        /// Asks the application limit whether one more record fits in the current group; if not,
        /// the max-limit info is shown and nothing is added.
        /// </summary>
        private void AddAssignment()
        {
            if (!_loggingService.DataLoggingApplicationLimit.CanAddLoggingRecord(_currentGridViewModel.LoggingGroup.Id, 1))
            {
                _loggingService.DataLoggingApplicationLimit.CreateLoggingRecordMaxLimitInfo();
                return;
            }

            CurrentGridViewModel.Add();
            UpdateButtonState();
        }

        #endregion

        #region AllGridItemCopyPaste
        /// <summary>
        /// Builds a closed progress-bar setup starting at 0 with its value text visible.
        /// </summary>
        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            return new ProgressBarParameter()
            {
                IsIndeterminate = isIndeterminate,
                IsOpen = false,
                Title = title,
                Value = 0,
                IsValueTextVisible = true,
                Message = message
            };
        }

        /// <summary>
        /// Selection changes in the grid change what can be copied or deleted, so all command
        /// states are re-evaluated.
        /// </summary>
        private void CurrentGridViewModel_SelectionChanged(object sender, IEnumerable<LoggingRecordsItemsViewModel> e)
        {
            UpdateButtonState();
        }

        #endregion AllGridItemCopyPaste

        #region Dispose
        /// <summary>
        /// All detaching happens only while a grid exists. Setting CurrentGridViewModel to null at
        /// the end runs UpdateButtonState through the setter.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (CurrentGridViewModel != null)
                {
                    LocalizeDictionary.Instance.PropertyChanged -= ApplicationLanguageChanged;
                    CurrentGridViewModel.SelectionChanged -= CurrentGridViewModel_SelectionChanged;
                    if (_removeGroupToken != null) _targetService.EventHandler?.Unsubscribe(_removeGroupToken);
                    if (_progressBarUpdate != null) _targetService.EventHandler?.Unsubscribe(_progressBarUpdate);
                    _subscriptionTokens?.Remove(_removeGroupToken);
                    _subscriptionTokens?.Remove(_progressBarUpdate);
                    CurrentGridViewModel = null;
                }
            }
        }

        #endregion

        #region Export // Import
        // Save data logging Groups
        private void ExportLogging()
        {
            // The grid does the export itself; the command allows it only for the all-groups grid.
            CurrentGridViewModel.ExportLogging();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Item2 of the event arguments carries the removed group ids, for example [4, 7]. Commands
        /// for those groups are purged from both stacks so undo and redo cannot replay them.
        /// </summary>
        private void OnGroupRemoved(LoggingGroupsRemovedEvent obj)
        {
            IEnumerable<int> groupIds = obj.EventArgs.Item2;
            List<int> groupIDs = groupIds?.ToList();

            if (groupIDs != null && UndoRedoStack != null)
            {
                RemoveGroupStack(groupIDs, UndoRedoStack.UndoStack);
                RemoveGroupStack(groupIDs, UndoRedoStack.RedoStack);
            }

            UpdateButtonState();
        }

        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs)
        {
            // Forwards the copy-paste percentage to the progress service, if one was resolved.
            _progressBarService?.ChangeProgress(eventArgs);
        }
        /// <summary>
        /// Accepts clipboard content only when it is CopyInformation marked as a logging-group
        /// copy. The JSON is deserialized only for the limit check; the grid then receives the raw
        /// text.
        /// </summary>
        private void PasteItem()
        {
            var dataObject = Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation copyInformation = null;
            var textdata = string.Empty;
            if (dataObject != null)
            {
                copyInformation = dataObject.GetData(typeof(CopyInformation)) as CopyInformation;

                // A missing CopyInformation or CopyProjectDetail yields null here, which differs
                // from LoggingGroup, so the paste is abandoned.
                if (copyInformation?.CopyProjectDetail?.CopiedModelType != DomainLayer.Interface.CopyModelType.LoggingGroup)
                {
                    return;
                }

                textdata = copyInformation.ClipboardData as string;
            }

            List<object> records = JsonHelper.Deserialize(textdata) as List<object>;
            // The limit check sees the target group and every record about to be pasted; exceeding
            // it shows the max-limit info and pastes nothing.
            if (!_loggingService.DataLoggingApplicationLimit.CanPasteLoggingRecord(_currentGridViewModel.LoggingGroup, records))
            {
                _loggingService.DataLoggingApplicationLimit.CreateLoggingRecordMaxLimitInfo();
                return;
            }

            _currentGridViewModel.Paste(textdata);
            _deleteGroup?.CanExecuteChanged();
            UpdateButtonState();
        }
        #endregion Private Methods
        
        #region Remove Undo Redo Commands for the Group on Group remove
        /// <summary>
        /// Remove LoggingGroup's UndoRedoCommands registered
        /// </summary>
        /// <param name="groupIDs">Groups to be removed</param>
        private void RemoveGroupStack(List<int> groupIDs, IObservableStack observableStack)
        {
            List<Object> removedCommands = new List<object>();

            for (int index = 0; index < observableStack.Count; index++)
            {
                Object cmd = observableStack[index];
                LoggingRecordUndoRedoCommand cmdAdd = cmd as LoggingRecordUndoRedoCommand;
                if (cmdAdd != null)
                {
                    int loggingGroupId = cmdAdd.ParentGroupID;

                    if (groupIDs.Contains(loggingGroupId))
                    {
                        removedCommands.Add(cmdAdd);
                    }
                }
                else
                {
                    AllLoggingRecordUndoRedoCommand cmdAll = cmd as AllLoggingRecordUndoRedoCommand;
                    if (cmdAll != null)
                    {
                        IDictionary<string, int> loggingRecordsMap = cmdAll.RecordIds;
                        if (loggingRecordsMap != null && loggingRecordsMap.Any())
                        {

                            foreach (int lRecordId in groupIDs)
                            {
                                if (loggingRecordsMap.Values.Contains(lRecordId))
                                {
                                    removedCommands.Add(cmdAll);
                                    // One match is enough to drop the command, so the remaining
                                    // ids are skipped.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Removal happens only after the scan, once every match is known.
            removedCommands.ForEach((x) => { observableStack.Remove(x); });
        }
        #endregion Remove Undo Redo Commands for the Group on Group remove

        /// <summary>
        /// Raises can-execute for Add, Export and Import and notifies the delete and copy-paste
        /// groups, whose state depends on the current grid.
        /// </summary>
        private void UpdateButtonState()
        {
            AddCommand?.RaiseCanExecuteChanged();
            _deleteGroup?.CanExecuteChanged();
            _copyPasteGroup?.CanExecuteChanged();
            ExportLoggingCommand?.RaiseCanExecuteChanged();
            ImportLoggingCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The order matters: the old grid is cleaned up, then the new one is created for the mode,
        /// given its group and loaded. Only after that are the command states and the selection
        /// hook updated.
        /// </summary>
        private void UpdateSelectedGroup(ILoggingGroup loggingGroup, LoggingGroupSelectionType type, ISelectedObjectViewModel selectedObjectViewModel)
        {
            SelectedGroupType = type;
            SelectedLoggingGroup = loggingGroup;
            _selectedObjViewModel = selectedObjectViewModel;
            CurrentGridViewModel?.CleanUp();
            CurrentGridViewModel = _gridViewModelFactory.CreateGridViewModel(_unityContainer, type);
            CurrentGridViewModel.SetLoggingGroup(loggingGroup);
            CurrentGridViewModel.LoadData();
            UpdateButtonState();
            // Removing before adding leaves exactly one handler on the new grid.
            CurrentGridViewModel.SelectionChanged -= CurrentGridViewModel_SelectionChanged;
            CurrentGridViewModel.SelectionChanged += CurrentGridViewModel_SelectionChanged;
            // With no group (all-groups mode) the property inspector is left untouched.
            if (loggingGroup != null)
            {
                // The previous objects are cleared before the category metadata is swapped, then
                // the group is set as the only inspected object.
                selectedObjViewModel.SelectedObjectModels = null;
                selectedObjViewModel.CategoryInfo =
                    propertyInspectorMetadataFactory.CreateCategorizationMetadata(LoggingObjectTypes.Group);
                selectedObjViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>
                {
                    loggingGroup
                };
                // Property edits made in the inspector are routed to the universe item view
                // model's undo/redo handling for logging groups.
                _selectedObjViewModel.UpdateUndoStack = _dataLoggingUniverseItemViewModel
                    .UpdateUndoRedoStackFromPropertyInspectorForLoggingGroup;
            }
        }
    }
}
