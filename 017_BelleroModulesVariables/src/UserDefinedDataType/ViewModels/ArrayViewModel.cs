/*
 * Shows the user-defined variable types of the array kind as a filterable, selectable list of item
 * view models, and keeps that list in step with the variable type service through event
 * subscriptions. The constructor resolves helper services from a container, subscribes to service
 * and aggregator events, and builds the first list. Filtering, folder changes and project closing
 * then rebuild or empty the list through SetArrayVariables and CleanUp. A selection from the grid
 * flows through OnSelectionChanged or SelectedTypeItemViewModel into SetSelectedObjectViewModel,
 * which puts the chosen type into the shared property inspector view model. Removals, additions
 * and inspector edits push undoable commands onto a per-project stack, and Copy and Paste move
 * selected arrays and their element types through the clipboard as JSON dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Extensions;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.Constants;
using Bellero.Modules.Variables.Helper;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.VariableUndoableCommands;
using Bellero.Modules.Variables.ViewModels;
using Bellero.PropertyInspector.Events;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
    /// <summary>
    /// View model for the array tab of the variable type manager; it implements copy/paste, delete,
    /// undo and focus so the shared command groups can drive it while the tab is active.
    /// </summary>
    public class ArrayViewModel : FocusableBindableBase, IVariablesTabViewModel, Bellero.Infrastructure.Interfaces.ICopyPaste, IDisposable, IUndoable, Bellero.Infrastructure.Interfaces.IDelete, IFocusableView
    {
        /// <summary>
        /// Name raised by the SelectedTypeItemViewModel setter, so the string must match that
        /// property's name for bindings to refresh.
        /// </summary>
        private const string SelectedTypeItemViewModelPropertyName = "SelectedTypeItemViewModel";
        private readonly IVariableApplicationLimit? _variableApplicationLimit;
        private ObservableCollection<VariableTypeItemViewModel> _arrayTypes;
        /// <summary>
        /// Only flips of this value matter, not the value itself: each toggle raises a change that
        /// the bound grid can take as a signal to cancel a pending row edit.
        /// </summary>
        private bool _cancelRowEdit;
        /// <summary>
        /// Set by FeedbackSelected and read once by the next OnSelectionChanged, which opens the
        /// inspector at this property and then empties the field.
        /// </summary>
        private string _errorPropertyName;
        private string _filter;
        private VariableTypeItemViewModel _highlightedItem;
        /// <summary>
        /// True only while the Filter setter rebuilds the list, so SetSelectedObjectViewModel does
        /// not pull focus away from the filter input.
        /// </summary>
        private bool _isFiltering;
        private bool _isSelected;
        private IEventAggregator _mEventAggregator;
        private IProgressService? _progressBarService;
        /// <summary>
        /// Internal selection that removal, copy, CanRemove and Focus work from; it can differ from
        /// SelectedItems, which is the list exposed to the view.
        /// </summary>
        private List<VariableTypeItemViewModel> _selectedArrayItems;
        private VariableTypeItemViewModel _selectedTypeItemViewModel;
        /// <summary>
        /// Raised around the SelectedItems notification so the view's echoed selection callback
        /// does not overwrite _selectedArrayItems.
        /// </summary>
        private bool _suppressSelectedItemsChangedNotification;
        private IVariableTypeService _variableTypeService;

        /// <summary>
        /// Kept so the added-type subscription can be released again in
        /// UnsubscribeVariableAddition.
        /// </summary>
        private IEventSubscriptionToken arrayAddedToken;
        private ICopyPasteGroup copyPasteGroup;
        /// <summary>
        /// Headers-updated subscription, replaced on each folder change while the tab is selected
        /// and released in Dispose.
        /// </summary>
        private IEventSubscriptionToken dataChangedToken;
        private IDeleteGroup deleteGroup;
        private string modifiedColumn;

        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        private ISelectedObjectViewModel? selectedObjectViewModel;
        private IUndoRedoFactory undoRedoFactory;

        /// <summary>
        /// Field order matters here: the service and aggregator are assigned before the Filter
        /// assignment, because that assignment already rebuilds the list from the service.
        /// </summary>
        public ArrayViewModel(IVariableTypeService udtService, IEventAggregator eventAggregator,
            ITargetService targetService, ISelectedObjectViewModel selectedObjectViewModel,
            IUndoRedoFactory undoRedoFactory)
        {
            _variableTypeService = udtService;
            _mEventAggregator = eventAggregator;
            this.undoRedoFactory = undoRedoFactory;
            ItemType = VariableUniverseItems.VariableArrayRoot;
            _arrayTypes = new ObservableCollection<VariableTypeItemViewModel>();
            // Assigning Filter runs SetArrayVariables at once. AddViewModel is still null at this
            // point, so UpdateTypesCombo does nothing, and the list is built again further down
            // once the remaining fields are set.
            Filter = "";
            // The container comes from application resources; a missing container leaves the
            // delete, copy/paste and progress services null, and every use of them is
            // null-conditional.
            IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            deleteGroup = container?.Resolve<IDeleteGroup>();
            copyPasteGroup = container?.Resolve<ICopyPasteGroup>();
            this.selectedObjectViewModel = selectedObjectViewModel;

            propertyInspectorMetadataFactory = container
                .Resolve<IPropertyInspectorMetadataFactory>("VariableTypePropertyInspectorMetadataFactory");
            _progressBarService = container?.Resolve<IProgressService>();
            SubscribeVariableTypeAddition();

            // Edits made in a row are routed to OnVariableItemUpdated, which selects that row and
            // records which column changed.
            _mEventAggregator.GetEvent<UdtItemPropertyChanged>()
                ?.Subscribe(x => { OnVariableItemUpdated(x.SelectedRowItem, x.ModifiedColumn); });

            // Created before the second SetArrayVariables call, so UpdateTypesCombo can refresh
            // its type list from there on.
            AddViewModel = new AddArrayViewModel(udtService, eventAggregator);
            _selectedArrayItems = new List<VariableTypeItemViewModel>();
            _variableApplicationLimit = targetService.VariableService.VariableApplicationLimit;
            // Rebuilds the list now that the application limit and AddViewModel are assigned, so
            // the row view models receive the limit.
            SetArrayVariables();

            SelectedItems = new List<object>();

            // Always executable; the view passes its current selection, and OnSelectionChanged
            // decides what to do with it.
            SelectionChangedCommand =
                new DelegateCommand<IList>(OnSelectionChanged, p => true);

            _variableTypeService.EventHandler.Subscribe<VariableTypeServiceDataChangedArgs>(e =>
            {
                OnVarTypeNameChanged();
            });
            _variableTypeService.EventHandler?.Subscribe<VariableTypeRemovedEvent>(OnVariableRemoved);
            _variableTypeService.EventHandler?.Subscribe<VariableTypeClearEvent>(OnVariableTypeClear);
            // Copy/paste progress reported by the service is forwarded to the progress bar, if one
            // was resolved.
            _variableTypeService.EventHandler.Subscribe<CopyPasteProgressUpdated>(e => { ArrayCopyPasteProgressUpdated(e.EventArgs); });
            OnIntializeEvents();
        }

        private void ArrayCopyPasteProgressUpdated(int progress)
        {
            _progressBarService?.ChangeProgress(Convert.ToInt32(progress));
        }

        /// <summary>
        /// Highlights the row of the variable named in a feedback entry and remembers the property
        /// to open in the inspector once that row is selected.
        /// </summary>
        private void FeedbackSelected(VariableFeedbackSelectedEventArgs obj)
        {
            VariableTypeItemViewModel selectedVariable =
                ArrayTypes.FirstOrDefault(x => x.Model.Id == obj.VariableID);
            // Clearing first makes re-highlighting the same item go through a real value change,
            // so the view reacts again.
            HighlightedItem = null;
            HighlightedItem = selectedVariable;
            _errorPropertyName = obj.Property;
        }

        /// <summary>
        /// Chooses the row to select after a removal: the row after the removed one, or, when that
        /// one was last, the row before the first selected item. For 5 rows with the removed row at
        /// index 2, this gives index 3. With the removed row at index 4 and the first selection at
        /// 3, index becomes 5, which equals Count, so it falls back to index 2. If the first
        /// selection is row 0, the result is -1 and null is returned.
        /// </summary>
        private VariableTypeItemViewModel? GetSelectedItem(VariableTypeItemViewModel lastSelectedVariable)
        {
            int index = ArrayTypes.IndexOf(lastSelectedVariable) + 1;

            if (index == ArrayTypes.Count)
            {
                VariableTypeItemViewModel firstSelectedItem = _selectedArrayItems.FirstOrDefault();
                index = ArrayTypes.IndexOf(firstSelectedItem) - 1;
            }

            VariableTypeItemViewModel? selectedItem = null;

            if (index >= 0)
            {
                selectedItem = ArrayTypes[index];
            }

            return selectedItem;
        }

        /// <summary>
        /// The returned predicate reads the Filter property each time it runs, so it sees the
        /// current text rather than the text at creation time. A null, empty or whitespace filter
        /// matches every type; otherwise it matches a case-insensitive substring of FullName.
        /// </summary>
        private Func<IVariableType, bool> getTypeFilter()
        {
            Func<IVariableType, bool> filter;

            if (!string.IsNullOrWhiteSpace(Filter))
            {
                filter = x => x.FullName.IndexOf(Filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
            else
            {
                filter = x => true;
            }

            return filter;
        }

        /// <summary>
        /// Wires the aggregator events that depend on whether this tab is selected, on project
        /// closing, on feedback navigation and on dimension changes.
        /// </summary>
        private void OnIntializeEvents()
        {
            _mEventAggregator.GetEvent<SelectedVariableFolderChanged>()
                ?.Subscribe(e =>
                {
                    // Only the selected tab rebuilds its list and listens for header property
                    // updates; an unselected tab just drops that subscription.
                    if (IsSelected)
                    {
                        SetArrayVariables();
                        // The earlier subscription is released before a new token is stored.
                        _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
                        dataChangedToken = _variableTypeService?.EventHandler.Subscribe<VariableTypeHeaderPropertiesUpdatedEvent>(x =>
                        {
                            // Header updates are replayed as property changes on the selected row,
                            // carrying the same name as both the raised and the actual property
                            // name.
                            SelectedTypeItemViewModel?.OnPropertiesPropertyChanged(this, new PropertyChangedWithNameEventArgs(x.PropertyName){ActualPropertyName = x.PropertyName});
                        });
                        return;
                    }

                    _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
                });
            // On project close all rows are disposed, and resetting Filter rebuilds the list from
            // the service's current types.
            _mEventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(e =>
            {
                CleanUp();
                Filter = string.Empty;
            });

            // Unsubscribing before subscribing keeps a single FeedbackSelected handler, even if
            // this runs more than once for the same aggregator.
            _mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Unsubscribe(FeedbackSelected);
            _mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Subscribe(FeedbackSelected);
            // A dimension change in the inspector asks listeners to recount the universe items;
            // the published payload is null.
            _mEventAggregator.GetEvent<Bellero.PropertyInspector.Events.VariableDimensionChangeEvent>()
                .Subscribe(x => { _mEventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null); });
        }

        /// <summary>
        /// Handles selection changes sent by the view through SelectionChangedCommand. The finally
        /// block refreshes the delete group's can-execute state on every path, including the early
        /// return for a null list.
        /// </summary>
        private void OnSelectionChanged(IList? selectedItems)
        {
            if (_suppressSelectedItemsChangedNotification)
            {
                return;
            }

            try
            {
                if (selectedItems == null)
                {
                    _selectedArrayItems = new List<VariableTypeItemViewModel>();
                    return;
                }

                _selectedArrayItems = selectedItems.OfType<VariableTypeItemViewModel>().ToList();
                // If the new selection has no item view models, it falls back to the first entry
                // of SelectedItems for the inspector.
                var item = _selectedArrayItems.FirstOrDefault() ??
                           (VariableTypeItemViewModel)SelectedItems.FirstOrDefault();
                SetSelectedObjectViewModel(item);

                // A pending feedback property, if one was set, sends the inspector to that
                // property once and is then cleared.
                if (!string.IsNullOrEmpty(_errorPropertyName))
                {
                    _mEventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(_errorPropertyName);
                    _errorPropertyName = string.Empty;
                }
            }
            finally
            {
                deleteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Removes the rows of types the service reported as removed, disposing each one, then
        /// picks a new selection. Because the candidate is chosen on every matched type, the last
        /// matched type in the event decides it.
        /// </summary>
        private void OnVariableRemoved(VariableTypeRemovedEvent obj)
        {
            VariableTypeItemViewModel selectedItem = null;
            SetCancelEdit(obj.EventArgs);
            foreach (IVariableType item in obj.EventArgs)
            {
                VariableTypeItemViewModel selectedVariable =
                    ArrayTypes.FirstOrDefault(x => x.Model == item);

                if (selectedVariable != null)
                {
                    // A removed row that was selected hands selection to its neighbour via
                    // GetSelectedItem; otherwise the last selected row stays the candidate.
                    selectedItem = _selectedArrayItems.Contains(selectedVariable)
                        ? GetSelectedItem(selectedVariable)
                        : _selectedArrayItems.LastOrDefault();

                    // The row is taken out of the selection before it is disposed and removed, so
                    // the selection never holds a disposed view model.
                    _selectedArrayItems.Remove(selectedVariable);
                    int index = ArrayTypes.IndexOf(selectedVariable);
                    selectedVariable?.Dispose();
                    selectedVariable = null;
                    ArrayTypes.RemoveAt(index);
                }
            }

            OnVarTypeNameChanged();

            // When rows remain, the candidate becomes the selection (possibly null); when none
            // remain, the inspector is emptied.
            if (ArrayTypes.Any())
            {
                SelectedTypeItemViewModel = selectedItem;
            }
            else
            {
                selectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        private void OnVariableTypeClear(VariableTypeClearEvent obj)
        {
            ArrayTypes.Clear();
        }

        private void OnVarTypeNameChanged()
        {
        }

        /// <summary>
        /// Deletes the selected types that the service allows to be removed, as a single undoable
        /// step.
        /// </summary>
        private void Remove()
        {
            List<int> removedVariableIdList = new List<int>();
            List<VariableTypeItemViewModel> viewModels = new List<VariableTypeItemViewModel>();
            if (_selectedArrayItems == null)
            {
                return;
            }

            foreach (VariableTypeItemViewModel variableType in _selectedArrayItems.ToList())
            {
                if (variableType != null && _variableTypeService.CanRemove(variableType.FullName))
                {
                    removedVariableIdList.Add(variableType.Model.Id);
                    viewModels.Add(variableType);
                }
            }


            // If any removable type is marked as a symbol, nothing at all is removed and no
            // command is pushed.
            if (viewModels.Any(x => x.Model.IsSymbol))
            {
                return;
            }

            UdtUndoableCommandArgs cmdArgs = new UdtUndoableCommandArgs(UndoableAction.Remove,
                        _variableTypeService,
                        removedVariableIdList,
                        Bellero.DomainLayer.Interface.UdtTypes.Array)
                    {ArrayViewModel = this};

            // One command holds all removed ids, so a single undo restores the whole batch. It is
            // pushed only after every removal call has run.
            if (removedVariableIdList.Count > 0)
            {
                UdtUndoableCommand cmd = new UdtUndoableCommand(cmdArgs);

                foreach (VariableTypeItemViewModel viewModel in viewModels)
                {
                    if (viewModel != null)
                    {
                        _variableTypeService.Remove(viewModel.FullName);
                    }
                }

                UndoRedoStack.Push(cmd);
            }

            // Once nothing remains selected, the inspector is emptied; otherwise it shows the
            // first remaining internal selection.
            if (SelectedItems.Count == 0)
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            if (_selectedArrayItems?.Count > 0)
            {
                VariableTypeItemViewModel? variableTypeItemViewModel = _selectedArrayItems?.First();
                SetSelectedObjectViewModel(variableTypeItemViewModel);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the service's array-kind types, keeping those that pass the
        /// filter, then replaces the old rows and resets the selection to the first row.
        /// </summary>
        private void SetArrayVariables()
        {
            Func<IVariableType, bool> filter = getTypeFilter();

            ObservableCollection<VariableTypeItemViewModel> newList =
                new ObservableCollection<VariableTypeItemViewModel>();

            foreach (IVariableType variableType in _variableTypeService.GetUserDefinedVariableTypes()
                .Where(x => x.VarTypeName == Bellero.DomainLayer.Interface.UdtTypes.Array))
            {
                VariableTypeItemViewModel item =
                    new VariableTypeItemViewModel(variableType, _mEventAggregator, _variableTypeService, undoRedoFactory,
                        _variableApplicationLimit, filter);

                // A row is kept when the item reports itself visible or when the type's full name
                // passes the filter.
                if (item.IsVisible || filter(variableType))
                {
                    newList.Add(item);
                }
            }

            // CleanUp disposes and clears the current rows in the same collection instance, so the
            // bound collection object stays the same and only its contents change.
            CleanUp();
            ArrayTypes.AddRange(newList);
            UpdateTypesCombo();
            OnPropertyChanged(() => ArrayTypes);

            // With no rows, both selection lists hold a single null entry, so their Count is 1,
            // not 0.
            SelectedItems = new List<object> {ArrayTypes.FirstOrDefault()};
            _selectedArrayItems = new List<VariableTypeItemViewModel> {ArrayTypes.FirstOrDefault()};
            SelectedTypeItemViewModel = ArrayTypes.FirstOrDefault();
        }

        /// <summary>
        /// Flips CancelRowEdit only when the removal event carries at least one type; a null or
        /// empty event leaves the grid's edit state alone.
        /// </summary>
        private void SetCancelEdit(IEnumerable<IVariableType> eventArgs)
        {
            if (eventArgs == null || eventArgs.Count() <= 0)
            {
                return;
            }

            CancelRowEdit = !CancelRowEdit;
        }

        /// <summary>
        /// Copies the internal selection to SelectedItems and raises the change with suppression
        /// on, so the view's echoed selection callback is ignored.
        /// </summary>
        private void UpdateSelectedItemsProperty(IEnumerable<IVariableType> target)
        {
            SelectedItems = _selectedArrayItems.ToList<object>();
            _suppressSelectedItemsChangedNotification = true;
            OnPropertyChanged(() => SelectedItems);
            _suppressSelectedItemsChangedNotification = false;
        }

        /// <summary>
        /// Keeps the add dialog's array type list matching the current rows; it does nothing while
        /// AddViewModel is null.
        /// </summary>
        private void UpdateTypesCombo()
        {
            AddViewModel?.UpdateArrayTypeList();
        }

        public ObservableCollection<VariableTypeItemViewModel> ArrayTypes
        {
            get { return _arrayTypes; }
            // The current rows are disposed and cleared before the new collection replaces them.
            set
            {
                CleanUp();
                _arrayTypes = value;
            }
        }

        public AddArrayViewModel AddViewModel { get; private set; }

        /// <summary>
        /// Raises a change on every set, even when the value is the same; the toggling callers rely
        /// on that.
        /// </summary>
        public bool CancelRowEdit
        {
            get => _cancelRowEdit;
            set
            {
                _cancelRowEdit = value;
                OnPropertyChanged(nameof(CancelRowEdit));
            }
        }

        /// <summary>
        /// Copy is offered only while this tab is selected and a row is current.
        /// </summary>
        public bool CanCopy =>
            IsSelected ? _selectedTypeItemViewModel != null : false;

        public bool CanCut => false;

        public bool CanDelete => CanRemove;

        /// <summary>
        /// True only when the clipboard holds project copy information whose copied model type is
        /// Array, so data copied from other kinds of types cannot be pasted here.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var dataObject = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();

                if (dataObject != null && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    CopyProjectInformation clipboardData =
                        dataObject.GetClipboardData(typeof(ICopyProjectInformation)) as
                            CopyProjectInformation;

                    if (clipboardData?.CopiedModelType == CopyModelType.Array)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool CanRemove
        {
            get { return _selectedArrayItems != null && _selectedArrayItems.Any(); }
        }

        /// <summary>
        /// Each assignment rebuilds the list. _isFiltering is reset in finally, so a failed rebuild
        /// cannot leave focus handling disabled.
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                try
                {
                    _isFiltering = true;
                    _filter = value;
                    SetArrayVariables();
                    OnPropertyChanged(() => Filter);
                }
                finally
                {
                    _isFiltering = false;
                }
            }
        }

        public VariableTypeItemViewModel HighlightedItem
        {
            get => _highlightedItem;
            set => SetProperty(ref _highlightedItem, value);
        }

        /// <summary>
        /// Raises a change only when the value actually changes.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (!_isSelected.Equals(value))
                {
                    _isSelected = value;
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }

        public VariableUniverseItems ItemType { get; set; }

        public string ModifiedColumn
        {
            get { return modifiedColumn; }
            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// Every assignment republishes, even with the same value. The finally block refreshes the
        /// copy/paste state, publishes SelectedVariableTypeChanged and updates the inspector, even
        /// if a property-changed handler throws.
        /// </summary>
        public VariableTypeItemViewModel SelectedTypeItemViewModel
        {
            get => _selectedTypeItemViewModel;
            set
            {
                _selectedTypeItemViewModel = value;
                try
                {
                    OnPropertyChanged(SelectedTypeItemViewModelPropertyName);
                }
                finally
                {
                    copyPasteGroup?.CanExecuteChanged();
                    _mEventAggregator.GetEvent<SelectedVariableTypeChanged>()?.Publish(_selectedTypeItemViewModel);
                    OnSelectedArrayChanged(_selectedTypeItemViewModel);
                }
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }

        /// <summary>
        /// Looked up from the factory on each access: the per-project stack of the variable type
        /// manager module.
        /// </summary>
        public IUndoRedoStack UndoRedoStack =>
            undoRedoFactory.GetUndoRedoStack(UndoableModule.VariableTypeManager,
                UndoRedoStackType.PerProject);

        /// <summary>
        /// Clears any other object selection, then shows the given row in the inspector when there
        /// is an internal selection. The condition is true exactly when SelectedTypeItemViewModel
        /// is not null.
        /// </summary>
        private void OnSelectedArrayChanged(VariableTypeItemViewModel selectedTypeItemViewModel)
        {
            if (selectedTypeItemViewModel != null)
            {
                _mEventAggregator.GetEvent<UnselectObjectEvent>()?.Publish(null);
                if (SelectedItems.Count != 0 && SelectedTypeItemViewModel != null ||
                    SelectedTypeItemViewModel != null)
                {
                    if (_selectedArrayItems.Count > 0)
                    {
                        SetSelectedObjectViewModel(selectedTypeItemViewModel);
                    }
                }
                else
                {
                    selectedObjectViewModel.SelectedObjectModels = null;
                }
            }
        }

        /// <summary>
        /// Puts the row's type into the shared inspector, only while this tab is selected and only
        /// if the inspector is not already showing exactly this one type.
        /// </summary>
        private void SetSelectedObjectViewModel(VariableTypeItemViewModel selectedTypeItemViewModel)
        {
            if (selectedTypeItemViewModel != null && IsSelected &&
                !IsSameVariableTypeInPi(selectedTypeItemViewModel.Model))
            {
                if (!_isFiltering)
                {
                    TryFocusMe();
                }

                IVariableType variableType = selectedTypeItemViewModel.Model;

                // Presentation and category metadata are set before the models, so the inspector
                // lays out the new type with matching metadata.
                selectedObjectViewModel.PresentationProperties =
                    propertyInspectorMetadataFactory?.GetPresentationProperties(variableType);
                selectedObjectViewModel.CategoryInfo =
                    propertyInspectorMetadataFactory?.CreateCategorizationMetadata(variableType);
                // Setting null first gives the inspector a real change even when a collection with
                // an equal content was showing before.
                selectedObjectViewModel.SelectedObjectModels = null;
                selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject>
                    {variableType};
                // Inspector edits made from here are recorded on this module's undo stack through
                // the callback.
                selectedObjectViewModel.UpdateUndoStack = UpdateUndoStackFromPropertyInspector;
            }
        }

        /// <summary>
        /// Records one inspector edit of an array type as an undoable property change; targets that
        /// are not variable types are ignored.
        /// </summary>
        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName,
            object? oldValue, object? newValue)
        {
            IVariableType bufferLibrary = target as IVariableType;
            if (bufferLibrary == null)
            {
                return;
            }

            UdtUndoableCommandArgs udtCmdArgs = new UdtUndoableCommandArgs(
                UndoableAction.ChangePropertyValue,
                _variableTypeService,
                new List<int>
                {
                    bufferLibrary.Id
                },
                Bellero.DomainLayer.Interface.UdtTypes.Array)
            {
                // Name edits are marked as outside the property collection; every other property
                // is marked as inside it, with "Name" given as the view model property.
                PropertyName = propertyName,
                OldValue = UndoRedoHelper.GetValueData(oldValue),
                NewValue = UndoRedoHelper.GetValueData(newValue),
                IsUnderPropertyCollection = (propertyName != "Name"),
                ViewModelPropertyName =
                    (propertyName != "Name") ? "Name" : string.Empty
            };

            // Without a localized format, a change to property Dimension of type Arr1 is described
            // as "Change Value Arr1 [Dimension]".
            UdtUndoableCommand cmd = new UdtUndoableCommand(udtCmdArgs)
            {
                Description = string.Format(CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(
                        $"{Bellero.Infrastructure.Constants.Localization.MainLocalizationAssembly}UNDO_REDO_MSGFORMAT") ??
                    "Change Value {0} [{1}]", bufferLibrary.Name, propertyName)
            };

            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Disposes the selected view models and all rows, clears both, and publishes a null
        /// selection. CancelRowEdit is flipped before each group is disposed so the grid can end an
        /// edit on rows about to go away.
        /// </summary>
        public void CleanUp()
        {
            if (SelectedItems?.Count > 0)
            {
                CancelRowEdit = !CancelRowEdit;

                foreach (var item in SelectedItems)
                {
                    if (item is VariableTypeItemViewModel vm)
                    {
                        vm.Dispose();
                    }
                }

                SelectedItems.Clear();
            }

            SelectedTypeItemViewModel = null;

            if (_arrayTypes != null && _arrayTypes.Any())
            {
                CancelRowEdit = !CancelRowEdit;
                foreach (VariableTypeItemViewModel variableType in ArrayTypes)
                {
                    variableType.Dispose();
                }

                _arrayTypes.Clear();
            }
        }

        /// <summary>
        /// The static flag makes the save dictionaries include enum items only while copying.
        /// finally resets it on every path, including the early return when copying is not allowed.
        /// </summary>
        public void Copy()
        {
            try
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;

                if (!CanCopy)
                {
                    return;
                }

                CopyPasteHelper.CopyData(CreateClipboardData(), copyPasteGroup);
            }
            finally
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = false;
            }
        }

        public void Cut()
        {
        }

        /// <summary>
        /// Flips CancelRowEdit so a pending row edit is ended when the tab is left.
        /// </summary>
        public void Deactivate()
        {
            CancelRowEdit = !CancelRowEdit;
        }

        public void Delete()
        {
            Remove();
        }

        /// <summary>
        /// Standard dispose pattern; the finalizer call is suppressed since all release work
        /// happens in Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void LoadData(IVariableUniverseItem variableUniverseItem)
        {
        }

        /// <summary>
        /// Adds rows for types the service reports as added, only while this tab is selected. A
        /// null viewModels argument means new types; a non-null list brings back view models of
        /// types that were removed earlier.
        /// </summary>
        public void OnArrayVariableAdded(VariableTypeAddedEvent target, IList<VariableTypeItemViewModel> viewModels = null)
        {
            if (!IsSelected)
            {
                return;
            }

            // For a batch of more than one type the old selection is dropped, so the batch becomes
            // the new selection.
            if (target.EventArgs.Count() > 1)
            {
                _selectedArrayItems.Clear();
            }

            if (viewModels == null)
            {
                HandleNewlyAddedArrays(target);
            }
            else
            {
                HandlePreviouslyRemovedArrays(target, viewModels);
            }

            // Raised by name so bindings to the row list and to Types refresh after rows were
            // added.
            OnPropertyChanged("ArrayTypes");
            OnPropertyChanged("Types");
        }

        /// <summary>
        /// Pastes array types from the clipboard: it unpacks the JSON payload, lets the service
        /// check each entry, creates the accepted types, reports those that were refused and
        /// announces the new ones in a single event.
        /// </summary>
        public void Paste()
        {
            List<IVariableType> bufferLibraries = new List<IVariableType>();
            var dataObject = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation? data = null;
            if (CanPaste && dataObject != null)
            {
                data = dataObject.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (data?.CopyProjectDetail?.CopiedModelType == CopyModelType.Array)
                {
                    var jsonData = new List<Dictionary<string, object>>();
                    var resfreshedData = new List<IDictionary<string, object>>();
                    var udtTypesDictionary = new Dictionary<string, object>();
                    var udtPasteInfos = new List<UdtPasteInfo>();
                    // Fills the entry dictionaries, the dictionary of referenced types and one
                    // paste info per entry; the out variable replaces the empty dictionary created
                    // just above.
                    CopyPasteHelper.PasteData(data, jsonData, out udtTypesDictionary, udtPasteInfos);

                    if (jsonData != null && udtTypesDictionary != null)
                    {
                        foreach (var item in jsonData)
                        {
                            UdtPasteInfo structInfo = udtPasteInfos.FirstOrDefault(x =>
                                x.Name == item["Name"].ToString());
                            // Only entries whose paste decision is still undecided (null) are
                            // checked; the service appends accepted entries to resfreshedData.
                            if (structInfo != null && structInfo.CanPaste == null)
                            {
                                _variableTypeService.CanPaste(item, udtTypesDictionary, udtPasteInfos,
                                    resfreshedData);
                            }
                        }

                        if (resfreshedData.Any())
                        {
                            int current = 1;
                            int total = resfreshedData.Count;
                            foreach (var newUdtType in resfreshedData)
                            {
                                IVariableType template = null;
                                // Progress is the share of entries handled so far; with 4 entries
                                // it publishes 25, 50, 75 and 100.
                                double percent = (((double)current) / total) * 100;
                                current++;
                                template = _variableTypeService.CreateVariableTypeFromJsonData(newUdtType,
                                    true, udtPasteInfos);
                                if (template != null)
                                {
                                    // Pasted types are created as non-symbol types.
                                    template.UpdateIsSymbol(false);
                                    bufferLibraries.Add(template);
                                }

                                _mEventAggregator?.GetEvent<CopyPasteProgressValueUpdated>()?.Publish((int) percent);
                            }
                        }
                    }

                    // Refused entries are reported even when nothing could be pasted.
                    ShowInformation(udtPasteInfos);

                    if (bufferLibraries.Count == 0)
                    {
                        return;
                    }

                    // The new types are synchronized before the added event is raised with the
                    // pasted marker.
                    bufferLibraries.Synchronize();
                    _variableTypeService.RaiseEventForAddedVariableTypes(bufferLibraries,
                        AddedUdtType.PastedVariableTypes);
                }
            }
        }

        /// <summary>
        /// Refreshes the inspector for this tab: it is emptied when the tab is not selected or
        /// nothing is selected internally; otherwise it shows the current row or the first entry of
        /// SelectedItems.
        /// </summary>
        public void SetObjectModels()
        {
            if (!IsSelected)
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            if (_selectedArrayItems.Count == 0)
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            if (SelectedItems.Count > 0)
            {
                VariableTypeItemViewModel? selectedItem =
                    SelectedTypeItemViewModel != null
                        ? SelectedTypeItemViewModel
                        : (VariableTypeItemViewModel) SelectedItems.FirstOrDefault();
                SetSelectedObjectViewModel(selectedItem);
            }
        }

        /// <summary>
        /// Stores the token so the added-type handler can be removed later; calling this twice
        /// replaces the stored token.
        /// </summary>
        public void SubscribeVariableTypeAddition()
        {
            arrayAddedToken =
                _variableTypeService.EventHandler.Subscribe<VariableTypeAddedEvent>(e => { OnArrayVariableAdded(e); });
        }

        /// <summary>
        /// Releases the added-type subscription and its token; a second call does nothing because
        /// the token is then null.
        /// </summary>
        public void UnsubscribeVariableAddition()
        {
            if (arrayAddedToken != null)
            {
                _variableTypeService.EventHandler.Unsubscribe(arrayAddedToken);
                arrayAddedToken.Dispose();
                arrayAddedToken = null;
            }
        }

        /// <summary>
        /// Clears both selection lists and releases the added-type and header-update subscriptions
        /// when called from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SelectedItems.Clear();
                _selectedArrayItems.Clear();
                UnsubscribeVariableAddition();
                _variableTypeService.EventHandler.Unsubscribe(dataChangedToken);
                dataChangedToken?.Dispose();
                dataChangedToken = null;
            }
        }

        /// <summary>
        /// Builds the clipboard payload: the save dictionaries of the selected arrays under "UDTs",
        /// and the info for their element types under "UDTTypeList". udtTypesList is passed by ref
        /// so the service can add each element type to the shared dictionary.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            int current = 1;
            int total = _selectedArrayItems.Count;
            Dictionary<string, object> copiedItems = new Dictionary<string, object>();
            List<IDictionary<string, object>> arraysDictionary = new List<IDictionary<string, object>>();
            Dictionary<string, object> udtTypesList = new Dictionary<string, object>();
            _selectedArrayItems.ForEach(variable =>
            {
                // The cast truncates; with 3 selected arrays the progress published is 33, 66 and
                // 100.
                double percent = (((double)current) / total) * 100;
                current++;
                IVariableType arrayVariable = variable.Model;

                if (arrayVariable != null)
                {
                    arraysDictionary.Add(arrayVariable.GetSaveDictionary());
                    IVariableType type = _variableTypeService.GetVariableTypeByName(arrayVariable.ElementTypeName);
                    _variableTypeService.GetVariableTypeInfo(ref udtTypesList, type);
                }

                _mEventAggregator?.GetEvent<CopyPasteProgressValueUpdated>()?.Publish((int) percent);
            });

            copiedItems.Add("UDTs", arraysDictionary);
            copiedItems.Add("UDTTypeList", udtTypesList);

            CopyInformation copyInformation = null;
            // With no array collected, null is returned and passed on to CopyData.
            if (arraysDictionary.Any())
            {
                copyInformation = new CopyInformation
                {
                    ClipboardData = Utilities.JsonHelper.Serialize(copiedItems, false)
                };

                copyInformation.CopyProjectDetail.CopiedModelType = CopyModelType.Array;
            }

            return copyInformation;
        }

        /// <summary>
        /// Creates rows for the array-kind types in an added event and records them as one undoable
        /// step. Each new row becomes the current selection as it is added.
        /// </summary>
        private void HandleNewlyAddedArrays(VariableTypeAddedEvent target)
        {
            IList<VariableTypeItemViewModel> viewModels = new List<VariableTypeItemViewModel>();

            foreach (IVariableType variableType in target.EventArgs)
            {
                if (variableType.VarTypeName == Bellero.DomainLayer.Interface.UdtTypes.Array)
                {
                    VariableTypeItemViewModel item =
                        new VariableTypeItemViewModel(variableType, _mEventAggregator, _variableTypeService, undoRedoFactory,
                            _variableApplicationLimit, getTypeFilter());
                    viewModels.Add(item);
                    SelectedTypeItemViewModel = item;
                    ArrayTypes.Add(item);
                    // The sync copies the internal selection before a batch item is appended to
                    // it, so SelectedItems lags by the current item.
                    UpdateSelectedItemsProperty(target.EventArgs);

                    // A single top-level addition stays selected; in a batch, each row is added to
                    // the internal selection instead.
                    if (target.EventArgs?.Count() == 1 && item.Parent == null)
                    {
                        SelectedTypeItemViewModel = item;
                    }
                    else if (target.EventArgs?.Count() > 1)
                    {
                        _selectedArrayItems.Add(item);
                    }
                }
            }

            // A change of a type to or from the array kind is not recorded as an addition, so
            // undoing it does not remove the row.
            if (target.EventArgs.Any(x => x.VarTypeName == Bellero.DomainLayer.Interface.UdtTypes.Array) &&
                target.AddedVariableType != AddedUdtType.ChangeVariableTypeFromToArray)
            {
                PushUndoableCommandToStack(target.EventArgs?.ToList(), viewModels, target.AddedVariableType);
            }
        }

        /// <summary>
        /// Restores view models of earlier removed types, pairing each one with the event's type at
        /// the same position. The event must hold at least as many types as there are view models.
        /// </summary>
        private void HandlePreviouslyRemovedArrays(VariableTypeAddedEvent target,
            IList<VariableTypeItemViewModel> viewModels)
        {
            int index = 0;
            foreach (VariableTypeItemViewModel viewModel in viewModels)
            {
                // The view model is rebound to the new model instance before it is listed again.
                viewModel.ReplaceWithNewModelInstance(target.EventArgs.ToList()[index]);
                ArrayTypes.Add(viewModel);

                if (target.EventArgs.Count() == 1 && viewModel.Parent == null)
                {
                    SelectedTypeItemViewModel = viewModel;
                }
                else if (target.EventArgs.Count() > 1)
                {
                    _selectedArrayItems.Add(viewModel);
                }

                index++;

                // If the view had no selection, it is synced and the restored row is selected.
                if (!SelectedItems.Any())
                {
                    UpdateSelectedItemsProperty(target.EventArgs);
                    SelectedTypeItemViewModel = viewModel;
                }
            }
        }

        /// <summary>
        /// True when the inspector shows exactly one object and that object equals this type.
        /// </summary>
        private bool IsSameVariableTypeInPi(IVariableType variableType)
        {
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(selectedObjectViewModel.SelectedObjectModels?.FirstOrDefault(), variableType);
        }

        /// <summary>
        /// Handles a row edit: it selects the edited row if needed, records the modified column and
        /// refreshes the add dialog's type list.
        /// </summary>
        private void OnVariableItemUpdated(object variableItemViewModel, object modifiedField)
        {
            // Resetting to empty first means listeners always see the new column name arrive, even
            // when it matches the previous one; a non-item argument leaves it empty.
            ModifiedColumn = "";
            VariableTypeItemViewModel item = variableItemViewModel as VariableTypeItemViewModel;

            if (item != null)
            {
                if (!item.Equals(SelectedTypeItemViewModel))
                {
                    SelectedTypeItemViewModel = item;
                }

                ModifiedColumn = modifiedField.ToString();
                AddViewModel.UpdateArrayTypeList();
            }
        }

        /// <summary>
        /// Pushes one command for all added types; pasted types are recorded with the Redo action,
        /// all other additions with Add.
        /// </summary>
        private void PushUndoableCommandToStack(IList<IVariableType>? variableTypes,
            IList<VariableTypeItemViewModel> createdViewModels, AddedUdtType arraytype)
        {
            UdtUndoableCommandArgs cmdArgs = new UdtUndoableCommandArgs(
                    arraytype == AddedUdtType.PastedVariableTypes
                        ? UndoableAction.Redo
                        : UndoableAction.Add,
                    _variableTypeService,
                    variableTypes.Select(x => x.Id).ToList(),
                    Bellero.DomainLayer.Interface.UdtTypes.Array)
                { ArrayViewModel = this };

            UdtUndoableCommand cmd = new UdtUndoableCommand(cmdArgs);
            UndoRedoStack.Push(cmd);
        }

        /// <summary>
        /// Reports only entries whose paste decision is explicitly false; undecided (null) entries
        /// are not listed.
        /// </summary>
        private void ShowInformation(List<UdtPasteInfo> udtNames)
        {
            IEnumerable<string> names =
                udtNames.Where(x => x.CanPaste == false).Select(x => x.Name);

            if (names.Any())
            {
                _variableTypeService.CreatePasteVariableTypeFailureInformation(
                    "INFO_VARIABLES_TYPE_NOTPASTED", names);
            }
        }

        /// <summary>
        /// With no internal selection, both the category info and the models of the inspector are
        /// cleared; otherwise SetObjectModels decides what to show.
        /// </summary>
        public void Focus()
        {
            if (_selectedArrayItems == null || !_selectedArrayItems.Any())
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            SetObjectModels();
        }
    }
}
