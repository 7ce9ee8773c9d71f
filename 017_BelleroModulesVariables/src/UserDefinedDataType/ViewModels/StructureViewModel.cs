/*
 * Presents the user-defined structure types of a variable-type service as a filterable list of
 * item view models, and keeps that list, the selection, the property inspector and the undo/redo
 * stack in step. The list is rebuilt from the service by SetStructureVariables whenever the filter
 * or the variable folder changes, and it is patched in place when the service raises added or
 * removed events. The grid's selection arrives through SelectionChangedCommand into
 * selectedStructureItems. From there it drives SelectedTypeItemViewModel, which in turn fills the
 * shared property inspector. Add, paste, remove and inspector edits are each pushed as a
 * UdtUndoableCommand onto the module-level stack, and copy and paste move structures through the
 * clipboard as JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Bellero.CommonControls.Helpers;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Modules.Variables.Helper;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.ViewModels;
using Bellero.Modules.Variables.VariableUndoableCommands;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using WPFLocalizeExtension.Extensions;
using Bellero.Infrastructure.Constants;

namespace Bellero.Modules.Variables.UserDefinedDataType.ViewModels
{
   public class StructureViewModel : FocusableBindableBase, IVariablesTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
   {
        #region Fields

        private readonly IVariableApplicationLimit _variableApplicationLimit;
        /// <summary>
        /// Only ever flipped, never set to a fixed value, so every assignment raises a change; the
        /// meaning lies in the change itself, not in true or false.
        /// </summary>
        private bool _cancelRowEdit;
        private ExpandDataGridArgs _expandDataGrid;
        private VariableTypeItemViewModel _highLightItem;
        /// <summary>
        /// Set to true or false and then straight back to null by ExpandAll and CollapseAll, so
        /// repeating the same command still produces a fresh change.
        /// </summary>
        private bool? _isExpandAll;
        private IProgressService _progressBarService;
        private VariableTypeItemViewModel _selectedTypeItemViewModel;
        /// <summary>
        /// True only while the Filter setter rebuilds the list; OnSelectedStructureChanged reads it
        /// to skip taking focus during a rebuild.
        /// </summary>
        private bool _isFiltering;
        private ObservableCollection<VariableTypeItemViewModel> _structureTypes;
        private IVariableTypeService _variableTypeService;
        private ICopyPasteGroup copyPasteGroup;
        private IEventSubscriptionToken dataChangedToken;
        private IDeleteGroup deleteGroup;
        private string filter;
        private bool isEnabled;
        private bool isSelected;
        private IEventAggregator mEventAggregator;
        private VariableUniverseItems mItemType;
        private string modifiedColumn;
        private ITargetService mTargetService;
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private ISelectedObjectViewModel selectedObjectViewModel;
        /// <summary>
        /// Working selection taken from the grid through OnSelectionChanged, and also filled by
        /// add, remove and feedback handling; SelectedItems is the copy pushed back to the view.
        /// </summary>
        private List<VariableTypeItemViewModel> selectedStructureItems;
        private IEventSubscriptionToken structureAddedtoken;
        /// <summary>
        /// Raised around the SelectedItems notification so the view's echo of that change is not
        /// read back as a new user selection.
        /// </summary>
        private bool suppressSelectedItemsChangedNotification;
        private IUndoRedoFactory undoRedoFactory;

        #endregion

        #region Constructors

        public StructureViewModel(IVariableTypeService udtService, IEventAggregator eventAggregator, ITargetService targetService,
            ISelectedObjectViewModel selectedObjectViewModel, IUndoRedoFactory undoRedoFactory)
        {
            // Dependencies are stored before the collection and filter are set, because the Filter
            // setter already builds item view models with the service, aggregator and undo
            // factory.
            this._variableTypeService = udtService;
            mTargetService = targetService;
            mEventAggregator = eventAggregator;
            this.undoRedoFactory = undoRedoFactory;

            this.StructureTypes = new ObservableCollection<VariableTypeItemViewModel>();
            // The Filter setter runs SetStructureVariables, so the list is already built here,
            // before the limit and the element editor below exist.
            Filter = string.Empty;
            this.selectedObjectViewModel = selectedObjectViewModel;
            ItemType = VariableUniverseItems.UserVariableType;

            InitializeEvents();

            // The delete group, progress service and copy/paste group are optional here
            // (null-conditional); the metadata factory is resolved by its registration name.
            var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            deleteGroup = container?.Resolve<IDeleteGroup>();
            _progressBarService = container?.Resolve<IProgressService>();
            copyPasteGroup = container?.Resolve<ICopyPasteGroup>();
            propertyInspectorMetadataFactory = container.Resolve<IPropertyInspectorMetadataFactory>("VariableTypePropertyInspectorMetadataFactory");

            selectedStructureItems = new List<VariableTypeItemViewModel>();
            AddStructureViewModel = new AddStructureViewModel(udtService, eventAggregator);
            _variableApplicationLimit = targetService.VariableService.VariableApplicationLimit;
            // The element editor gets a back-reference to this view model straight after it is
            // created.
            AddStructureElementViewModel = new AddStructureElementViewModel(udtService, eventAggregator, undoRedoFactory, _variableApplicationLimit);
            AddStructureElementViewModel.StructureViewModel = this;
            // Rebuilds the list now that _variableApplicationLimit is set, so every item view
            // model receives the real limit.
            SetStructureVariables();
            SelectedItems = new List<object>();

            // Always executable; every grid selection change is routed into OnSelectionChanged.
            SelectionChangedCommand = new DelegateCommand<IEnumerable>(
            list =>
            {
                OnSelectionChanged(list);
            },
            _ => true);

            _variableTypeService.EventHandler.Subscribe<VariableTypeServiceDataChangedArgs>(e => OnVarTypeNameChanged());
            _variableTypeService.EventHandler.Subscribe<CopyPasteProgressUpdated>(e => StructureCopyPasteProgressUpdated(e.EventArgs));

            // An edit inside a row selects that row and records the edited column through
            // OnVariableItemUpdated.
            mEventAggregator.GetEvent<UdtItemPropertyChanged>()?.Subscribe(x => OnVariableItemUpdated(x.SelectedRowItem, x.ModifiedColumn));
            _variableTypeService.EventHandler?.Subscribe<VariableTypeRemovedEvent>(OnStructureRemoved);
            // When the tab is selected on a folder change, the list is rebuilt and the
            // header-properties subscription is replaced. Unsubscribing the old token first keeps
            // a single subscription alive, and that subscription forwards each changed property
            // name to the selected item. When the tab is not selected, the subscription is only
            // dropped.
            mEventAggregator.GetEvent<SelectedVariableFolderChanged>()?.Subscribe(e =>
            {
                if (IsSelected)
                {
                    SetStructureVariables();
                    _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
                    dataChangedToken = _variableTypeService?.EventHandler.Subscribe<VariableTypeHeaderPropertiesUpdatedEvent>(
                    x =>
                    {
                        SelectedTypeItemViewModel?.OnPropertiesPropertyChanged(this,
                        new PropertyChangedWithNameEventArgs(x.PropertyName)
                        {
                            ActualPropertyName = x.PropertyName
                        });
                    });
                }
                else
                {
                    _variableTypeService?.EventHandler.Unsubscribe(dataChangedToken);
                }
            }
            );
            // Closing a project disposes every item and resets the filter, and resetting the
            // filter rebuilds the list from the service.
            mEventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(e =>
            {
                CleanUp();
                Filter = string.Empty;
            });
            // Unsubscribing before subscribing keeps HanldleShowStruct registered once for this
            // instance.
            mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Unsubscribe(HanldleShowStruct);
            mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Subscribe(HanldleShowStruct);
        }

        #endregion

        #region Public Properties

        public AddStructureElementViewModel AddStructureElementViewModel { get; private set; }

        public AddStructureViewModel AddStructureViewModel { get; private set; }

        public DelegateCommand<IEnumerable> SelectionChangedCommand { get; set; }

        /// <summary>
        /// Also backs CanDelete, so the delete command is enabled only while the working selection
        /// is non-empty.
        /// </summary>
        public bool CanRemove => selectedStructureItems != null && selectedStructureItems.Any();

        public string Filter
        {
            get => filter;

            set
            {
                // The try/finally clears _isFiltering even if the rebuild throws, so later
                // selections can take focus again.
                try
                {
                    _isFiltering = true;
                    filter = value;
                    SetStructureVariables();
                    OnPropertyChanged(() => Filter);
                }
                finally
                {
                    _isFiltering = false;
                }
            }
        }

        public ExpandDataGridArgs ExpandDataGrid
        {
            get => _expandDataGrid;

            set => SetProperty(ref _expandDataGrid, value);
        }

        public VariableTypeItemViewModel HighlightItem
        {
            get => _highLightItem;
            set => SetProperty(ref _highLightItem, value);
        }

        /// <summary>
        /// Only a selected top-level structure can be copied; elements (items with a Parent) cannot
        /// be copied on their own.
        /// </summary>
        public bool CanCopy => IsSelected && _selectedTypeItemViewModel != null && _selectedTypeItemViewModel.Parent == null;

        public bool CanCut => false;

        /// <summary>
        /// Pasting is offered only when the clipboard holds project copy information whose copied
        /// type is Structure, as written by Copy.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                var data = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    var model = data.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation;
                    return model?.CopiedModelType == CopyModelType.Structure;
                }
                return false;
            }
        }

        public string Id
        {
            get => id;
            set
            {
                // A change notification is raised only when the value actually differs.
                if (!id.Equals(value))
                {
                    id = value;
                    OnPropertyChanged(() => Id);
                }
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;

            set
            {
                isEnabled = value;
                OnPropertyChanged(() => IsEnabled);
            }
        }

        public bool IsSelected
        {
            get => isSelected;

            set
            {
                if (!isSelected.Equals(value))
                {
                    isSelected = value;
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }

        public VariableUniverseItems ItemType
        {
            get => mItemType;
            set => mItemType = value;
        }

        public string ModifiedColumn
        {
            get => modifiedColumn;

            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// The setter runs its side effects on every assignment, even the same value. In order it
        /// notifies, enables the view, refreshes the copy/paste commands, publishes
        /// SelectedVariableTypeChanged and updates the property inspector; assigning null disables
        /// the view and leaves the inspector as it is.
        /// </summary>
        public VariableTypeItemViewModel SelectedTypeItemViewModel
        {
            get => _selectedTypeItemViewModel;
            set
            {
                _selectedTypeItemViewModel = value;
                OnPropertyChanged("SelectedTypeItemViewModel");
                IsEnabled = value != null;
                copyPasteGroup?.CanExecuteChanged();
                mEventAggregator.GetEvent<SelectedVariableTypeChanged>()?.Publish(_selectedTypeItemViewModel);
                OnSelectedStructureChanged(_selectedTypeItemViewModel);
            }
        }

        public ObservableCollection<VariableTypeItemViewModel> StructureTypes
        {
            get => _structureTypes;

            // CleanUp disposes and clears the current collection before it is replaced, so the old
            // item view models are released.
            set
            {
                CleanUp();
                _structureTypes = value;
            }
        }

        #endregion

        public bool CancelRowEdit
        {
            get => _cancelRowEdit;

            set
            {
                _cancelRowEdit = value;
                OnPropertyChanged("CancelRowEdit");
            }
        }

        public bool CanCollapseAll => true;

        public bool CanDelete => CanRemove;

        public bool CanExpandAll => true;

        public DelegateCommand CollapseAllCommand { get; set; }
        public DelegateCommand ExpandAllCommand { get; set; }

        public bool? IsExpandAll
        {
            get => _isExpandAll;
            set
            {
                _isExpandAll = value;
                OnPropertyChanged(() => IsExpandAll);
            }
        }

        /// <summary>
        /// The stack is looked up from the factory on every access rather than being cached.
        /// </summary>
        public IUndoRedoStack UndoRedoStack => undoRedoFactory.GetUndoRedoStack(UndoableModule.UserVariables, UndoRedoStackType.ModuleLevel);

        /// <summary>
        /// Flips CancelRowEdit before disposing, so a pending row edit is abandoned before its
        /// items go away. The method clears both the view's selection and the whole list, and it
        /// resets SelectedTypeItemViewModel in between.
        /// </summary>
        public void CleanUp()
        {
            if (SelectedItems?.Count > 0)
            {
                CancelRowEdit = !CancelRowEdit;
                foreach (var item in SelectedItems)
                {
                    if (item is VariableTypeItemViewModel variableItem)
                    {
                        variableItem.Dispose();
                    }
                }
                SelectedItems.Clear();
            }

            SelectedTypeItemViewModel = null;

            if (_structureTypes != null && _structureTypes.Count > 0)
            {
                CancelRowEdit = !CancelRowEdit;
                foreach (var item in _structureTypes)
                {
                    item.Dispose();
                }

                _structureTypes.Clear();
            }
        }

        public void Copy()
        {
            // The static enum flag is switched on only for the duration of the copy and is reset
            // in finally, so neither the early return nor an exception leaves it on.
            try
            {
                IPropertyValueExtensions.ConsiderEnumItemsOnGetSaveDictionary = true;
                if (!CanCopy)
                {
                    return;
                }
                // CreateClipboardData returns null when no selected top-level item has a model.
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

        public void Deactivate()
        {
            CancelRowEdit = !CancelRowEdit;
        }

        public void Delete()
        {
            Remove();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With nothing selected the inspector is cleared; otherwise SetObjectModels decides what
        /// it shows.
        /// </summary>
        public void Focus()
        {
            if (selectedStructureItems == null || !selectedStructureItems.Any())
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            SetObjectModels();
        }

        public void LoadData(IVariableUniverseItem variableUniverseItem)
        {
        }

        /// <summary>
        /// Added events are handled only while this tab is selected.
        /// </summary>
        public void OnStructureAdded(VariableTypeAddedEvent target, IList<VariableTypeItemViewModel> viewModels = null)
        {
            if (!IsSelected)
            {
                return;
            }

            // A batch of several types replaces the working selection with the new batch, which
            // SetSelectedItem and HandlePreviouslyRemovedStructures fill. A single added type
            // becomes SelectedTypeItemViewModel instead.
            if (target.EventArgs.Count() > 1)
            {
                selectedStructureItems.Clear();
            }

            // Without view models the types are new and get fresh view models plus an undo entry.
            // Callers that pass view models reinsert those existing instances around the new model
            // objects.
            if (viewModels == null)
            {
                HandleNewlyAddedStructures(target);
            }
            else
            {
                HandlePreviouslyRemovedStructures(target, viewModels);
            }

            // The working selection is mirrored to SelectedItems, and the list change is announced
            // once the whole batch is in.
            UpdateSelectedItemsProperty(target.EventArgs);
            OnPropertyChanged("StructureTypes");
        }

        /// <summary>
        /// Fills the PasteData output buffers, then runs each pending structure name through the
        /// service's paste check, which collects the pastable dictionaries. Each collected
        /// dictionary is turned into a type, failures are reported, and the created types are
        /// synchronised. The types are then raised as PastedVariableTypes, and that added event
        /// reaches OnStructureAdded, which records a Paste undo entry.
        /// </summary>
        public void Paste()
        {
            var varTypes = new List<IVariableType>();
            var data = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation clipboardData = null;
            if (CanPaste && data != null)
            {
                clipboardData = data.GetClipboardData(typeof(CopyInformation)) as CopyInformation;
                if (clipboardData != null && clipboardData.CopyProjectDetail.CopiedModelType == CopyModelType.Structure)
                {
                    var udtsStructureData = new List<Dictionary<string, object>>();
                    var arraysDictionary = new List<IDictionary<string, object>>();
                    var udttypes = new Dictionary<string, object>();
                    var udtNames = new List<UdtPasteInfo>();
                    CopyPasteHelper.PasteData(clipboardData, udtsStructureData, out udttypes, udtNames);

                    if (udtsStructureData != null && udttypes != null)
                    {
                        foreach (var item in udtsStructureData)
                        {
                            // Only structures that PasteData listed in udtNames and whose paste
                            // decision is still open (CanPaste null) are sent to the service
                            // check.
                            var existPaste = udtNames.FirstOrDefault(x => x.Name == item["Name"].ToString());
                            if (existPaste != null)
                            {
                                if (!existPaste.CanPaste.HasValue)
                                {
                                    _variableTypeService.CanPaste(item, udttypes, udtNames, arraysDictionary);
                                }
                            }
                        }

                        if (arraysDictionary.Any())
                        {
                            var cnt = 1;
                            var structureDataList = arraysDictionary;
                            var totalStrcture = structureDataList.Count;
                            foreach (var item in structureDataList)
                            {
                                // Progress is published before each item is created. With four
                                // dictionaries, the values are 25, 50, 75 and 100.
                                var percent = (double)cnt / totalStrcture * 100;
                                cnt++;
                                IVariableType variableTypeItem = null;
                                variableTypeItem = _variableTypeService.CreateVariableTypeFromJsonData(item, true, udtNames);
                                if (variableTypeItem != null)
                                {
                                    // Pasted types are marked as not being symbols.
                                    variableTypeItem.UpdateIsSymbol(false);
                                    varTypes.Add(variableTypeItem);
                                }

                                mEventAggregator?.GetEvent<CopyPasteProgressValueUpdated>()?.Publish((int)percent);
                            }
                        }
                    }

                    // Failures are reported even when nothing could be pasted, before the early
                    // return below.
                    ShowInformation(udtNames);
                    if (varTypes.Count == 0)
                    {
                        return;
                    }

                    varTypes.Synchronize();
                    _variableTypeService.RaiseEventForAddedVariableTypes(varTypes, AddedUdtType.PastedVariableTypes);
                }
            }
        }

        /// <summary>
        /// True when the inspector already shows exactly this one model, which lets
        /// SetSelectedObjectViewModel skip rebuilding the same view.
        /// </summary>
        private bool IsSameVariableTypeInPi(IVariableType variableType)
        {
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), variableType);
        }

        /// <summary>
        /// Clears the inspector when the tab is not selected or nothing is selected. Otherwise it
        /// shows SelectedTypeItemViewModel, falling back to the first entry of SelectedItems.
        /// </summary>
        public void SetObjectModels()
        {
            if (!IsSelected)
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }
            if (selectedStructureItems.Count == 0)
            {
                selectedObjectViewModel.SelectedObjectModels = null;
                return;
            }

            var selectedStructArray = SelectedTypeItemViewModel ?? (VariableTypeItemViewModel)SelectedItems.FirstOrDefault();
            SetSelectedObjectViewModel(selectedStructArray);
        }

        public void SubscribeVariableTypeAddition()
        {
            structureAddedtoken = _variableTypeService.EventHandler.Subscribe<VariableTypeAddedEvent>(e => OnStructureAdded(e));
        }

        /// <summary>
        /// The token is unsubscribed, disposed and nulled, so a second call does nothing.
        /// </summary>
        public void UnsubscribeVariableAddition()
        {
            if (structureAddedtoken != null)
            {
                _variableTypeService.EventHandler.Unsubscribe(structureAddedtoken);
                structureAddedtoken.Dispose();
                structureAddedtoken = null;
            }
        }

        /// <summary>
        /// Releases the selection lists and the two service subscriptions held through tokens: type
        /// addition and header-properties updates.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SelectedItems.Clear();
                selectedStructureItems.Clear();
                UnsubscribeVariableAddition();
                _variableTypeService.EventHandler.Unsubscribe(dataChangedToken);
                dataChangedToken?.Dispose();
                dataChangedToken = null;
            }
        }

        private void CollapseAll()
        {
            IsExpandAll = false;
            IsExpandAll = null;
        }

        /// <summary>
        /// Serialises the selected top-level structures into a dictionary with "UDTs", holding each
        /// structure's save dictionary, and "UDTTypeList". GetVariableTypeInfo adds to the second
        /// through ref, for the element type of every child, so referenced types travel with the
        /// copy. Progress is published per structure; three structures give about 33.3, 66.7 and
        /// 100.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            var arraysDictionary = new List<IDictionary<string, object>>();
            var copyItemsDictionary = new Dictionary<string, object>();
            var udtTypes = new Dictionary<string, object>();
            var items = selectedStructureItems.Where(x => x.Parent == null);
            var total = items.Count();
            var current = 1;
            items.ForEach(variable =>
            {
                var percent = (double)current / total * 100;
                current++;
                var model = variable.Model;
                if (model != null)
                {
                    arraysDictionary.Add(model.GetSaveDictionary());
                    foreach (var child in model.Children)
                    {
                        var variableTypeItem = _variableTypeService.GetVariableTypeByName(child.ElementTypeName);
                        _variableTypeService.GetVariableTypeInfo(ref udtTypes, variableTypeItem);
                    }
                }

                mEventAggregator.GetEvent<CopyPasteProgressValueUpdated>()?.Publish(percent);
            });

            copyItemsDictionary.Add("UDTs", arraysDictionary);
            copyItemsDictionary.Add("UDTTypeList", udtTypes);
            CopyInformation clipboardData = null;

            // When no structure produced a save dictionary, null is returned and no clipboard data
            // is built.
            if (arraysDictionary.Any())
            {
                clipboardData = new CopyInformation()
                {
                    ClipboardData = JsonHelper.Serialize(copyItemsDictionary, false)
                };

                clipboardData.CopyProjectDetail.CopiedModelType = CopyModelType.Structure;
            }

            return clipboardData;
        }

        /// <summary>
        /// Runs in two passes. Structures come first: each gets a view model, which is appended to
        /// StructureTypes and selected or added to the batch selection. Elements come second: each
        /// is looked up among the children of its parent's new view model by parent Id and element
        /// name. The returned list therefore holds structures before elements.
        /// </summary>
        private IList<VariableTypeItemViewModel> CreateVariableTypeItemViewModels(IEnumerable<IVariableType> variableTypes)
        {
            IList<VariableTypeItemViewModel> viewModels = new List<VariableTypeItemViewModel>();
            foreach (var item in variableTypes.Where(x => x.VarTypeName == UdtTypes.Structure))
            {
                if (item.VarTypeName == UdtTypes.Structure)
                {
                    var createdStruct =
                        new VariableTypeItemViewModel(item, mEventAggregator, _variableTypeService, undoRedoFactory,
                            _variableApplicationLimit, getTypeFilter());

                    // The details button is shown only for structures that have elements.
                    if (createdStruct.Children.Count > 0)
                    {
                        createdStruct.IsDetailsButtonVisible = true;
                    }

                    viewModels.Add(createdStruct);
                    StructureTypes.Add(createdStruct);
                    SetSelectedItem(variableTypes, createdStruct);
                }
            }
            foreach (var variableType in variableTypes.Where(x => x.VarTypeName == UdtTypes.StructureElement))
            {
                var structArray = StructureTypes.FirstOrDefault(x => x.Model.Id == (variableType.Parent as IVariableType)?.Id);
                var createdStructElement = structArray?.Children.FirstOrDefault(x => x.Model.Name == variableType.Name);
                if (createdStructElement != null)
                {
                    viewModels.Add(createdStructElement);
                }
            }
            return viewModels;
        }

        private void ExpandAll()
        {
            IsExpandAll = true;
            IsExpandAll = null;
        }

        /// <summary>
        /// A non-blank filter matches anywhere in FullName, case-insensitively under the current
        /// culture; for example "mot" matches "Motor_Data". A blank or whitespace filter accepts
        /// every type.
        /// </summary>
        private Func<IVariableType, bool> getTypeFilter()
        {
            Func<IVariableType, bool> typeFilter;
            if (!string.IsNullOrWhiteSpace(Filter))
            {
                typeFilter =
                    x => x.FullName.IndexOf(Filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
            else
            {
                typeFilter = x => true;
            }
            return typeFilter;
        }

        private void HandleNewlyAddedStructures(VariableTypeAddedEvent target)
        {
            IList<VariableTypeItemViewModel> createdViewModels;
            // Attaching a symbol creates no new rows. The existing element with the event's name
            // under its parent structure becomes the only selection, and no undo entry is recorded
            // here.
            if (target.AddedVariableType == AddedUdtType.SymbolAttach)
            {
                var targetFirstEvent = target.EventArgs?.FirstOrDefault();
                if (targetFirstEvent == null)
                {
                    return;
                }

                var createdStruct = StructureTypes.Where(x => Equals(x.Model, targetFirstEvent.Parent)).FirstOrDefault()?
                    .Children?.Where(x => x.Model.Name == targetFirstEvent.Name).FirstOrDefault();

                SelectedTypeItemViewModel = createdStruct;
                selectedStructureItems.Clear();
                selectedStructureItems.Add(createdStruct);
            }
            else
            {
                createdViewModels = CreateVariableTypeItemViewModels(target.EventArgs);
                // An undo entry is recorded only for structure or element additions that are not
                // template additions and that produced view models. Its type is taken from the
                // first created view model, which is a structure whenever one was added.
                if (target.EventArgs.Any(x => x.VarTypeName == UdtTypes.Structure || x.VarTypeName == UdtTypes.StructureElement) &&
                    target.AddedVariableType != AddedUdtType.TemplateAdded && createdViewModels.Count > 0)
                {
                    var udtType = createdViewModels.FirstOrDefault()?.Model.VarTypeName;

                    if (udtType != null)
                    {
                        PushUndoableCommandToStack(target.EventArgs?.ToList(), createdViewModels, target.AddedVariableType, udtType.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs view models with event arguments by position. The i-th view model receives the
        /// i-th added type, but only top-level view models are re-attached and reinserted, while
        /// the index advances for every view model. Both sequences therefore have to be in the same
        /// order.
        /// </summary>
        private void HandlePreviouslyRemovedStructures(VariableTypeAddedEvent target, IList<VariableTypeItemViewModel> viewModels)
        {
            var i = 0;
            foreach (var viewModel in viewModels)
            {
                if (viewModel.Parent == null)
                {
                    viewModel.ReplaceWithNewModelInstance(target.EventArgs.ToList()[i]);
                    StructureTypes.Add(viewModel);
                }

                // A single re-added structure is selected directly; in a batch, every view model,
                // including elements, joins the working selection.
                if (target.EventArgs.Count() == 1 && viewModel.Parent == null)
                {
                    SelectedTypeItemViewModel = viewModel;
                }
                else if (target.EventArgs.Count() > 1)
                {
                    selectedStructureItems.Add(viewModel);
                }

                i++;
            }
        }

        /// <summary>
        /// Locates the type a feedback entry refers to. A matching structure is highlighted, and
        /// its property name stays pending until the next SelectPropertyInspectorTab call. A
        /// matching element has its parent row expanded, becomes the only selection, fills the
        /// inspector and opens the named property right away.
        /// </summary>
        private void HanldleShowStruct(VariableFeedbackSelectedEventArgs obj)
        {
            foreach (var structure in StructureTypes)
            {
                if (structure.Model.Id == obj.VariableID)
                {
                    _errorPropertyName = obj.Property;
                    HighlightItem = structure;
                    return;
                }

                if (structure.Children != null && structure.Children.Any())
                {
                    var element = structure.Children.FirstOrDefault(x => x.Model.Id == obj.VariableID);
                    if (element != null)
                    {
                        _errorPropertyName = obj.Property;
                        ExpandDataGrid = new ExpandDataGridArgs
                        {
                            Parent = structure,
                            Child = element
                        };
                        selectedStructureItems.Clear();
                        selectedStructureItems.Add(element);
                        SetSelectedObjectModelOfStructureElement();
                        SelectPropertyInspectorTab();
                        return;
                    }
                }
            }
        }

        private void InitializeEvents()
        {
            ExpandAllCommand = new DelegateCommand(ExpandAll, () => CanExpandAll);
            CollapseAllCommand = new DelegateCommand(CollapseAll, () => CanCollapseAll);
            SubscribeVariableTypeAddition();
        }

        /// <summary>
        /// Null selections are ignored. Otherwise the view takes focus (except while filtering),
        /// publishes an unselect with null so the previous object is released, and shows the new
        /// item in the inspector.
        /// </summary>
        private void OnSelectedStructureChanged(VariableTypeItemViewModel selectedTypeItemViewModel)
        {
            if (selectedTypeItemViewModel != null)
            {
                if (!_isFiltering)
                {
                    TryFocusMe();
                }
                mEventAggregator.GetEvent<UnselectObjectEvent>()?.Publish(null);
                SetSelectedObjectViewModel(selectedTypeItemViewModel);
            }
        }

        /// <summary>
        /// A null list empties the working selection. Otherwise the selected item view models are
        /// kept, and a single selected element becomes SelectedTypeItemViewModel. The finally block
        /// refreshes the delete command in every case, including the suppressed-free null path.
        /// </summary>
        private void OnSelectionChanged(IEnumerable selectedItems)
        {
            if (suppressSelectedItemsChangedNotification)
            {
                return;
            }

            try
            {
                if (selectedItems == null)
                {
                    selectedStructureItems = new List<VariableTypeItemViewModel>();
                    return;
                }

                selectedStructureItems = selectedItems.OfType<VariableTypeItemViewModel>().ToList();
                SetSelectedObjectModelOfStructureElement();
                SelectPropertyInspectorTab();
            }
            finally
            {
                deleteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Cancels any row edit before rows disappear, then removes each type in turn. Only the
        /// last type's follow-up item is kept: its parent for an element, or the last remaining
        /// structure. If the list ends up empty or there is no such item, the inspector is cleared.
        /// </summary>
        private void OnStructureRemoved(VariableTypeRemovedEvent obj)
        {
            VariableTypeItemViewModel nextSelectedItem = null;
            SetCancelEdit(obj.EventArgs);
            foreach (var variableType in obj.EventArgs)
            {
                nextSelectedItem = RemoveItem(variableType);
            }

            OnVarTypeNameChanged();
            if (StructureTypes.Any() && nextSelectedItem != null)
            {
                SelectedTypeItemViewModel = nextSelectedItem;
                return;
            }

            selectedObjectViewModel.SelectedObjectModels = null;
        }

        private void OnVarTypeNameChanged()
        {
        }

        private void OnVariableItemUpdated(object variableItemViewModel, object modifiedField)
        {
            // The column is reset before any new value is set, so an update from an unknown row
            // leaves it empty.
            ModifiedColumn = "";
            var variableItem = variableItemViewModel as VariableTypeItemViewModel;
            if (variableItem != null)
            {
                if (!variableItem.Equals(SelectedTypeItemViewModel))
                {
                    SelectedTypeItemViewModel = variableItem;
                }

                ModifiedColumn = modifiedField.ToString();
                // The element editor's structure list is refreshed after every row edit.
                AddStructureElementViewModel.UpdateStructureList();
            }
        }

        private void PushUndoableCommandToStack(IList<IVariableType> variableTypes, IList<VariableTypeItemViewModel> createdViewModels,
            AddedUdtType structuretype, UdtTypes udtType)
        {
            // Pasted types are recorded as Paste and every other addition as Add; the command
            // keeps the Ids of all added types.
            var command = new UdtUndoableCommand(new UdtUndoableCommandArgs(
                structuretype == AddedUdtType.PastedVariableTypes ? UndoableAction.Paste : UndoableAction.Add,
                _variableTypeService, variableTypes.Select(x => x.Id).ToList(), udtType)
            {
                StructureViewModel = this
            });
            UndoRedoStack.Push(command, false, false);
        }

        /// <summary>
        /// Deletes the removable part of the working selection as one undo entry.
        /// </summary>
        private void Remove()
        {
            if (selectedStructureItems == null)
            {
                return;
            }

            var varTypeIds = new List<int>();
            var varTypeIdList = new List<VariableTypeItemViewModel>();
            var parentIds = new List<VariableTypeItemViewModel>();

            // When a structure and some of its elements are selected together, those elements are
            // dropped, because removing the structure covers them. Selecting structure A and its
            // element A.x therefore removes only A.
            if (selectedStructureItems.Count > 1)
            {
                var selectedStructuresParents = selectedStructureItems.Where(x => x.Children.Count == 0 && x.Parent != null);
                foreach (var item in selectedStructuresParents)
                {
                    if (selectedStructureItems.Any(x => Equals(x.Model, item.Parent)))
                    {
                        parentIds.Add(item);
                    }
                }
            }

            foreach (var item in selectedStructureItems.ToList().Except(parentIds))
            {
                if (item != null)
                {
                    var canRemove = _variableTypeService.CanRemove(item.FullName, (item.Parent as IVariableType)?.FullName);
                    if (canRemove)
                    {
                        varTypeIds.Add(item.Model.Id);
                        varTypeIdList.Add(item);
                    }
                }
            }

            // If any removable item is a symbol, nothing at all is removed.
            if (varTypeIdList.Any(x => x.Model.IsSymbol))
            {
                return;
            }

            // The undo command's type comes from the first selected item, even when the selection
            // mixes structures and elements.
            var structureType = selectedStructureItems.FirstOrDefault()?.Model.VarTypeName;

            if (structureType == null)
            {
                return;
            }

            var udtArgs = new UdtUndoableCommandArgs(UndoableAction.Remove, _variableTypeService, varTypeIds, structureType.Value);
            udtArgs.StructureViewModel = this;
            // Removals go through the service first, and the undo entry is pushed only after them,
            // and only when at least one item passed CanRemove.
            if (varTypeIds.Count > 0)
            {
                var command = new UdtUndoableCommand(udtArgs);
                foreach (var item in varTypeIdList)
                {
                    if (item != null)
                    {
                        _variableTypeService.Remove(item.FullName, (item.Parent as IVariableType)?.FullName, 0);
                        // Removed top-level structures are also dropped from the element editor's
                        // list and from SelectedItems.
                        if (item.Parent == null)
                        {
                            AddStructureElementViewModel?.RemoveSelectedStructureItemOnDelete(item);
                            SelectedItems.Remove(item);
                        }
                    }
                }

                UndoRedoStack.Push(command, false, false);
            }
        }

        /// <summary>
        /// Returns the item to select afterwards. For an element, this is its parent structure, and
        /// the list is left untouched. For a structure, matched by reference, the view model is
        /// taken out of the selection, disposed and removed, and the last remaining structure is
        /// returned, or null if none is left.
        /// </summary>
        private VariableTypeItemViewModel RemoveItem(IVariableType item)
        {
            if (item.Parent != null)
            {
                return StructureTypes.FirstOrDefault(x => Equals(x.Model, item.Parent));
            }

            var structure = StructureTypes.FirstOrDefault(x => x.Model == item);
            if (structure != null)
            {
                selectedStructureItems.Remove(structure);
                var index = StructureTypes.IndexOf(structure);
                structure.Dispose();
                StructureTypes.RemoveAt(index);
            }

            return StructureTypes.LastOrDefault();
        }

        /// <summary>
        /// Navigation to the pending property happens at most once, because the name is cleared on
        /// every call.
        /// </summary>
        private void SelectPropertyInspectorTab()
        {
            if (!string.IsNullOrEmpty(_errorPropertyName))
            {
                mEventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(_errorPropertyName);
            }

            _errorPropertyName = string.Empty;
        }

        /// <summary>
        /// Only non-empty removals toggle the row-edit cancellation.
        /// </summary>
        private void SetCancelEdit(IEnumerable<IVariableType> eventArgs)
        {
            if (eventArgs != null && eventArgs.Any())
            {
                CancelRowEdit = !CancelRowEdit;
            }
        }

        /// <summary>
        /// One added type becomes SelectedTypeItemViewModel; in a batch, each created structure is
        /// appended to the working selection instead.
        /// </summary>
        private void SetSelectedItem(IEnumerable<IVariableType> varTypes, VariableTypeItemViewModel created)
        {
            var count = varTypes.Count();
            if (count == 1)
            {
                SelectedTypeItemViewModel = created;
                return;
            }

            if (count > 1)
            {
                selectedStructureItems.Add(created);
            }
        }

        /// <summary>
        /// Only a single selected element is promoted to SelectedTypeItemViewModel; structures and
        /// multi-selections are left as they are.
        /// </summary>
        private void SetSelectedObjectModelOfStructureElement()
        {
            if (selectedStructureItems.Count == 1 && selectedStructureItems.FirstOrDefault()?.Type == UdtTypes.StructureElement)
            {
                SelectedTypeItemViewModel = selectedStructureItems.FirstOrDefault() ?? (VariableTypeItemViewModel)SelectedItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// The inspector is refilled only while the tab is selected and the inspector is not
        /// already showing this model. The metadata is set first; the selection is then reset to
        /// null before the new one-item collection is assigned, so a change is always raised.
        /// Inspector edits are routed to UpdateUndoStackFromPropertyInspector.
        /// </summary>
        private void SetSelectedObjectViewModel(VariableTypeItemViewModel selectedTypeItemViewModel)
        {
            if (selectedTypeItemViewModel != null && IsSelected && !IsSameVariableTypeInPi(selectedTypeItemViewModel.Model))
            {
                var model = selectedTypeItemViewModel.Model;
                selectedObjectViewModel.PresentationProperties = propertyInspectorMetadataFactory?.GetPresentationProperties(model);
                selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(model);
                selectedObjectViewModel.SelectedObjectModels = null;
                selectedObjectViewModel.SelectedObjectModels = new ObservableCollection<IPropertyObject> { model };
                selectedObjectViewModel.UpdateUndoStack = UpdateUndoStackFromPropertyInspector;
            }
        }

        /// <summary>
        /// The new list is built before CleanUp disposes the old one. A structure is kept when its
        /// view model, which is given the same filter, reports itself visible, or when the
        /// structure's own full name passes the filter. The first structure is then selected, or
        /// null if none is left.
        /// </summary>
        private void SetStructureVariables()
        {
            var typeFilter = getTypeFilter();
            var structures = new ObservableCollection<VariableTypeItemViewModel>();
            foreach (var variableType in _variableTypeService.GetUserDefinedVariableTypes().Where(x => x.VarTypeName == UdtTypes.Structure))
            {
                var structure = new VariableTypeItemViewModel(variableType, mEventAggregator, _variableTypeService, undoRedoFactory,
                    _variableApplicationLimit, typeFilter);
                if (structure.IsVisible || typeFilter(variableType))
                {
                    structures.Add(structure);
                    if (structure.Children.Count > 0)
                    {
                        structure.IsDetailsButtonVisible = true;
                    }
                }
            }

            CleanUp();
            Microsoft.Practices.Prism.CollectionExtensions.AddRange(StructureTypes, structures);
            OnPropertyChanged(() => StructureTypes);
            SelectedTypeItemViewModel = StructureTypes.FirstOrDefault();
        }

        private void ShowInformation(List<UdtPasteInfo> udtNames)
        {
            // Only names whose paste check explicitly failed are reported; names still undecided
            // (null) are not.
            var notPastedNames = udtNames.Where(x => x.CanPaste == false).Select(x => x.Name);
            if (notPastedNames.Any())
            {
                _variableTypeService.CreatePasteVariableTypeFailureInformation("INFO_VARIABLES_TYPE_NOTPASTED", notPastedNames);
            }
        }

        private void StructureCopyPasteProgressUpdated(int progress)
        {
            _progressBarService?.ChangeProgress(Convert.ToInt32(progress));
        }

        /// <summary>
        /// SelectedItems is replaced with a new list copied from the working selection.
        /// Notifications from the view are suppressed only while its change is raised.
        /// </summary>
        private void UpdateSelectedItemsProperty(IEnumerable<IVariableType> target)
        {
            SelectedItems = selectedStructureItems.ToList<object>();
            suppressSelectedItemsChangedNotification = true;
            OnPropertyChanged(() => SelectedItems);
            suppressSelectedItemsChangedNotification = false;
        }

        /// <summary>
        /// Turns an inspector edit into a Modify undo entry that holds the old and new values.
        /// Every property other than "Name" is treated as part of the property collection, with
        /// "Name" as the view-model property. If no localized format is found, editing Comment on
        /// Motor is described as "Change Value Motor [Comment]".
        /// </summary>
        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue,
            object newValue)
        {
            if (target is IVariableType item)
            {
                var args = new UdtUndoableCommandArgs(UndoableAction.Modify, _variableTypeService,
                    new List<int> { item.Id }, UdtTypes.None);
                args.PropertyName = propertyName;
                args.OldValue = UndoRedoHelper.GetValueData(oldValue);
                args.NewValue = UndoRedoHelper.GetValueData(newValue);
                args.IsUnderPropertyCollection = propertyName != "Name";
                args.ViewModelPropertyName = args.IsUnderPropertyCollection ? "Name" : string.Empty;
                var command = new UdtUndoableCommand(args);
                command.Description = string.Format(CultureInfo.InvariantCulture,
                    LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly +
                    "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", item.Name, propertyName);
                UndoRedoStack.Push(command, false, false);
            }
        }

        #region Private Members

        /// <summary>
        /// Property name from the last feedback selection that is waiting to be opened in the
        /// inspector; SelectPropertyInspectorTab consumes it and resets it.
        /// </summary>
        private string _errorPropertyName = string.Empty;
        private string id = string.Empty;

        #endregion
    }
}
