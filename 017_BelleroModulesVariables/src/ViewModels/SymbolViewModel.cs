/*
 * Backs a symbol view of variables. It loads either one row per symbol folder, with that folder's
 * variables as children, or the top-level variables of one named symbol folder and its direct
 * subfolders. It keeps those rows in step with add, remove and folder events from the variable
 * service and the event aggregator. Grid selection flows through SelectionChangedCommand into
 * selectedSymbolVariables and SelectedItemViewModel, which pushes the chosen variable into the
 * shared property inspector and registers an undo callback for its edits. Copy and cut serialize
 * the selected variables to the clipboard, delete pushes an undoable removal before calling the
 * service, and CleanUp disposes the row view models before each reload. A target property drives
 * EnableDataSharing, which is rechecked when the target, the project or that property changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.CommonControls.Helpers;
using Bellero.CommonControls.Interfaces;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Modules.Variables.Interfaces;
using Bellero.Modules.Variables.VariableUndoableCommands;
using Bellero.SharedInterfaces.Interfaces;
using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
using Bellero.Utilities;
using System.Windows;
using WPFLocalizeExtension.Extensions;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.Modules.Variables.ViewModels
{
    /// <summary>
    /// Implements the clipboard, delete, undo and focus interfaces, so the shared copy-paste and
    /// delete groups can query CanCopy, CanCut and CanDelete and then call Copy, Cut or Delete on
    /// this instance.
    /// </summary>
    public sealed class SymbolViewModel : FocusableBindableBase, IVariablesTabViewModel, ICopyPaste, IDisposable, IUndoable, IDelete, IFocusableView
    {
        private ObservableCollection<IVariableFolder> _folders = new ObservableCollection<IVariableFolder>();
        /// <summary>
        /// Backing store for SymbolVariables: the top-level variables of the selected symbol
        /// folder. Array elements are not rows here; they live in each row's Children collection.
        /// </summary>
        private ObservableCollection<VariableItemViewModel> _symbolImportVariables = new ObservableCollection<VariableItemViewModel>();

        /// <summary>
        /// The same setting has two spellings. The dotted form is matched against PropertyChanged
        /// names in targetOnPropertyChanged, and the semicolon form is the key used with the
        /// target's Properties indexer in OpcEnable.
        /// </summary>
        private const string OPC_ENABLE = "OPCSettings.EnableOPCSetting";
        private const string OPC_ENABLE_PATH = "OPCSettings;EnableOPCSetting";
        private bool _enableDataSharing;
        private ILocalizationFactory _localizationFactory;
        private VariableItemViewModel _selectedItemViewModel;
        private ITargetService _targetService;
        /// <summary>
        /// Both groups come from the container. They are told about changes through
        /// CanExecuteChanged after a selection, clipboard or removal change, so the shared commands
        /// query this view again.
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;
        private IDeleteGroup deleteGroup;
        /// <summary>
        /// Holds the property name from a feedback entry until SelectPropertyInspectorTab publishes
        /// it and then resets it to empty.
        /// </summary>
        private string errorPropertyName;
        private IEventAggregator mEventAggregator;
        /// <summary>
        /// Decides which load path LoadData takes. While it equals SymbolFolderUniverse, CanCopy,
        /// CanCut and CanRemove all return false.
        /// </summary>
        private VariableUniverseItems mItemType;
        private ISelectedObjectViewModel mSelectedObjectViewModel;
        /// <summary>
        /// Folder rows built by GetSymbolFolderVariables, each holding that folder's variables as
        /// children.
        /// </summary>
        private ObservableCollection<VariableItemViewModel> mSymbolViewModels;
        private IUndoRedoFactory mUndoRedoFactory;
        private IVariableService mVariableService;
        private IVariableTypeService mVariableTypeService;
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        /// <summary>
        /// The current grid selection. It is the source for Copy, Cut, Remove and CanRemove, and it
        /// is replaced wholesale by OnSelectionChanged.
        /// </summary>
        private List<VariableItemViewModel> selectedSymbolVariables;
        /// <summary>
        /// While true, any SelectionChangedCommand call is ignored. It is set only while the
        /// SelectedItems change is raised, so a selection callback during that notification cannot
        /// overwrite the list just set.
        /// </summary>
        private bool suppressSelectedItemsChangedNotification;
        private IUnityContainer unityContainer;
        /// <summary>
        /// Parent and child pair that asks the view to expand a parent row and show one of its
        /// children, used when feedback points at an array element.
        /// </summary>
        private Bellero.CommonControls.Helpers.ExpandDataGridArgs _expandDataGrid;
        private VariableItemViewModel _highlightItem;

        /// <summary>
        /// Services arrive as parameters. The delete group, copy-paste group, localization factory
        /// and property inspector metadata factory are resolved from the container held in the
        /// IocContainer resource, which is used without a null check, so that resource must hold an
        /// IUnityContainer before construction.
        /// </summary>
        public SymbolViewModel(IEventAggregator eventAggregator, IVariableService variableService,
            IVariableTypeService variableTypeService, ISelectedObjectViewModel selectedObjectViewModel,
            IUndoRedoFactory undoRedoFactory, ITargetService targetService)
        {
            _targetService = targetService;
            mVariableService = variableService;
            mVariableTypeService = variableTypeService;
            mEventAggregator = eventAggregator;
            mSelectedObjectViewModel = selectedObjectViewModel;
            var container = ResourceHelper.GetResource("IocContainer");
            unityContainer = container as IUnityContainer;
            deleteGroup = unityContainer.Resolve<IDeleteGroup>();
            copyPasteGroup = unityContainer.Resolve<ICopyPasteGroup>();
            _localizationFactory = unityContainer.Resolve<ILocalizationFactory>();
            // Starts in folder-universe mode, so copy, cut and remove stay disabled until LoadData
            // or GetAllSymbolFolderVariables records another item type.
            ItemType = VariableUniverseItems.SymbolFolderUniverse;
            mUndoRedoFactory = undoRedoFactory;
            mVariableService.EventHandler.Subscribe<VariableFolderAddedEvent>(e =>
                OnSymbolVariableFolderAdded(e.EventArgs));
            // Removal events update rows in place instead of reloading the whole view.
            mVariableService.EventHandler.Subscribe<VariableRemovedEvent>(e => OnVariableRemoved(e.EventArgs));
            mSymbolViewModels = new ObservableCollection<VariableItemViewModel>();
            selectedSymbolVariables = new List<VariableItemViewModel>();
            mEventAggregator.GetEvent<DomainLayerEventArgs<TargetChangedEvent>>()?
                .Subscribe((e => { EnableOrDisableDataSharingColumn(); }));
            // Only additions flagged as Symbol reach this view; other variable additions are
            // ignored here.
            mVariableService.EventHandler.Subscribe<VariableAddedEvent>((e =>
            {
                if (e.VariableType == AddedVariableType.Symbol)
                {
                    OnSymbolVariableAdded(e.EventArgs);
                }
            }));
            // Folder selection changes are recorded only while this tab is selected, so another
            // tab's folder choice does not change SelectedSymbolVariableFolder.
            mEventAggregator.GetEvent<SelectedVariableFolderChanged>()?.Subscribe((
                e =>
                {
                    if (IsSelected)
                    {
                        OnSymbolVariableFolderSelectionChanged(e);
                    }
                }));
            if (Target != null)
            {
                // Detaching before attaching keeps the handler from being registered twice on the
                // same target.
                Target.PropertyChanged -= targetOnPropertyChanged;
                Target.PropertyChanged += targetOnPropertyChanged;
            }

            // A new project can bring a new target, so the data-sharing flag is recomputed and the
            // handler is attached to the current target. The -= keeps a single registration when
            // the target object is unchanged.
            mEventAggregator.GetEvent<ProjectCreatedEvent>()?.Subscribe((e =>
            {
                EnableOrDisableDataSharingColumn();
                Target.PropertyChanged -= targetOnPropertyChanged;
                Target.PropertyChanged += targetOnPropertyChanged;
            }));
            // On close, every row view model is disposed and the handler is detached from the
            // outgoing target.
            mEventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe((e =>
            {
                CleanUp();
                Target.PropertyChanged -= targetOnPropertyChanged;
            }));

            // Always executable; the view passes its selected items list, which may be null.
            SelectionChangedCommand = new DelegateCommand<IList>(list => { OnSelectionChanged(list); },
                _ => true);
            // A second folder-added subscription that appends only folders not already present in
            // Folders.
            mVariableService.EventHandler.Subscribe<VariableFolderAddedEvent>(e =>
                OnVariableFolderAdded(e.EventArgs));
            propertyInspectorMetadataFactory =
                unityContainer.Resolve<IPropertyInspectorMetadataFactory>("VariablePropertyInspectorMetadataFactory");
            // Runs after the container-resolved services and the collections exist, because the
            // loads below read them.
            InitializeEvents();
            LoadVariableTypesCombo();
            EnableOrDisableDataSharingColumn();

            //handle show symbol when errors feedback if any
            mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Unsubscribe(HanldleShowSymbol);
            // Unsubscribing first removes an earlier registration of this same method on this
            // instance, so one feedback selection calls it only once.
            mEventAggregator.GetEvent<VariableFeedbackSelected>()?.Subscribe(HanldleShowSymbol);
        }

        /// <summary>
        /// Looks up the variable named by a feedback entry among the top-level rows and their
        /// direct children; deeper descendants are not searched. A top-level match only sets
        /// HighlightItem and keeps the property name, which is published on the next
        /// OnSelectionChanged. A child match requests expansion of its parent, pushes the child to
        /// the property inspector and publishes the property name at once. With no match, only the
        /// clearing of SelectedItems takes effect.
        /// </summary>
        private void HanldleShowSymbol(VariableFeedbackSelectedEventArgs args)
        {
            SelectedItems?.Clear();
            foreach (var item in SymbolVariables)
            {
                if (item.Id == args.VariableID)
                {
                    errorPropertyName = args.Property;
                    HighlightItem = item;
                    return;
                }
                else if (item.Children != null && item.Children.Any())
                {
                    // Searches only one level down, matching the parent and children rows this
                    // view builds.
                    var found = item.Children.FirstOrDefault(x => x.Id == args.VariableID);
                    if (found != null)
                    {
                        errorPropertyName = args.Property;
                        ExpandDataGrid = new ExpandDataGridArgs
                        {
                            Parent = item,
                            Child = found
                        };
                        OnSelectedVariableChanged(found);

                        SelectPropertyInspectorTab();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Publishes at most once per stored name, then clears it, so later selection changes do
        /// not navigate the inspector again.
        /// </summary>
        private void SelectPropertyInspectorTab()
        {
            // get the errors and take the first property 
            // only one property per time is supported by feedback's result                
            if (!string.IsNullOrEmpty(errorPropertyName))
            {
                mEventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(errorPropertyName);
            }
            // reset the values 
            errorPropertyName = string.Empty;
        }

        /// <summary>
        /// True only outside folder-universe mode, while the tab is selected and a current item
        /// exists. Copy itself serializes selectedSymbolVariables, not just the current item.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                if (ItemType == VariableUniverseItems.SymbolFolderUniverse)
                {
                    return false;
                }
                if (IsSelected)
                {
                    // active variable
                    if (_selectedItemViewModel == null)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same rules as CanCopy: outside folder-universe mode, with the tab selected and a current
        /// item.
        /// </summary>
        public bool CanCut
        {
            get
            {
                if (ItemType == VariableUniverseItems.SymbolFolderUniverse)
                {
                    return false;
                }
                if (IsSelected)
                {
                    // active variable
                    if (_selectedItemViewModel == null)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public bool CanPaste =>
            false;

        /// <summary>
        /// Needs a non-folder-universe mode and a non-empty selection whose rows all have an empty
        /// Parent. For example, selecting a top-level variable together with an array element gives
        /// false, and selecting two top-level variables gives true.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                if (ItemType == VariableUniverseItems.SymbolFolderUniverse)
                {
                    return false;
                }
                if (selectedSymbolVariables == null)
                {
                    return false;
                }
                if (selectedSymbolVariables.Any())
                {
                    // User should not be able to delete child of array variable
                    return selectedSymbolVariables.All(x => string.IsNullOrEmpty(x.Parent));
                }
                return false;
            }
        }

        /// <summary>
        /// Raises a change only when the value differs, so repeated rechecks with the same setting
        /// cause no UI update.
        /// </summary>
        public bool EnableDataSharing
        {
            get => _enableDataSharing;
            set
            {
                if (_enableDataSharing != value)
                {
                    _enableDataSharing = value;
                    OnPropertyChanged(() => EnableDataSharing);
                }
            }
        }

        public Bellero.CommonControls.Helpers.ExpandDataGridArgs ExpandDataGrid
        {
            get => _expandDataGrid;
            set => SetProperty(ref _expandDataGrid, value);
        }

        public ObservableCollection<IVariableFolder> Folders
        {
            get => _folders;
            set
            {
                _folders = value; OnPropertyChanged("Folders");
            }
        }

        public VariableItemViewModel HighlightItem
        {
            get => _highlightItem;
            set => SetProperty(ref _highlightItem, value);
        }

        /// <summary>
        /// Plain setter with no change notification; it is read on demand by the Can* properties.
        /// </summary>
        public VariableUniverseItems ItemType
        {
            get => mItemType;
            set => mItemType = value;
        }

        public string Name { get; set; }

        public ObservableCollection<VariableItemViewModel> SymbolVariables
        {
            get => _symbolImportVariables;
            set
            {
                _symbolImportVariables = value;
                OnPropertyChanged("SymbolVariables");
            }
        }

        public DelegateCommand<IList> SelectionChangedCommand { get; set; }

        public ObservableCollection<VariableItemViewModel> SymbolViewModels
        {
            get => mSymbolViewModels;
            set
            {
                mSymbolViewModels = value; OnPropertyChanged("SymbolViewModels");
            }
        }

        /// <summary>
        /// Null when there is no target service or it has no current target.
        /// </summary>
        private ITarget Target => _targetService?.Target;

        /// <summary>
        /// Without a target the ?? falls back to false. Otherwise the value under the semicolon key
        /// must be a boxed bool, or null, which also becomes false.
        /// </summary>
        private bool OpcEnable => (bool)(Target?.Properties[OPC_ENABLE_PATH] ?? false);

        /// <summary>
        /// Finds the root folder (ParentId 0) with the given name using a current-culture
        /// comparison, then collects it and the folders directly under it. For example, root id 5
        /// with subfolders 7 and 8 gives {5, 7, 8}. If no root matches, parentid stays 0 and the
        /// second loop gathers every root-level folder instead. If several roots match, the last
        /// one becomes SelectedSymbolVariableFolder, but all their ids are kept.
        /// </summary>
        public void GetAllSymbolVariables(string symbolFolderName)
        {
            if (string.IsNullOrWhiteSpace(symbolFolderName))
            {
                return;
            }

            var lstFolders = new List<int>();
            var parentid = 0;
            foreach (var folder in mVariableService.Folders)
            {
                if (folder.Name.Equals(symbolFolderName, StringComparison.CurrentCulture) && folder.ParentId == 0)
                {
                    lstFolders.Add(folder.ID);
                    parentid = folder.ID;
                    SelectedSymbolVariableFolder = folder;
                    continue;
                }
            }
            foreach (var folderels in mVariableService.Folders)
            {
                if (folderels.ParentId == parentid)
                {
                    lstFolders.Add(folderels.ID);
                }
            }
            // The LINQ query is lazy and never null; Count() below runs it, and the projection
            // further down runs it again.
            var variables = mVariableService.Variables.Where(x => lstFolders.Contains(x.FolderId));
            if ((variables != null))
            {
                // With no variables found the method returns before CleanUp, so the previously
                // shown rows and Folders stay unchanged.
                if (variables.Count() < 1)
                {
                    return;
                }
                // Disposes the current rows and clears _folders before the replacement. Folders is
                // rebuilt at the end of this method.
                CleanUp();
                if (_symbolImportVariables == null)
                {
                    _symbolImportVariables = new ObservableCollection<VariableItemViewModel>();
                }
                // Only rows without a VariableParent become rows; these rows get the undo stack,
                // unlike the folder-view rows built with null.
                SymbolVariables =
                    variables.Where(x => string.IsNullOrWhiteSpace(x.VariableParent))
                        .Select(
                            x => new VariableItemViewModel(x, mEventAggregator, UndoRedoStack, mVariableService,
                                mSelectedObjectViewModel)).ToObservableCollection();
            }
            Folders = new ObservableCollection<IVariableFolder>(mVariableService.Folders);
        }

        #region Implementation of IBindableBase

        public bool CanDelete => CanRemove;

        /// <summary>
        /// Set from outside; it gates feedback folder selection, CanCopy, CanCut and
        /// OnSymbolVariableAdded.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Exposed for view binding and rebuilt as a copy of selectedSymbolVariables by
        /// UpdateSelectedItemsProperty. It may be null, so readers check it first.
        /// </summary>
        public List<object> SelectedItems { get; set; }

        /// <summary>
        /// Compares by reference. A change notifies bindings, refreshes the copy-paste group and
        /// repoints the property inspector; setting null clears the inspector's models and category
        /// info.
        /// </summary>
        public VariableItemViewModel SelectedItemViewModel
        {
            get => _selectedItemViewModel;
            set
            {
                if (!ReferenceEquals(_selectedItemViewModel, value))
                {
                    _selectedItemViewModel = value;
                    OnPropertyChanged(() => SelectedItemViewModel);
                    copyPasteGroup?.CanExecuteChanged();
                    OnSelectedVariableChanged(SelectedItemViewModel);
                }
            }
        }

        /// <summary>
        /// Set by GetAllSymbolVariables or by folder selection events. Null marks folder-universe
        /// mode, on which OnSymbolVariableAdded, OnVariableRemoved, Paste and name editing branch.
        /// </summary>
        public IVariableFolder SelectedSymbolVariableFolder { get; private set; }

        /// <summary>
        /// Fetched from the factory on every access rather than cached.
        /// </summary>
        public IUndoRedoStack UndoRedoStack =>
            mUndoRedoFactory.GetUndoRedoStack(UndoableModule.VariableUndoableModule, UndoRedoStackType.Transaction);

        #endregion

        /// <summary>
        /// Disposes the selected rows and selected items, then clears the current item, which also
        /// clears the property inspector. After that it disposes and clears both row collections
        /// and empties Folders. The collections are emptied in place, not replaced.
        /// </summary>
        public void CleanUp()
        {
            if (selectedSymbolVariables != null)
            {
                foreach (var variableItemViewModel in selectedSymbolVariables)
                {
                    variableItemViewModel.Dispose();
                }
                selectedSymbolVariables.Clear();
            }

            if (SelectedItems != null)
            {
                foreach (var selectedItem in SelectedItems)
                {
                    var item = selectedItem as VariableItemViewModel;

                    item?.Dispose();
                }

                SelectedItems.Clear();
            }

            SelectedItemViewModel = null;

            CleanUpSymbolImportVariables();

            CleanUpSymbolViewModels();

            _folders?.Clear();
        }

        /// <summary>
        /// Places two entries on the clipboard, keyed by type: the project detail and the full copy
        /// information. Only Copy marks the data as pasteable across applications.
        /// </summary>
        public void Copy()
        {
            if (!CanCopy)
            {
                return;
            }

            var data = CreateClipboardData();
            if (data == null)
            {
                return;
            }

            // Marks the payload as a copy, so a paste does not treat the source as moved.
            data.CopyPasteAction = CopyPasteActionType.Copy;

            data.CopyProjectDetail.CanPasteAcrossApplication = true;
            var dataObject = new DataObject();
            dataObject.SetData(typeof(ICopyProjectInformation), data.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), data);
            Bellero.Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);

            copyPasteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Same flow as Copy but marked Cut, and CanPasteAcrossApplication is left at its default.
        /// The variables are not removed here.
        /// </summary>
        public void Cut()
        {
            if (!CanCut)
            {
                return;
            }

            var data = CreateClipboardData();
            if (data == null)
            {
                return;
            }
            data.CopyPasteAction = CopyPasteActionType.Cut;
            var dataObject = new DataObject();
            dataObject.SetData(typeof(ICopyProjectInformation), data.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), data);
            Bellero.Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);

            copyPasteGroup?.CanExecuteChanged();
        }

        public void Deactivate()
        {
        }

        [CoverageExclude("No need to cover as underlying method Remove is already covered.")]
        public void Delete()
        {
            Remove();
        }

        /// <summary>
        /// Only detaches the target property handler; the event subscriptions made in the
        /// constructor are not touched here.
        /// </summary>
        public void Dispose()
        {
            if (Target != null)
            {
                Target.PropertyChanged -= targetOnPropertyChanged;
            }
        }

        /// <summary>
        /// Records the item type even when it is not folder universe, which changes what CanCopy,
        /// CanCut and CanRemove report; only folder universe triggers a load.
        /// </summary>
        public void GetAllSymbolFolderVariables(IVariableUniverseItem item)
        {
            mItemType = item.ItemType;
            if (item.ItemType == VariableUniverseItems.SymbolFolderUniverse)
            {
                GetSymbolFolderVariables();
            }
        }

        /// <summary>
        /// Dispatches on item type. For SymbolUniverse the parent item's name is the folder name.
        /// If the item is not a VariableUniverseItem or has no parent, the null name makes
        /// GetAllSymbolVariables return at once. Other item types are ignored.
        /// </summary>
        public void LoadData(IVariableUniverseItem variableUniverseItem)
        {
            if (variableUniverseItem.ItemType == VariableUniverseItems.SymbolFolderUniverse)
            {
                GetAllSymbolFolderVariables(variableUniverseItem);
            }
            else if (variableUniverseItem.ItemType == VariableUniverseItems.SymbolUniverse)
            {
                GetAllSymbolVariables((variableUniverseItem as VariableUniverseItem)?.Parent?.Name);
            }
        }

        /// <summary>
        /// Replaces VariableTypeItemList.Types with every VariableTypes value except the one equal
        /// to 0, each labeled by its enum name. It then appends each user-defined type as an
        /// Undeclared entry, passing the type name for both text arguments.
        /// </summary>
        public void LoadVariableTypesCombo()
        {
            //load internal types
            VariableTypeItemList.Types = new ObservableCollection<IVariableTypeItem>(
            Enum.GetValues(typeof(VariableTypes)).OfType<VariableTypes>().Where(x => x != 0)
                .Select(x => Bellero.Infrastructure.Helpers.VariableTypeItem.Factory(x, x.ToString())).ToObservableCollection());
            //load udt types
            foreach (var name in mVariableTypeService.GetUserDefinedVariableTypes().Select(x => x.Name))
            {
                VariableTypeItemList.Types
                    .Add(new Bellero.Infrastructure.Helpers.VariableTypeItem(VariableTypes.Undeclared, name, name));
            }
        }

        /// <summary>
        /// Takes clipboard data only when CanPaste allows it, and stops if the copied model type is
        /// not Variable. Variables are pasted into the selected symbol folder, and names the
        /// service could not paste are reported together in one failure message.
        /// </summary>
        public void Paste()
        {
            var dataObject = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation clipData = null;
            if (CanPaste && dataObject != null)
            {
                var clipboardData = dataObject != null ? DataObjectExtension.GetClipboardData(dataObject, typeof(CopyInformation)) : null;
                clipData = clipboardData != null ? clipboardData as CopyInformation : null;
                if (clipData != null)
                {
                    var projectDetail = clipData.CopyProjectDetail;
                    if (projectDetail == null || projectDetail.CopiedModelType != CopyModelType.Variable)
                    {
                        return;
                    }
                }
            }
            // Folder id 0 is used when no symbol folder is selected.
            var folderId = SelectedSymbolVariableFolder != null ? SelectedSymbolVariableFolder.ID : 0;
            if (clipData != null)
            {
                var clipboardText = clipData.ClipboardData as string;
                List<string> failedVariableList = new List<string>();
                // The service fills failedVariableList through the ref argument.
                mVariableService.Paste(clipboardText, folderId, ref failedVariableList);
                if (failedVariableList.Any())
                {
                    mVariableService.CreateImportVariableFailureInformation("INFO_VARIABLES_NOTPASTED", failedVariableList);
                }
            }
        }

        public void SetObjectModels()
        {
        }

        #region Private Members

        /// <summary>
        /// Disposes each row before clearing. The collection is kept, so bindings see a reset
        /// rather than a new collection.
        /// </summary>
        private void CleanUpSymbolImportVariables()
        {
            if (_symbolImportVariables != null)
            {
                if (_symbolImportVariables.Count > 0)
                {
                    foreach (var item in _symbolImportVariables)
                    {
                        item.Dispose();
                    }
                    _symbolImportVariables.Clear();
                }
            }
        }

        /// <summary>
        /// Same dispose-then-clear step for the folder rows built by GetSymbolFolderVariables.
        /// </summary>
        private void CleanUpSymbolViewModels()
        {
            if (mSymbolViewModels != null)
            {
                if (mSymbolViewModels.Count > 0)
                {
                    foreach (var item in mSymbolViewModels)
                    {
                        item.Dispose();
                    }
                    mSymbolViewModels.Clear();
                }
            }
        }

        /// <summary>
        /// Builds a dictionary with Variables (the save dictionary of each selected variable still
        /// known to the service) and VariableTypeList (type info for user-defined types those
        /// variables use), then serializes it to JSON. If serialization throws, a localized error
        /// that includes the exception text is shown and null is returned, which Copy and Cut treat
        /// as nothing to place on the clipboard.
        /// </summary>
        private CopyInformation CreateClipboardData()
        {
            var data = new Dictionary<string, object>();
            var variablesList = new List<IDictionary<string, object>>();
            var variableTypesList = new Dictionary<string, object>();

            selectedSymbolVariables.ForEach(symbolVariable =>
            {
                var variable = mVariableService.FindById(symbolVariable.Id);
                if (variable != null)
                    variablesList.Add(variable.GetSaveDictionary());
                if (variable != null && variable.UdtType != null)
                {
                    var variableTypeToBeCopied = mVariableTypeService.GetVariableTypeByName(variable.UdtType.FullName);
                    // The same dictionary is passed by ref for every variable, so the type info
                    // for all selected variables collects in one place.
                    mVariableTypeService.GetVariableTypeInfo(ref variableTypesList, variableTypeToBeCopied);
                }
            });

            data.Add("Variables", variablesList);
            data.Add("VariableTypeList", variableTypesList);

            CopyInformation copiedInformation = null;
            try
            {
                if (data.Any())
                {
                    copiedInformation = new CopyInformation
                    {
                        ClipboardData = JsonHelper.Serialize(data)
                    };
                    copiedInformation.CopyProjectDetail.CopiedModelType = CopyModelType.Variable;
                }
            }
            catch (Exception ex)
            {
                IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                IMessageBoxService service = container?.Resolve<IMessageBoxService>();
                const string warning = "TXT_ERRORS_WARNING";
                const string failed = "WHEN_SERIALIZE_FAILS";
                service?.ShowMessage(LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + failed) + ex, LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly + warning), MessageType.Error);
            }

            return copiedInformation;
        }

        private void EnableOrDisableDataSharingColumn()
        {
            EnableDataSharing = OpcEnable;
        }

        /// <summary>
        /// Follows ParentId links upward until a folder whose ParentId is not positive, and returns
        /// that root. For example, folder 9 under 5 under a root 5 with ParentId 0 gives folder 5.
        /// </summary>
        private IVariableFolder GetFolderById(int id)
        {
            var folder = mVariableService.FindFolderById(id);
            return folder.ParentId > 0 ? GetFolderById(folder.ParentId) : folder;
        }

        /// <summary>
        /// Rebuilds the folder view. Each folder from GetFolderNamesAsVariable that holds variables
        /// gets one row. For each top-level variable, its visible children are added when it has
        /// children; otherwise the variable itself is added. A progress percentage is published
        /// before each variable while below 100.
        /// </summary>
        private void GetSymbolFolderVariables()
        {
            CleanUp();
            if (mSymbolViewModels == null)
            {
                mSymbolViewModels = new ObservableCollection<VariableItemViewModel>();
            }
            Folders = new ObservableCollection<IVariableFolder>(mVariableService.Folders);
            var folderNamesList = mVariableService.GetFolderNamesAsVariable();
            int count = 0,
                totalFolderNames = 0;
            double percent = 0;
            foreach (var folder in folderNamesList)
            {
                var variables = mVariableService.GetVariablesInFolder(folder.FolderId);
                if (variables.Any())
                {
                    // Folder rows get a null undo stack and a visible details button, so they can
                    // be expanded to show their variables.
                    var symbolViewModel = new VariableItemViewModel(folder, mEventAggregator, null, mVariableService, mSelectedObjectViewModel)
                    {
                        IsDetailsButtonVisible = true,
                    };
                    SymbolViewModels.Add(symbolViewModel);
                    // Materializes once so the check and the loop below do not enumerate the
                    // service result twice.
                    IList<IVariable> variableList = variables as IList<IVariable> ?? variables.ToList();
                    if (variableList.Any())
                    {
                        totalFolderNames = variableList.Count;
                        foreach (var varib in variableList)
                        {
                            // Computed from the count before incrementing, so in the first folder
                            // with 4 variables the values are 0, 25, 50 and 75.
                            percent = ((double)count / totalFolderNames) * 100;
                            count++;
                            if (percent < 100)
                            {
                                //Notify that variable is being prepared
                                mEventAggregator.GetEvent<ImportSymbolLinkProgressValueEvent>()
                                    .Publish(percent);
                            }
                            // Variables with a VariableParent are skipped; they appear only
                            // through GetAllVisibleChildren of their parent.
                            if (string.IsNullOrWhiteSpace(varib.VariableParent))
                            {
                                if ((varib.Children != null) && varib.Children.Count > 0)
                                {
                                    foreach (var v in mVariableService.GetAllVisibleChildren(varib))
                                    {
                                        symbolViewModel.Children?.Add(new VariableItemViewModel(v, mEventAggregator, null, mVariableService, mSelectedObjectViewModel));
                                    }
                                    // The parent variable itself is not added; only its visible
                                    // children appear under the folder row.
                                    continue;
                                }
                                if (string.IsNullOrEmpty(varib.VariableParent))
                                {
                                    symbolViewModel.Children?.Add(new VariableItemViewModel(varib, mEventAggregator, null, mVariableService, mSelectedObjectViewModel));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The event's string payload is used as the folder name and reloads the list regardless of
        /// IsSelected.
        /// </summary>
        private void InitializeEvents()
        {
            // Notification is sent when switched to Symbol tab. Variable List will get updated with the new Symbol Folder imported.
            mEventAggregator.GetEvent<SymbolFolderChange>().Subscribe(GetAllSymbolVariables);
        }

        /// <summary>
        /// True only when the inspector shows exactly one object and it equals this variable,
        /// letting OnSelectedVariableChanged skip repointing the inspector.
        /// </summary>
        private bool IsSameVariableInPi(IVariable variable)
        {
            return mSelectedObjectViewModel.SelectedObjectModels?.Count == 1 &&
                   Equals(mSelectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), variable);
        }

        /// <summary>
        /// Accepts a variable whose folder is a symbol folder and whose root folder is the selected
        /// symbol folder; folder ids below 1 are rejected. It reads SelectedSymbolVariableFolder
        /// without a check, and OnSymbolVariableAdded calls it only after confirming that folder is
        /// set.
        /// </summary>
        private bool IsSymbolVariable(IVariable target)
        {
            if (target.FolderId < 1)
            {
                return false;
            }
            var variableFolder = mVariableService.FindFolderById(target.FolderId);
            if (variableFolder != null && variableFolder.IsSymbolFolder)
            {
                var parent = GetFolderById(target.FolderId);
                if (SelectedSymbolVariableFolder.ID != parent.ID)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        private void LoadSymbolUniverseData()
        {
            GetSymbolFolderVariables();
        }

        /// <summary>
        /// When the variable differs from what the inspector shows, this focuses the view,
        /// publishes UnselectObjectEvent, clears the old presentation, disables name editing in
        /// folder-universe mode and sets the category metadata, the model and the undo callback.
        /// Only false is ever assigned to IsNameEditEnabled here. A null target clears the
        /// inspector.
        /// </summary>
        private void OnSelectedVariableChanged(VariableItemViewModel target)
        {
            if (target != null)
            {
                if (!IsSameVariableInPi(target.Model))
                {
                    TryFocusMe();
                    mEventAggregator.GetEvent<UnselectObjectEvent>()?.Publish(null);
                    mSelectedObjectViewModel.PresentationProperties = null; //clean up old selected Item's property
                    if (SelectedSymbolVariableFolder == null)
                    {
                        mSelectedObjectViewModel.IsNameEditEnabled = false;
                    }
                    mSelectedObjectViewModel.CategoryInfo =
                        propertyInspectorMetadataFactory?.CreateCategorizationMetadata((target.Model));
                    mSelectedObjectViewModel.SelectedObjectModels =
                        new ObservableCollection<IPropertyObject> { target.Model };
                    // Edits made in the inspector come back through this callback, which pushes
                    // them onto the undo stack.
                    mSelectedObjectViewModel.UpdateUndoStack = UpdateUndoStackFromPropertyInspector;
                }
            }
            else
            {
                mSelectedObjectViewModel.CategoryInfo = null;
                mSelectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// A null list disposes the old selection and resets it to empty. Otherwise the selection
        /// is replaced by the VariableItemViewModel entries (other item types are dropped), the
        /// first becomes current, and any pending feedback property is published. The delete group
        /// is refreshed in finally on both paths, but not when the suppression flag returns early.
        /// </summary>
        private void OnSelectionChanged(IList selectedItems)
        {
            if (suppressSelectedItemsChangedNotification)
            {
                return;
            }
            try
            {
                if (selectedItems == null)
                {
                    // abort edit in case of any variable is being editted
                    if (selectedSymbolVariables != null)
                    {
                        foreach (var item in selectedSymbolVariables)
                        {
                            item.Dispose();
                        }
                    }
                    selectedSymbolVariables = new List<VariableItemViewModel>();
                    return;
                }
                // For example, selecting rows A, B and C makes A the current item and the
                // inspector target.
                selectedSymbolVariables = selectedItems.OfType<VariableItemViewModel>().ToList();
                SelectedItemViewModel = selectedSymbolVariables?.FirstOrDefault();
                SelectPropertyInspectorTab();
            }
            finally
            {
                deleteGroup?.CanExecuteChanged();
            }
        }

        /// <summary>
        /// Ignored while the tab is not selected. In folder-universe mode the whole folder view is
        /// rebuilt. Otherwise the root of the first added variable's folder, taken one level up,
        /// must equal the selected folder; for example, folder 7 under 5 with folder 5 selected
        /// proceeds. Accepted variables become new rows: top-level ones are appended, and children
        /// join the parent row whose Name matches.
        /// </summary>
        private void OnSymbolVariableAdded(IEnumerable<IVariable> target)
        {
            if (!IsSelected)
            {
                return;
            }
            if (SelectedSymbolVariableFolder == null)
            {
                LoadSymbolUniverseData();
                return;
            }
            var targetFirstVariableFolderId = mVariableService.FindFolderById(target.FirstOrDefault().FolderId);
            var selectedVariableFolderId = targetFirstVariableFolderId.ParentId > 0
                ? targetFirstVariableFolderId.ParentId
                : targetFirstVariableFolderId.ID;
            if (SelectedSymbolVariableFolder.ID != selectedVariableFolderId)
            {
                return;
            }
            // A bulk addition replaces the old selection, so the previously selected rows are
            // disposed and dropped first.
            if (target.Skip(1).Any() && selectedSymbolVariables != null)
            {
                foreach (var item in selectedSymbolVariables)
                {
                    item.Dispose();
                }
                selectedSymbolVariables.Clear();
            }
            foreach (var variable in target)
            {
                if (IsSymbolVariable(variable))
                {
                    var created = new VariableItemViewModel(variable, mEventAggregator, UndoRedoStack, mVariableService, mSelectedObjectViewModel);
                    //check for non-linked variables
                    var folder = Folders.FirstOrDefault(x => x.ID == created.FolderId);
                    if (folder != null)
                    {
                        created.IsSymbolFolder = folder.IsSymbolFolder;
                    }
                    if (string.IsNullOrWhiteSpace(created.Parent))
                    {
                        SymbolVariables.Add(created);
                    }
                    else
                    {
                        var parent = SymbolVariables.Where(x => x.Name == created.Parent).FirstOrDefault();
                        if (parent != null)
                        {
                            if (parent.Children != null)
                            {
                                parent.Children.Add(created);
                                // A parent that gains a child shows its details button so the new
                                // element can be expanded.
                                parent.IsDetailsButtonVisible = true;
                            }
                        }
                    }
                    // A single top-level addition becomes the current item. With several
                    // additions, each created row joins the selection instead, and a single child
                    // addition changes neither.
                    if (target.Count() == 1 && created.Parent == null)
                    {
                        SelectedItemViewModel = created;
                    }
                    // select the last selected variable individually only
                    else if (target.Skip(1).Any())
                    {
                        selectedSymbolVariables.Add(created);
                    }
                }
                // Runs once per variable in target, including rejected ones, resending the
                // selection copy to the view each time.
                UpdateSelectedItemsProperty(target);
            }
        }

        /// <summary>
        /// Appends every added folder without a duplicate check; null input is ignored.
        /// </summary>
        private void OnSymbolVariableFolderAdded(IEnumerable<IVariableFolder> target)
        {
            target?.ForEach(x => Folders.Add(x));
        }

        private void OnSymbolVariableFolderSelectionChanged(IVariableFolder target)
        {
            SelectedSymbolVariableFolder = target;
        }

        /// <summary>
        /// Appends only folders not already in Folders, so repeated notifications do not duplicate
        /// entries.
        /// </summary>
        private void OnVariableFolderAdded(IEnumerable<IVariableFolder> target)
        {
            target?.Where(x => !Folders.Contains(x)).ForEach(x => Folders.Add(x));
        }

        /// <summary>
        /// For each removed id, finds the row that is that id or has it as a direct child. An own
        /// match removes the row, and a child match removes the child and hides the details button
        /// when none remain. Rows are not disposed here. Unmatched ids trigger a full reload only
        /// on the last id and only in folder-universe mode.
        /// </summary>
        private void OnVariableRemoved(IEnumerable<int> ids)
        {
            foreach (var id in ids)
            {
                // A row matches when its own ID or the ID of one of its children equals the
                // current ID.
                var item = SymbolVariables.FirstOrDefault(x => x.Id == id ||
                            (x.Children != null && x.Children.Any(y => y.Id == id)));
                if (item == null)
                {
                    // refresh because it's not safe here to add it manually as to where should it placed in the SymbolViewModels
                    if (ids.LastOrDefault() == id && SelectedSymbolVariableFolder == null)
                    {
                        LoadSymbolUniverseData();
                    }
                    continue;
                }
                if (item.Id == id)
                {
                    SymbolVariables.Remove(item);
                    continue;
                }
                var childitem = item.Children.FirstOrDefault(x => x.Id == id);
                if (childitem != null)
                {
                    item.Children.Remove(childitem);
                    item.IsDetailsButtonVisible = item.Children.Any();
                }
            }
        }

        /// <summary>
        /// Collects the children ids of the selected rows, picks the row after the highest selected
        /// index as the next selection, and groups full names by folder id for the undo command. It
        /// stops if any selected id is already gone from the service. Otherwise it pushes the undo
        /// command, removes the parents and then the children through the service, and selects the
        /// next row, or the last remaining row.
        /// </summary>
        private void Remove()
        {
            List<int> elements = new List<int>();
            selectedSymbolVariables.Where(x => x.Children != null && x.Children.Any())
                .ForEach(y => y.Children.ForEach(z => elements.Add(z.Id)));
            var ids = selectedSymbolVariables.Select(x => x.Id).ToList();
            VariableItemViewModel nextItem = null;
            // IndexOf gives -1 for rows not in SymbolVariables. Example: rows A, B, C, D with B
            // and C selected gives indexes 1 and 2, so nextPosition is 3 and D is chosen; with
            // only D selected, 4 is out of range and nextItem stays null.
            var nextPosition = selectedSymbolVariables.Max(x => SymbolVariables.IndexOf(x)) + 1;
            if (nextPosition <= SymbolVariables.Count - 1)
            {
                nextItem = SymbolVariables[nextPosition];
            }
            // Keyed by folder id, so two selected variables in folder 5 become one entry, 5 mapped
            // to both full names.
            var variablesToBeDeleted = new Dictionary<int, List<string>>();
            foreach (var item in selectedSymbolVariables)
            {
                if (!variablesToBeDeleted.ContainsKey(item.FolderId))
                {
                    List<string> vars = new List<string>();
                    vars.Add(item.FullName);
                    variablesToBeDeleted.Add(item.FolderId, vars);
                }
                else
                {
                    variablesToBeDeleted[item.FolderId].Add(item.FullName);
                }
            }
            //If variable not found in dict, no need to execute further operations
            if (ids.Any(x => mVariableService.FindById(x) == null))
            {
                return;
            }
            // Flagged as a symbol removal, unlike the property-edit undo command, which passes
            // isSymbol false.
            var variableUndoableService = new VariableUndoableCommand(new VariableUndoableCommandArgs(UndoableAction.VariableRemoved, mVariableService, variablesToBeDeleted, unityContainer, isSymbol:true));
            // One variable gives a description with the localized remove label and its full name;
            // several give the label, the count and the localized variables text, for example the
            // label followed by 3 and that text.
            if (ids.Count == 1)
            {
                variableUndoableService.Description =
                    LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly +
                                                           Infrastructure.Constants.Localization.Button_RemoveLabel) +
                    " " + mVariableService.FindById(ids.First()).FullName;
            }
            else
            {
                variableUndoableService.Description =
                   LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly +
                                                          Infrastructure.Constants.Localization.Button_RemoveLabel) +
                   " " + ids.Count + " " +
                    LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.VariableLocalizationAssembly +
                                                            Infrastructure.Constants.Localization.VariablesText_Universe);
            }
            UndoRedoStack.Push(variableUndoableService);
            mVariableService.Remove(ids);

            if (nextItem == null)
            {
                // Read after the service removal call, so it reflects whatever rows that removal
                // left in SymbolVariables.
                nextItem = SymbolVariables.LastOrDefault();
            }
            // Array element ids gathered at the top are removed in a second call after their
            // parents.
            if (elements.Any())
            {
                mVariableService.Remove(elements);
            }
            // With no rows left, the inspector is cleared; otherwise the chosen row becomes
            // current and the setter repoints the inspector.
            if (!SymbolVariables.Any())
            {
                mSelectedObjectViewModel.SelectedObjectModels = null;
            }
            else if (SymbolVariables.Any() || nextPosition < 0)
            {
                SelectedItemViewModel = nextItem;
            }
            deleteGroup?.CanExecuteChanged();
            // Notifies listeners that variable counts changed after the removal.
            mEventAggregator?.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }


        /// <summary>
        /// Matches the dotted setting name, so only a change to that one property recomputes
        /// EnableDataSharing.
        /// </summary>
        private void targetOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals(OPC_ENABLE))
            {
                EnableOrDisableDataSharingColumn();
            }
        }
        #endregion

        /// <summary>
        /// Copies the selection into a new list before raising the change, so the view gets its own
        /// list instance.
        /// </summary>
        private void UpdateSelectedItemsProperty(IEnumerable<IVariable> target)
        {
            SelectedItems = selectedSymbolVariables.ToList<object>();
            suppressSelectedItemsChangedNotification = true;
            OnPropertyChanged(() => SelectedItems);
            suppressSelectedItemsChangedNotification = false;
        }

        /// <summary>
        /// Handles only IVariable targets and records a modification keyed by folder id and full
        /// name. Source values are converted through the variable service, and other values go
        /// through UndoRedoHelper. Every property except Name is marked as part of the property
        /// collection.
        /// </summary>
        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue, object newValue)
        {
            if (target is IVariable variableItem)
            {
                VariableUndoableCommandArgs arg = new VariableUndoableCommandArgs(UndoableAction.VariableModification, mVariableService, new Dictionary<int, List<string>> { { variableItem.FolderId, new List<string> { variableItem.FullName } } }, unityContainer, isSymbol: false);
                arg.PropertyName = propertyName;
                if (propertyName == "Source")
                {
                    arg.OldValue = mVariableService.GetVariableSource(oldValue as IPropertyValue);
                    arg.NewValue = mVariableService.GetVariableSource(newValue as IPropertyValue);
                }
                else
                {
                    arg.OldValue = UndoRedoHelper.GetValueData(oldValue);
                    arg.NewValue = UndoRedoHelper.GetValueData(newValue);
                }

                //Value,Type,UdtType,Specialization,Initial value will be updated under Data Types Collection
                arg.IsUnderPropertyCollection = propertyName != "Name";
                //Variable Name always stored as Name in Tree view Model
                arg.ViewModelPropertyName = arg.IsUnderPropertyCollection ? "Name" : string.Empty;
                VariableUndoableCommand vn = new VariableUndoableCommand(arg);
                // Formatted with the invariant culture. If the localized format is null, the
                // fallback is used; for example, editing InitialValue on Motor.Speed gives "Change
                // Value Motor.Speed [InitialValue]".
                vn.Description = string.Format(CultureInfo.InvariantCulture, _localizationFactory.GetLocalizedValue<string>(Infrastructure.Constants.Localization.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT")
                                               ?? "Change Value {0} [{1}]", variableItem.FullName, propertyName);
                UndoRedoStack.Push(vn);
            }
        }

        #region FocusableBindableBase
        /// <summary>
        /// Repoints the inspector to the current item when the view gains focus; IsSameVariableInPi
        /// skips the work when the inspector already shows it.
        /// </summary>
        public void Focus()
        {
            OnSelectedVariableChanged(SelectedItemViewModel);
        }
        #endregion
    }
}
