/*
 * Backs the variable editor tab: it keeps an observable list of top-level variable rows built from
 * the variable service, narrowed to the selected folder and a name filter, and mirrors the focused
 * row into the shared property-inspector view model. Variable-service and event-aggregator events
 * drive the list: additions, removals, folder changes, undo refreshes and address updates either
 * patch the rows or rebuild them all through SetVariables, which disposes the old rows through
 * CleanUp. Copy, cut, paste, duplicate and delete read the selected models through the variable
 * service and push undoable commands onto the module's undo/redo stack. Property-inspector edits
 * come back through UpdateUndoStackFromPropertyInspector and become single or composite undo
 * commands. The selectedVariables list, SelectedItemViewModel and several guard flags are shared
 * by all these paths, and several handlers act only while IsSelected is true.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using Bellero.Utilities;
    using Bellero.CommonControls.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Helpers;
    using Bellero.DomainLayer.Interface.Models.Device;
    using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Device;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Extensions;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Infrastructure.Interfaces.Variables;
    using Bellero.Infrastructure.ProgressBar;
    using Bellero.Modules.Variables.Interfaces;
    using Bellero.Modules.Variables.VariableUndoableCommands;
    using Bellero.PropertyInspector.Events;
    using Bellero.SharedInterfaces.Interfaces;
    using ILocalizationFactory = Bellero.SharedInterfaces.Interfaces.ILocalizationFactory;
    using WPFLocalizeExtension.Extensions;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Windows;
    using System.Linq;
    using BRASANO.MiviTia.Interfaces.Internal;
    using System.Globalization;
    using Bellero.CommonControls.Interfaces;
    using System.Linq.Expressions;
    using LocalizationStrings = Bellero.Infrastructure.Constants.Localization;

    /// <summary>
    /// Ensures support for a variable
    /// </summary>
    public sealed class VariableViewModel : FocusableBindableBase, IDocument, ILayoutItem, IDocumentChangedNotification, ICopyPaste, IUndoable, IVariableViewModel, IVariablesTabViewModel, IDisposable, IDelete, IFocusableView, IDuplicate
    {
        #region Public Delegate

        /// <summary>
        /// Raised from the subscription made in RegisterForNotification, once for each
        /// VariableServiceDataChangedArgs the variable service publishes; nothing raises it before
        /// RegisterForNotification is called or after DeregisterFromNotification.
        /// </summary>
        public event EventHandler DocumentDataChanged;

        #endregion Public Delegate

        #region Private Data Members

        /// <summary>
        /// Rows shown in the editor grid; SetVariables puts only top-level variables here (blank
        /// VariableParent), and element rows hang under each row's Children. Replacing it through
        /// the Variables setter disposes the current rows first.
        /// </summary>
        private ObservableCollection<VariableItemViewModel> _variables;

        /// <summary>
        /// Internal string for comparing source
        /// </summary>
        private const string INTERNAL = "Internal";

        /// <summary>
        /// Fullname of opc setting
        /// </summary>
        private const string OPC_ENABLE = "OPCSettings.EnableOPCSetting";

        /// <summary>
        /// Path of opc setting
        /// </summary>
        private const string OPC_ENABLE_PATH = "OPCSettings;EnableOPCSetting";

        /// <summary>
        /// Represents the Tag
        /// </summary>
        private const string TAG = "Tag";

        /// <summary>
        /// Dialog service for showing the project settions dialog
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Flag for enabling or disabling data exchange column in variable editor
        /// </summary>
        private bool _enableDataSharing;

        /// <summary>
        /// For expandAll and collapseAll command
        /// </summary>
        private bool? isExpandAll;

        /// <summary>
        /// Represents the message box
        /// </summary>
        private IMessageBoxService _messageService;

        /// <summary>
        /// Holds the target service
        /// </summary>
        private ITargetService _targetService;

        /// <summary>
        /// Holds the Variable Type service
        /// </summary>
        private IVariableTypeService _udtService;

        /// <summary>
        /// This variable is used to store the interface instance of variable service class
        /// </summary>
        private IVariableService _variableService;

        /// <summary>
        /// This variable is used to store the interface instance of delete group
        /// </summary>
        private IDeleteGroup deleteGroup;

        /// <summary>
        /// This variable is used to store the interface instance of event aggregator  class
        /// </summary>
        private IEventAggregator eventAggregator;

        /// <summary>
        /// This variable is used to get and set the filter string
        /// </summary>
        private string filter;

        /// <summary>
        /// VARIABLE
        /// </summary>
        private string id;

        /// <summary>
        /// This variable is used to get and set the isSelected bool
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// This variable is used to get and set the VariableUniverse item
        /// </summary>
        private VariableUniverseItems mItemType;

        /// <summary>
        /// This variable is used to store the interface instance of PropertyInspectorCategoryMetadaFactory class
        /// </summary>
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// This variable is used to store the interface instance of selectedVariableItemViewModel class
        /// </summary>
        private VariableItemViewModel selectedItemViewModel;

        /// <summary>
        /// This variable is used to store the interface instance of selectedVariableItemViewModel class
        /// </summary>
        private ISelectedObjectViewModel selectedObjectViewModel;

        /// <summary>
        /// Gets or sets the selected folder.
        /// </summary>
        private List<VariableItemViewModel> selectedVariables;

        /// <summary>
        /// Throttled scroll changes
        /// </summary>
        private Subject<int> source;

        /// <summary>
        /// Did we start suppressing notifying the selected items?
        /// </summary>
        private bool suppressSelectedItemsChangedNotification;

        /// <summary>
        /// This variable is used to store the interface instance of variable event token class
        /// </summary>
        private IEventSubscriptionToken token;

        /// <summary>
        /// This variable is used to store the interface instance of IUndoRedoFactory  class
        /// </summary>
        private IUndoRedoFactory undoRedoFactory;

        /// <summary>
        /// This variable is used to store the interface instance of variable Addition event token class
        /// </summary>
        private IEventSubscriptionToken variableAddedtoken;

        /// <summary>
        /// This variable is used to store the modified column name
        /// </summary>
        private string modifiedColumn;

        /// <summary>
        /// This variable is used to store the interface instance of unity container class
        /// </summary>
        private IUnityContainer container;

        /// <summary>
        /// This variable is used to store the interface instance of pop up box service class
        /// </summary>
        private IProgressService progressService;

        /// <summary>
        /// This variable is to prevent the cascade property change notification due to the children selection
        /// </summary>
        private bool dontSelectChildren;

        /// <summary>
        /// This variable is used to disable selection change event handler
        /// </summary>
        private bool stopSelectItemModel;

        /// <summary>
        /// The variable application limit
        /// </summary>
        private IVariableApplicationLimit variableApplicationLimit;

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        public static bool IsActive = false;

        /// <summary>
        /// This variable is used to store the interface instance of localization factory class
        /// </summary>
        private ILocalizationFactory _localizationFactory;

        /// <summary>
        /// Service for the progress bar
        /// </summary>
        private IProgressService _progressBarService;

        /// <summary>
        /// name of the property to say corresponding control to focus
        /// </summary>
        private string errorPropertyName;

        /// <summary>
        /// This variable is used to store the interface instance of devide equipment service class
        /// </summary>
        private IDriverService _driverService;

        /// <summary>
        /// Set by HanldleShowVariable when a feedback selection points at a top-level row, so the
        /// view can bring that row into sight.
        /// </summary>
        private VariableItemViewModel highlightVariable;

        /// <summary>
        /// This variable is used to store the interface instance of copy paste group
        /// </summary>
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// True only while the Filter setter rebuilds the list; SetVariableObjectViewModel reads it
        /// to skip TryFocusMe, so typing in the filter box does not move focus to the grid.
        /// </summary>
        private bool _isFiltering;

        /// <summary>
        /// Carries a parent row and one of its element rows when a feedback selection targets an
        /// element, so the view can expand the parent's detail grid.
        /// </summary>
        private ExpandDataGridArgs _expandDataGrid;

        /// <summary>
        /// Only ever toggled: each flip is a real change, so SetProperty always raises a
        /// notification that the view takes as a request to abandon the row edit; the true or false
        /// value itself carries no meaning.
        /// </summary>
        private bool _cancelRowEdit;

        #endregion Private Data Members

        #region Constructor

        /// <summary>
        /// Every dependency used by SetVariables at the end of this block of assignments (services,
        /// event aggregator, selected-object view model, undo factory) must be stored before that
        /// call, which is why the assignments come first.
        /// </summary>
        public VariableViewModel(IVariableService variableService, IEventAggregator aggregator, IMemoryManagementService memoryManager, ISelectedObjectViewModel selectedObjViewModel, IUndoRedoFactory undoRedoFactory, IVariableTypeService udtService, ITargetService targetService, IDriverService driverService, IMessageBoxService messageBoxService, IProgressService progressBarService)
        {
            // The Id setter compares with id.Equals, so id must be non-null before the assignment
            // further down.
            id = string.Empty;
            errorPropertyName = string.Empty;
            _targetService = targetService;
            _variableService = variableService;
            _driverService = driverService;
            eventAggregator = aggregator;
            selectedObjectViewModel = selectedObjViewModel;
            this.undoRedoFactory = undoRedoFactory;
            // SetVariables builds its name filter from this field; an empty string yields the
            // pass-all filter, so the first build shows every variable.
            filter = "";
            // Must exist before SetVariables, because CleanUp clears it and the rebuilt rows are
            // appended to it.
            _variables = new ObservableCollection<VariableItemViewModel>();
            // First build of the rows, run before the container services are resolved; it only
            // works because CleanUp and the SelectedItemViewModel setter tolerate the still-null
            // SelectedItems, copyPasteGroup and selectedVariables. Passing false focuses the first
            // row, but IsSelected is still false, so nothing is sent to the property inspector
            // yet.
            SetVariables(this, false);
            mItemType = VariableUniverseItems.Variable;
            // The IoC container comes from the application resources; the resolves just below
            // dereference it without a null check, so the constructor needs that resource to be
            // present.
            container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
            _localizationFactory = container?.Resolve<ILocalizationFactory>();
            _progressBarService = container?.Resolve<IProgressService>();
            _messageService = messageBoxService;
            // The named registration supplies the category metadata that
            // SetVariableObjectViewModel hands to the property inspector.
            propertyInspectorMetadataFactory = container.Resolve<IPropertyInspectorMetadataFactory>("VariablePropertyInspectorMetadataFactory");
            deleteGroup = container.Resolve<IDeleteGroup>();
            copyPasteGroup = container.Resolve<ICopyPasteGroup>();
            _udtService = udtService;

            // Seeds the selection with at most the first row chosen by SetVariables, so CanRemove,
            // CanDuplicate and the quick reference search see a selection before the view reports
            // one; on an empty list the selection starts empty.
            if (Variables != null)
            {
                selectedVariables = new List<VariableItemViewModel>(Variables.Take(1));
            }

            if (null != container)
            {
                _dialogService = container.Resolve<IDialogService>();
            }

            // Commands are created before the subscriptions, because folder-selection handling
            // raises ImportVariableCommand and ExportVariableCommand, and the last constructor
            // line raises QuickReferenceSearchCommand.
            InitializeCommands();
            SubscribeVariableAddition();
            InitializeSubscribe(variableService);
            InitializeSubscription();
            SubscribeProjectOpenCloseEvents();
            // A target change can flip the OPC setting, so the data-sharing column visibility is
            // recomputed from the new target.
            eventAggregator.GetEvent<DomainLayerEventArgs<TargetChangedEvent>>()?
                                .Subscribe((e) =>
                                {
                                    EnableOrDisableDataSharingColumn();
                                });

            // The property inspector asks for a refresh of a given variable; ResetPi rebuilds it
            // only when that variable is the one it shows.
            eventAggregator.GetEvent<VariablePiRefresh>()?.Subscribe(ResetPi);
            progressService = progressBarService;
            // Created before LoadVariableTypesCombo near the end, which dereferences AddViewModel;
            // Activate replaces it with a fresh instance each time the editor opens.
            AddViewModel = new AddVariableViewModel(variableService, eventAggregator, _udtService, progressService);
            // The view passes its selected items through this command; it can always execute, and
            // OnSelectionChanged does the filtering.
            SelectionChangedCommand = new DelegateCommand<IList>(OnSelectionChanged, (args) => true);
            eventAggregator.GetEvent<SelectedVariableFolderChanged>()?.Subscribe(OnVariableFolderSelectionChanged);
            eventAggregator.GetEvent<DeviceAddressPropertiesChanged>()?.Subscribe(x =>
            {
                UpdateDeviceAddressProperty(x, true);
            });

            // The token is kept so Deactivate can unsubscribe; the base-address subscription is
            // not made here but in SubscribeVariableBaseAddressEvent.
            this.SubscribeVariableAddressEvent();
            _variableService.EventHandler.Subscribe<CopyPasteProgressUpdated>(
                (CopyPasteProgressUpdated e) =>
                {
                    VariableCopyPasteProgressUpdated(e.EventArgs);
                });
            // Removing the handler before adding it keeps at most one registration of this handler
            // for the feedback event.
            eventAggregator.GetEvent<VariableFeedbackSelected>()?.Unsubscribe(HanldleShowVariable);
            eventAggregator.GetEvent<VariableFeedbackSelected>()?.Subscribe(HanldleShowVariable);
            _variableService.EventHandler.Subscribe<ImportVariableProgressValueEvent>(
                (ImportVariableProgressValueEvent e) =>
                {
                    OnPercentageUpdated(e.EventArgs, e.Key);
                });
            // The service asks the editor to recompute device-address enablement for a variable
            // and its equipment; the row is looked up by name in CheckForTagNode.
            _variableService.EventHandler.Subscribe<CheckForTagNodeEvent>(
                (CheckForTagNodeEvent e) =>
                {
                    CheckForTagNode(e.EventArgs.Item1, e.EventArgs.Item2);
                });
            // The service reports a base-address flag change for arrays; it goes through the same
            // UpdateVariableBaseAddress path as the aggregator event.
            _variableService.EventHandler.Subscribe<UpdateVariableBaseAddressOnArrayEnableEvent>(
                (UpdateVariableBaseAddressOnArrayEnableEvent e) =>
                {
                    UpdateVariableBaseAddress(e.EventArgs);
                });
            // Scroll notifications feed two pipelines that trigger the memory manager's
            // collection; the int value pushed is ignored.
            this.source = new Subject<int>();
            // Runs a collection once scrolling has been quiet for 500 ms; any new scroll event
            // inside that window restarts the wait.
            this.source.Throttle(TimeSpan.FromMilliseconds(500))
                .Subscribe(
                    _ => memoryManager.GoGC());
            // Buffer with count 1 and skip 1000 emits the first of every 1000 notifications, so a
            // collection also runs on scroll calls 1, 1001, 2001 and so on, even while the
            // scrolling never pauses.
            this.source.Buffer(1, 1000)
                .Subscribe(
                    _ => memoryManager.GoGC());
            SelectedItems = new List<object>();
            // The setter raises a change only because the value differs from the empty id set
            // above.
            this.Id = ("VARIABLES");
            LoadVariableTypesCombo();
            // Hooked here for the target present at construction; ProjectCreatedEvent hooks the
            // handler again and ClosingProjectEvent unhooks it.
            Target.PropertyChanged += this.targetOnPropertyChanged;
            EnableOrDisableDataSharingColumn();
            // The limit object is captured once and is used by CheckVariableLimit to refuse pastes
            // above the allowed variable count.
            this.variableApplicationLimit = this._variableService.VariableApplicationLimit;
            this.QuickReferenceSearchCommand?.RaiseCanExecuteChanged();
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the variable nodes.
        /// </summary>
        public ObservableCollection<VariableItemViewModel> Variables
        {
            get { return _variables; }
            set
            {
                // CleanUp disposes and clears the rows of the current collection before the swap,
                // so the old collection object is left empty.
                CleanUp();
                _variables = value;
            }
        }

        /// <summary>
        /// Gets or sets the AddVariableViewModel
        /// </summary>
        public AddVariableViewModel AddViewModel { get; private set; }

        /// <summary>
        /// Gets the quick reference search command.
        /// </summary>
        /// <value>
        /// The quick reference search command.
        /// </value>
        public DelegateCommand<object> QuickReferenceSearchCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether we can collapse all the treeview nodes
        /// </summary>
        public bool CanCollapseAll
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can copy selected items.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // Copy needs the editor to be selected and a focused top-level row; only the
                // focused row is checked, while the copy itself takes every entry in
                // selectedVariables.
                if (IsSelected)
                {
                    // A non-empty Parent marks an element row (array, structure or bit element),
                    // which cannot be copied on its own.
                    if (selectedItemViewModel == null || !string.IsNullOrEmpty(SelectedItemViewModel.Parent))
                    {
                        return false;
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can cut selected items.
        /// </summary>
        public bool CanCut
        {
            get
            {
                // Same rule as CanCopy, because Cut first copies and then removes the selection.
                if (IsSelected)
                {
                    if (selectedItemViewModel == null || !string.IsNullOrEmpty(SelectedItemViewModel.Parent))
                    {
                        return false;
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether can delete selected items.
        /// </summary>
        public bool CanDelete
        {
            // Delete is gated by the same rule as Remove, since Delete calls Remove.
            get { return CanRemove; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we can expand all the treeview nodes
        /// </summary>
        public bool CanExpandAll
        {
            get
            {
                return true;
            }
        }

        public bool CanExportVariable
        {
            get
            {
                // Export is offered only in the view of all folders; selecting a folder disables
                // it.
                if (SelectedVariableFolder != null)
                {
                    return false;
                }
                return true;
            }
        }

        public bool CanImportVariable
        {
            get
            {
                // Import follows the same folder rule as export.
                if (SelectedVariableFolder != null)
                {
                    return false;
                }
                return true;
            }
        }

        public bool CanPaste
        {
            get
            {
                // The clipboard is read on every query, so paste availability follows clipboard
                // changes made by other editors.
                var dataObject = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
                if (dataObject != null && dataObject.GetDataPresent(typeof(ICopyProjectInformation)))
                {
                    // Only a CopyProjectInformation whose copied model type is Variable enables
                    // paste; content copied by other editors is rejected here.
                    if (DataObjectExtension.GetClipboardData(dataObject, typeof(ICopyProjectInformation)) is
                            CopyProjectInformation newCopyInfo && newCopyInfo.CopiedModelType == CopyModelType.Variable)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether we can delete a variable or not
        /// </summary>
        public bool CanRemove
        {
            get
            {
                // A null or empty selection cannot be removed.
                if (selectedVariables == null || selectedVariables.Count == 0)
                {
                    return false;
                }

                if (selectedVariables.Any())
                {
                    // Every selected row must be top-level; a single element row in the selection
                    // blocks removal of the whole selection.
                    return selectedVariables.All(x => string.IsNullOrEmpty(x.Parent));
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the collapse all command to collapse treeview
        /// </summary>
        public DelegateCommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// Gets or sets VariableViewModel display Name
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The title is looked up on each read, so it follows a change of UI language.
                return _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariableTitle);
            }

            set
            {
                // Display name is already in localized format.
                // Hence cannot set display name through this property.
            }
        }

        /// <summary>
        /// Gets or sets the flag for enabling or disabling data exchange column in variable editor
        /// </summary>
        public bool EnableDataSharing
        {
            get
            {
                return _enableDataSharing;
            }

            set
            {
                // Raises a change only on a real change, so repeated recomputations from target
                // events do not redraw the column.
                if (_enableDataSharing != value)
                {
                    _enableDataSharing = value;
                    OnPropertyChanged(() => this.EnableDataSharing);
                }
            }
        }

        /// <summary>
        /// Gets the delegate command for expand all command
        /// </summary>
        public DelegateCommand ExpandAllCommand { get; private set; }

        /// <summary>
        /// Gets the delegate command for export variable command
        /// </summary>
        public DelegateCommand ExportVariableCommand { get; private set; }

        /// <summary>
        /// Gets or sets the filter string for searching variable based on given text
        /// </summary>
        public string Filter
        {
            get
            {
                return filter;
            }

            set
            {
                try
                {
                    // Set before the rebuild and cleared in finally, so focus stays in the filter
                    // box even if the rebuild throws.
                    _isFiltering = true;
                    filter = value;
                    FilterVariable();
                    OnPropertyChanged(() => Filter);
                }
                finally
                {
                    // Resetting in finally keeps a failed rebuild from leaving focus suppression
                    // switched on.
                    _isFiltering = false;
                }
            }
        }

        private void FilterVariable()
        {
            // The progress dialog wraps the full rebuild that every filter change triggers.
            var message = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.ProjectLocalizationAssembly + "TXT_LOADING");
            this.progressService?.StartProgress(message, false);
            // Passing false focuses the first row of the filtered list after the rebuild.
            SetVariables(this, false);
            this.progressService?.EndProgress();
        }

        /// <summary>
        /// Replaced as a whole on every SetVariables and patched by the folder added and removed
        /// events; OnVariableAdded reads it to flag rows in symbol folders.
        /// </summary>
        public ObservableCollection<IVariableFolder> Folders { get; private set; }

        /// <summary>
        /// Gets or sets the args used for showing property by expander
        /// </summary>
        public ExpandDataGridArgs ExpandDataGrid
        {
            get
            {
                return _expandDataGrid;
            }
            set
            {
                // SetProperty raises only for a new args object, and HanldleShowVariable always
                // builds a new one.
                SetProperty(ref _expandDataGrid, value);
            }
        }

        /// <summary>
        /// Gets or sets the flag for abandoning the row edit in variable editor
        /// </summary>
        public bool CancelRowEdit
        {
            get
            {
                return _cancelRowEdit;
            }
            set
            {
                // CancelEdit, Deactivate, CleanUp and the removal handlers toggle this value to
                // signal the view.
                SetProperty(ref _cancelRowEdit, value);
            }
        }

        public VariableItemViewModel HighlightVariable
        {
            get
            {
                return highlightVariable;
            }
            set
            {
                // Raises a change on every assignment, even for the same row, so the view can
                // scroll to the row again.
                highlightVariable = value;
                OnPropertyChanged(() => this.HighlightVariable);
            }
        }

        /// <summary>
        /// Gets or sets the id string.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                // Setting the same id again raises nothing.
                if (!id.Equals(value))
                {
                    id = value;
                    OnPropertyChanged(() => this.Id);
                }
            }
        }

        /// <summary>
        /// Gets the delegate command for import command
        /// </summary>
        public DelegateCommand ImportVariableCommand { get; private set; }

        /// <summary>
        /// Gets or sets the value of IsExpand
        /// </summary>
        public bool? IsExpandAll
        {
            get
            {
                return isExpandAll;
            }

            set
            {
                // ExpandAll and CollapseAll pulse this value; the setter raises on every
                // assignment, including the reset to null.
                isExpandAll = value;
                OnPropertyChanged(() => this.IsExpandAll);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected from navigation.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                // Many handlers test this flag, so a change here decides whether service events
                // update the rows and the property inspector.
                if (!isSelected.Equals(value))
                {
                    isSelected = value;
                    OnPropertyChanged(() => this.IsSelected);
                }
            }
        }
        /// <summary>
        /// Gets or sets the type of the model element Variable/ArrayElement/Bitelement/StructureElement
        /// </summary>
        public VariableUniverseItems ItemType
        {
            get
            {
                return mItemType;
            }

            set
            {
                mItemType = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected items in the treeview
        /// </summary>
        public List<Object> SelectedItems { get; set; }

        /// <summary>
        /// Gets or sets the modified column name
        /// </summary>
        public string ModifiedColumn
        {
            get
            {
                return modifiedColumn;
            }

            set
            {
                modifiedColumn = value;
                OnPropertyChanged(() => ModifiedColumn);
            }
        }

        /// <summary>
        /// Gets or sets the value of selectedVariableItemViewModel
        /// </summary>
        public VariableItemViewModel SelectedItemViewModel
        {
            get
            {
                return selectedItemViewModel;
            }
            set
            {
                // Assigning the same row is ignored, which also skips the inspector update and the
                // device-address check.
                if (selectedItemViewModel != value)
                {
                    selectedItemViewModel = value;
                    this.OnPropertyChanged(() => SelectedItemViewModel);
                    // Copy and cut availability depend on the focused row, so the copy-paste group
                    // is told to re-query.
                    this.copyPasteGroup?.CanExecuteChanged();
                    // Pushes the row to the property inspector; a null row is ignored there, so
                    // clearing the focus leaves the inspector as it is.
                    OnSelectedVariableChanged(SelectedItemViewModel);
                    // Recomputes whether the device-address field of the new row and its element
                    // rows can be edited.
                    this.updateDeviceAddressEnabled();
                }
            }
        }

        /// <summary>
        /// Gets or sets the folder currently selected in navigation.
        /// </summary>
        public IVariableFolder SelectedVariableFolder { get; private set; }

        /// <summary>
        /// Gets the selection changed command.
        /// </summary>
        public DelegateCommand<IList> SelectionChangedCommand { get; private set; }

        /// <summary>
        /// Returns the UndoRedoStack of the project currently open.
        /// </summary>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // Fetched from the factory on every access rather than cached, so it always
                // returns the stack of the project that is currently open.
                return undoRedoFactory.GetUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.UndoRedoStack);
            }
        }

        /// <summary>
        /// Gets or sets the update variable address event token.
        /// </summary>
        /// <memberof>VariableViewModel class </memberof>
        public SubscriptionToken UpdateVariableAddressEventToken { get; set; }

        /// <summary>
        /// Gets or sets the update variable address event token.
        /// </summary>
        /// <memberof>VariableViewModel class </memberof>
        public SubscriptionToken UpdateVariableBaseAddressEventToken { get; set; }

        /// <summary>
        /// This is to detect whether copy and duplicate can be enabled
        /// </summary>
        public bool CanDuplicate
        {
            get
            {
                // A null or empty selection cannot be duplicated.
                if (selectedVariables == null || selectedVariables.Count == 0)
                {
                    return false;
                }

                // Every selected row must be top-level and outside a symbol folder, so one
                // symbol-folder row disables duplication for the whole selection.
                return selectedVariables.All(x => string.IsNullOrEmpty(x.Parent) && !x.IsSymbolFolder);
            }
        }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Gets value of Target.
        /// </summary>
        private ITarget Target
        {
            // Read through the target service each time, so it follows target changes; after a
            // project switch it may be a different object.
            get { return _targetService.Target; }
        }

        private bool OpcEnable
        {
            get
            {
                // Reads the setting by its semicolon path; a missing or null value counts as
                // disabled.
                return (bool?)Target.Properties[OPC_ENABLE_PATH] ?? false;
            }
        }

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Activates the variable editor.
        /// </summary>
        public void Activate()
        {
            // IsActive is static, so it is shared by every instance of this view model.
            IsActive = true;
            AddViewModel = null;
            // A fresh add view model each activation drops any state left from the last session.
            AddViewModel = new AddVariableViewModel(_variableService, eventAggregator, _udtService, progressService);
            // The new add view model inherits the folder chosen in navigation only if it has no
            // folder of its own yet.
            if (!AddViewModel.SelectedFolderId.HasValue && SelectedVariableFolder != null)
            {
                AddViewModel.SelectedFolderId = SelectedVariableFolder.ID;
            }
            // Raises a change for the new AddViewModel so the view rebinds to it, then reloads its
            // type list.
            LoadVariableTypesCombo();
            // Re-sends the focused row to the property inspector, or clears the inspector when no
            // row is focused.
            Focus();
        }

        /// <summary>
        /// Copies the selected items.
        /// </summary>
        public void Copy()
        {
            // Silently does nothing when CanCopy is false, so a keyboard shortcut in the wrong
            // state is ignored.
            if (!CanCopy)
            {
                return;
            }
            // true marks the data as pastable in another application instance.
            var copyInformationData = GetCopyInformation(CopyPasteActionType.Copy, true);
            if (copyInformationData == null)
            {
                return;
            }

            // Set the computed data object to the clipboard
            var dataObject = new DataObject();
            // Two formats are stored: the project detail that CanPaste inspects and the full copy
            // information that Paste reads.
            dataObject.SetData(typeof(ICopyProjectInformation), copyInformationData.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), copyInformationData);
            // The second argument asks the clipboard helper to keep the data after this
            // application exits.
            Bellero.Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);
            this.copyPasteGroup?.CanExecuteChanged();
        }

        private CopyInformation GetCopyInformation(CopyPasteActionType type, bool canPasteAcrossApplication)
        {
            // Null when building or serializing the clipboard data fails; the warning has already
            // been shown by then.
            var clipboardData = CreateClipboardData(type);
            if (clipboardData != null)
            {
                clipboardData.CopyPasteAction = type;
                // The flag is set on the project detail, which is the part CanPaste and other
                // editors inspect.
                clipboardData.CopyProjectDetail.CanPasteAcrossApplication = canPasteAcrossApplication;
            }

            return clipboardData;
        }

        /// <summary>
        /// Cuts the selected items.
        /// </summary>
        public void Cut()
        {
            if (!CanCut)
            {
                return;
            }
            // Built directly rather than through GetCopyInformation, so the cross-application flag
            // keeps its default here.
            var copyInformationData = CreateClipboardData(CopyPasteActionType.Cut);
            if (copyInformationData == null)
            {
                return;
            }

            // Marks the data as a cut for the paste side.
            copyInformationData.CopyPasteAction = CopyPasteActionType.Cut;

            // Set the newly created data object to the clipboard
            var dataObject = new DataObject();
            // Same two clipboard formats as Copy.
            dataObject.SetData(typeof(ICopyProjectInformation), copyInformationData.CopyProjectDetail);
            dataObject.SetData(typeof(CopyInformation), copyInformationData);
            Bellero.Infrastructure.Helpers.Clipboard.SetDataObject(dataObject, true);
            // The selection is removed only after the clipboard holds its data, while the models
            // still exist; Remove also pushes an undoable remove command.
            this.Remove();
            this.copyPasteGroup?.CanExecuteChanged();
        }


        public void CancelEdit()
        {
            // Toggled, not set, so every call produces a change notification for the view.
            this.CancelRowEdit = !this.CancelRowEdit;
        }

        public void Deactivate()
        {
            // IsActive is static, so deactivating any instance clears it for all of them.
            IsActive = false;
            this.CancelRowEdit = !this.CancelRowEdit;
            // Both address tokens are released together, but only when the address token exists;
            // the base-address token is unsubscribed inside the same check.
            if (UpdateVariableAddressEventToken != null)
            {
                eventAggregator.GetEvent<UpdateVariableAddressEvent>().Unsubscribe(UpdateVariableAddressEventToken);
                eventAggregator.GetEvent<UpdateVariableAddressEvent>().Unsubscribe(UpdateVariableBaseAddressEventToken);
                UpdateVariableAddressEventToken.Dispose();
                UpdateVariableAddressEventToken = null;
                UpdateVariableBaseAddressEventToken?.Dispose();
                UpdateVariableBaseAddressEventToken = null;
            }
            // With the editor no longer selected this clears the inspector; otherwise it
            // republishes the screen id and refreshes the first selected row.
            SetObjectModels();
        }

        /// <summary>
        /// Remove whole model tree. It allow the Editor to do the work needed to save data.
        /// </summary>
        public void Delete()
        {
            // Deleting goes through Remove, so it pushes the same undoable remove command.
            Remove();
        }

        /// <summary>
        /// De-register event handling.
        /// </summary>
        public void DeregisterFromNotification()
        {
            // Pairs with RegisterForNotification; calling it twice is harmless because the token
            // is cleared.
            if (this.token != null)
            {
                _variableService.EventHandler.Unsubscribe(this.token);
                this.token.Dispose();
                this.token = null;
            }
        }

        /// <summary>
        ///     Releases the resources held by this instance
        /// </summary>
        public void Dispose()
        {
            // After this, scroll notifications can no longer be sent through source, so
            // OnScrollChanged must not be called.
            this.source.Dispose();
            if (null != Target)
            {
                Target.PropertyChanged -= this.targetOnPropertyChanged;
            }
            AddViewModel = null;
        }

        /// <summary>
        /// Returns the toolbox view models.
        /// </summary>
        public IList<object> GetToolboxViewModels()
        {
            // The variable editor offers no toolbox items.
            return new List<object>();
        }

        /// <summary>
        /// Used to load the variable types to the combobox
        /// </summary>
        public void LoadVariableTypesCombo()
        {
            // Raising AddViewModel first makes the view rebind before the type list is reloaded.
            this.OnPropertyChanged(() => AddViewModel);
            AddViewModel.OnTypesChange();
        }

        /// <summary>
        /// Call when scroll changes
        /// </summary>
        public void OnScrollChanged()
        {
            // Feeds the throttled and buffered garbage-collection pipelines set up in the
            // constructor; the value itself is ignored.
            this.source.OnNext(1);
        }

        /// <summary>
        /// Handles the variable added event.
        /// </summary>
        /// <param name="args">The args.</param>
        public void OnVariableAdded(RefreshVariablesEvent args, List<VariableItemViewModel> itemViewModels = null)
        {
            // Additions while another editor is active are ignored here; the rows are rebuilt when
            // the editor is shown again.
            if (!IsSelected)
                return;

            // A missing list of added variables is treated as an error and throws.
            List<IVariable> itemsList = args.EventArgs?.ToList() ?? throw new InvalidOperationException();
            // With several additions the previous selection is replaced by the new rows, so
            // pasting three variables leaves those three selected.
            if (itemsList.Count > 1)
            {
                selectedVariables.Clear();
            }

            // Groups the added full names by folder id for the undo command; names are recorded
            // even for variables outside the selected folder, which get no row.
            Dictionary<int, List<string>> namesByFolder = new Dictionary<int, List<string>>();
            List<VariableItemViewModel> variablesList = new List<VariableItemViewModel>();

            VariableItemViewModel newVariable = null;
            foreach (IVariable variable in itemsList)
            {
                // An existing row with the same full name is refreshed instead of duplicated: its
                // element rows are rebuilt from the model.
                VariableItemViewModel parentVariable = Variables.FirstOrDefault(x => x.FullName == variable.FullName);
                if (parentVariable != null)
                {
                    // Old element rows are dropped before GetAllChildVariables refills them, so
                    // elements are not listed twice.
                    parentVariable.Children.Clear();
                    parentVariable.GetAllChildVariables(variable);

                    if (parentVariable.Children.Any())
                        parentVariable.IsDetailsButtonVisible = true;
                }
                else
                {
                    // First name for a folder starts a new list; later names in the same folder
                    // join it.
                    if (!namesByFolder.ContainsKey(variable.FolderId))
                    {
                        namesByFolder.Add(variable.FolderId, new List<string> { variable.FullName });
                    }
                    else
                    {
                        namesByFolder[variable.FolderId].Add(variable.FullName);
                    }


                    VariableItemViewModel newlyCreatedVar = null;
                    // When itemViewModels is passed no rows are built here, and only the names are
                    // collected for undo.
                    if (itemViewModels == null)
                    {
                        newlyCreatedVar = CreateNewItemViewModel(variable, args);
                    }
                    if (newlyCreatedVar != null)
                    {
                        // Top-level rows are collected and appended after the loop; element rows
                        // go straight into their parent's Children.
                        if (string.IsNullOrWhiteSpace(newlyCreatedVar.Parent))
                        {
                            variablesList.Add(newlyCreatedVar);
                        }
                        else
                        {
                            // The parent is found by Name among top-level rows; if none matches,
                            // the element row is not shown.
                            VariableItemViewModel parentItem = Variables.FirstOrDefault(x => x.Name == newlyCreatedVar.Parent);
                            if (parentItem?.Children != null)
                            {
                                parentItem.Children.Add(newlyCreatedVar);
                                parentItem.IsDetailsButtonVisible = true;
                            }
                        }

                        // A single top-level addition becomes the focused row; for several
                        // additions each new row joins the selection instead.
                        if (itemsList.Count == 1 && newlyCreatedVar.Parent == null)
                        {
                            newVariable = newlyCreatedVar;
                        }
                        else if (itemsList.Count > 1)
                        {
                            selectedVariables.Add(newlyCreatedVar);
                        }
                    }
                }
            }


            // Rows are appended once all are built, after the loop.
            this.Variables.AddRange(variablesList);
            if (null != newVariable)
            {
                // Focusing the new row pushes it to the property inspector and recomputes its
                // device-address enablement.
                SelectedItemViewModel = newVariable;
            }

            //Push the Paste/duplicate operation onto the Undo Redo Stack
            if (args.VariableType == AddedVariableType.PastedVariables || args.VariableType == AddedVariableType.DuplicateVariable)
            {
                // Paste and duplicate push one undo command covering every added name across all
                // folders; new variables push their own command per variable in
                // CreateNewItemViewModel.
                VariableUndoableCommand undoableCommandValue = new VariableUndoableCommand(new VariableUndoableCommandArgs(UndoableAction.Add, _variableService, namesByFolder, container, false)) { Description = this.CreateDescription(args) };
                this.UndoRedoStack.Push(undoableCommandValue);
            }

            // Publishes selectedVariables to the view as SelectedItems while its echo back through
            // the selection command is suppressed.
            UpdateSelectedItemsProperty(itemsList);

            // Also, renew the stack count
            container.Resolve<IUndoRedoGroup>()?.SetActive(UndoRedoStack);

            // Tells listeners to recount the variables after the addition; the undo group was just
            // reactivated to refresh its stack count.
            eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }
        private string CreateDescription(RefreshVariablesEvent args)
        {
            string operation;
            // Paste and duplicate descriptions differ only in their leading label.
            if (args.VariableType == AddedVariableType.PastedVariables)
            {
                string baseDescription = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + LocalizationStrings.Paste_Label) + " ";
                // For several variables the text uses the leaf count, for one it uses the variable
                // name; for example a paste of two structures with three leaf elements each reads
                // as the paste label, 6 and the plural variables text.
                if (args.EventArgs.Count() > 1)
                {
                    // GetPastedVariableCount counts leaves, not the top-level items, so the number
                    // can exceed the count of pasted variables.
                    operation = baseDescription + GetPastedVariableCount(args.EventArgs) + " " +
                                _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariablesText_Universe);
                }
                else
                {
                    operation = baseDescription + _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariableText) + " " + args.EventArgs.First().Name;
                }
            }
            else
            {
                string baseDescription = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + LocalizationStrings.DuplicateLabel) + " ";
                if (args.EventArgs.Count() > 1)
                {
                    operation = baseDescription + GetPastedVariableCount(args.EventArgs) + " " +
                                _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariablesText_Universe);
                }
                else
                {
                    operation = baseDescription + _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariableText) + " " + args.EventArgs.First().Name;
                }
            }
            return operation;
        }

        private VariableItemViewModel CreateNewItemViewModel(IVariable variable, RefreshVariablesEvent args)
        {
            VariableItemViewModel newlyCreatedVar = null;
            // Rows are created only for variables in the selected folder, or for any folder when
            // none is selected; otherwise null is returned and no undo command is pushed.
            if (SelectedVariableFolder == null || SelectedVariableFolder.ID == variable.FolderId)
            {
                newlyCreatedVar = new VariableItemViewModel(variable, eventAggregator, UndoRedoStack, this._variableService, this.selectedObjectViewModel);
                // Array rows pass their base-address state and source on to their element rows.
                UpdateSourceProperty(newlyCreatedVar);
                // A folder that cannot be found counts as not a symbol folder.
                newlyCreatedVar.IsSymbolFolder = _variableService.FindFolderById(variable.FolderId, 0)?.IsSymbolFolder ?? false;

                // Only freshly created variables that do not come from a folder operation get an
                // undo entry here; pasted and duplicated ones are grouped by OnVariableAdded
                // instead.
                if (!args.IsFromFolder && args.VariableType == AddedVariableType.NewVariables)
                {
                    VariableUndoableCommand undoableCommandValue = new VariableUndoableCommand(new VariableUndoableCommandArgs(UndoableAction.Add, _variableService,
                        new Dictionary<int, List<string>>
                        {
                            {variable.FolderId, new List<string> {variable.FullName}}
                        }, container, false))
                    {
                        // The description takes the full name from the service, so a variable no
                        // longer found leaves only the add label followed by a space.
                        Description = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.Button_AddLabel) + " " + _variableService.FindById(variable.Id)?.FullName
                    };
                    this.UndoRedoStack.Push(undoableCommandValue);
                }
            }
            return newlyCreatedVar;
        }

        private int GetPastedVariableCount(IEnumerable<IVariable> pastedVariables)
        {
            // Counts leaf variables: an item without children counts 1, an item with children
            // counts only its leaves; for example A with no children plus B with elements b1 and
            // b2 gives 3.
            int count = 0;
            foreach (var item in pastedVariables)
            {
                // An item whose Children is an empty non-null list adds nothing to the count.
                if (item.Children != null)
                {
                    GetChildrenCount(item, ref count);
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        private void GetChildrenCount(IVariable variable, ref int count)
        {
            // Recurses through nested elements, so a two-level structure adds every innermost
            // element.
            foreach (var item in variable.Children)
            {
                // Only elements without a children list are counted; intermediate nodes are
                // skipped.
                if (item.Children == null)
                {
                    count++;
                }
                else
                {
                    GetChildrenCount(item, ref count);
                }
            }
        }

        /// <summary>
        /// Pastes the content of the clipboard to the navigation.
        /// </summary>
        public void Paste()
        {
            var dataObject = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
            CopyInformation newCopyInfo = null;
            // CanPaste is checked again here because the clipboard can change between enabling the
            // command and running it.
            if (CanPaste && dataObject != null)
            {
                // Reads the full copy information stored by Copy or Cut; other clipboard content
                // yields null, which GetCopiedContents rejects.
                newCopyInfo = DataObjectExtension.GetClipboardData(dataObject, typeof(CopyInformation)) as CopyInformation;
                // Returns the serialized variables and the target folder, or null when the data is
                // not variable data or the paste would exceed the variable limit.
                var copiedData = GetCopiedContents(newCopyInfo, out var folderId);
                if (copiedData == null)
                {
                    return;
                }

                // The service fills this list with the names of variables it could not paste.
                var invalidVariables = new List<string>();

                // The pasted data goes into the selected folder, or into folder 0 when no folder
                // is selected.
                _variableService.Paste(copiedData, folderId, ref invalidVariables);
                if (invalidVariables.Any())
                {
                    _variableService.CreateImportVariableFailureInformation("INFO_VARIABLES_NOTPASTED", invalidVariables);
                }
                // Pasting may change which equipment the focused row uses, so its device-address
                // enablement is recomputed.
                if (this.selectedItemViewModel != null)
                {

                    var equipment = _driverService.GetEquipment(selectedItemViewModel.Model.DriverId, selectedItemViewModel.Model.EquipmentId);
                    this.CheckForTagNode(this.selectedItemViewModel, equipment);

                    this.updateDeviceAddressEnabled();
                }
                eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
            }
        }

        private string GetCopiedContents(CopyInformation info, out int folderId)
        {
            // Anything other than copied variables pastes nothing, with folder 0 as the out value.
            if (!(info?.CopyProjectDetail?.CopiedModelType == CopyModelType.Variable))
            {
                folderId = 0;
                return null;
            }

            // No selected folder means folder 0.
            folderId = this.SelectedVariableFolder?.ID ?? 0;

            var contents = info.ClipboardData as string;
            // The count is taken from the serialized text before anything is pasted, so an
            // oversized paste is refused as a whole.
            var count = CommonHelper.GetPasteDataCount(contents);
            // CheckVariableLimit returns true when the limit would be exceeded, so true here means
            // refuse.
            if (CheckVariableLimit(count))
            {
                return null;
            }

            return contents;
        }


        private bool CheckVariableLimit(int count)
        {
            // When the new count does not fit, the limit object creates its own information
            // message and the caller aborts.
            if (!variableApplicationLimit.CanAdd(count))
            {
                variableApplicationLimit.CreateVariableMaxLimitInfo();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Register event handling.
        /// </summary>
        public void RegisterForNotification()
        {
            // Each data change in the variable service is forwarded as DocumentDataChanged with
            // empty event args.
            this.token = _variableService.EventHandler.Subscribe<VariableServiceDataChangedArgs>(
                                                                (VariableServiceDataChangedArgs args) =>
                                                                {
                                                                    DocumentDataChanged?.Invoke(this, new EventArgs());
                                                                });
        }

        [CoverageExclude]
        public void SetObjectModels()
        {
            // Runs when the editor is selected: publishes screen id 0 with the variable item type,
            // then refreshes the inspector from the selection.
            if (IsSelected)
            {
                eventAggregator.GetEvent<ScreenIDChangedEvent>()?.Publish(new System.Tuple<int, string>(0, DomainLayer.Interface.ScreenDesignItemType.Variable.ToString()));
                // An empty selection clears the inspector and returns; a null selection matches
                // neither branch and leaves it unchanged.
                if (selectedVariables?.Count == 0)
                {
                    selectedObjectViewModel.SelectedObjectModels = null;
                    return;
                }
                // Only the first selected row is refreshed, even when several are selected.
                if (selectedVariables?.Count > 0)
                {
                    selectedVariables?.First().SetDeviceAddressProperties();
                    selectedVariables?.First().RaiseOnPropertyChangedEvent();

                }
            }
            else
            {
                selectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// Subscribes to variable addition event
        /// </summary>
        public void SubscribeVariableAddition()
        {
            // Additions reach OnVariableAdded without itemViewModels, so rows are built for them;
            // UnsubscribeVariableAddition releases this token.
            this.variableAddedtoken = _variableService.EventHandler.Subscribe<RefreshVariablesEvent>((RefreshVariablesEvent e) => OnVariableAdded(e));
        }

        private void InitializeSubscription()
        {
            // The event updates the inspector rows only when its variable is the focused row.
            eventAggregator.GetEvent<UpdateVariableDeviceAddressPropertiesEvent>()?.Subscribe(x =>
            {
                this.UpdateDeviceAddressProperties(x);
            });

            eventAggregator.GetEvent<VariableSourcesUpdated>()?.Subscribe(args =>
            {
                this.UpdateVariableSourcesProperty(args);
            });

            eventAggregator.GetEvent<VariableAddedFromSelectorEvent>()?.Subscribe(args =>
            {
                this.AddVariablesCreatedFromSelector(args);
            });
        }

        private void AddVariablesCreatedFromSelector(List<IVariable> variables)
        {
            List<VariableItemViewModel> variablesList = new List<VariableItemViewModel>();
            // Variables created from the selector are added as rows only when they belong to the
            // shown folder, without undo commands and without changing the selection.
            foreach (var item in variables)
            {
                if (SelectedVariableFolder == null || SelectedVariableFolder.ID == item.FolderId)
                {
                    if (item != null)
                    {
                        variablesList.Add(new VariableItemViewModel(item, eventAggregator, this.UndoRedoStack, this._variableService, this.selectedObjectViewModel));
                    }
                }
            }
            this._variables.AddRange(variablesList);
        }

        private void UpdateDeviceAddressProperties(IVariable variable)
        {
            // Matches by Id, so an update for any other variable is ignored.
            if (variable != null && selectedItemViewModel != null && selectedItemViewModel.Model != null && this.selectedItemViewModel.Id == variable.Id)
            {
                this.selectedItemViewModel.UpdateDeviceAddressProperties(variable);
            }
        }

        private void UpdateVariableSourcesProperty(VariableSourceUpdatedDetails eventArgs)
        {
            // Matches by full name rather than Id.
            if (eventArgs.TargetVariable != null && selectedItemViewModel != null && selectedItemViewModel.Model != null && this.selectedItemViewModel.FullName == eventArgs.TargetVariable)
            {
                selectedItemViewModel.UpdateVariableSourcesProperty(eventArgs);
            }
        }

        /// <summary>
        /// Method to subscribe to UpdateVariableAddressEvent
        /// </summary>
        public void SubscribeVariableAddressEvent()
        {
            // The payload is ignored; the focused row's address is recomputed from its source
            // equipment.
            this.UpdateVariableAddressEventToken = eventAggregator.GetEvent<UpdateVariableAddressEvent>().Subscribe(x =>
            {
                this.UpdateVariableAddress(default(bool?));
            });
        }

        public void SubscribeVariableBaseAddressEvent()
        {
            // The payload is the base-address flag passed to UpdateVariableBaseAddress; the token
            // is released in Deactivate.
            this.UpdateVariableBaseAddressEventToken = eventAggregator.GetEvent<UpdateVariableBaseAddressEvent>().Subscribe(x =>
            {
                this.UpdateVariableBaseAddress(x);
            });
        }

        public void SubscribeProjectOpenCloseEvents()
        {
            // After a project is created or opened the data-sharing column, the target hook and
            // the rows are all set up for the new target.
            eventAggregator.GetEvent<ProjectCreatedEvent>()?.Subscribe(e =>
            {
                EnableOrDisableDataSharingColumn();
                // The hook is added again because ClosingProjectEvent removed it from the previous
                // target.
                Target.PropertyChanged += this.targetOnPropertyChanged;
                SetVariables(this, false);
            });
            // Closing disposes the rows, clears the focused row and the inspector, and unhooks the
            // target.
            eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(e =>
            {
                CleanUp();
                SelectedItemViewModel = null;
                this.OnPropertyChanged(() => Variables);
                Target.PropertyChanged -= this.targetOnPropertyChanged;
                // The field is reset directly, bypassing the Filter setter, so no rebuild runs
                // while the project closes.
                filter = string.Empty;
                this.OnPropertyChanged(() => Filter);
            });
        }

        /// <summary>
        /// UnSubscribes to variable addition event
        /// </summary>
        public void UnsubscribeVariableAddition()
        {
            // Safe to call more than once because the token is cleared after unsubscribing.
            if (variableAddedtoken != null)
            {
                _variableService.EventHandler.Unsubscribe(this.variableAddedtoken);
                this.variableAddedtoken.Dispose();
                this.variableAddedtoken = null;
            }
        }
        #endregion Public Methods

        #region Private Methods

        private static string GetMessage(List<IVariable> nonPastedVaraibles, out string details)
        {
            // Builds a message listing the names that could not be pasted, one per line, and a
            // details text with their distinct data types.
            string messgae = string.Empty;
            int currentItemDataType = 0;
            // Sized to the item count, so unused slots stay null when types repeat.
            string[] dataType = new string[nonPastedVaraibles.Count];
            string concatenatedDataType = string.Empty;

            foreach (var item in nonPastedVaraibles.ToList())
            {
                messgae += item.Name + "\n";
                // Each data type is recorded once, in order of first appearance.
                if (!dataType.Contains(item.DataType))
                {
                    dataType[currentItemDataType] = item.DataType;
                    currentItemDataType++;
                }
            }

            messgae = messgae.TrimEnd(',');
            // Null slots join as empty strings, leaving trailing commas that TrimEnd removes; for
            // types INT, UDT1, INT the array is INT, UDT1, null, the join gives INT,UDT1, and the
            // trim gives INT,UDT1.
            concatenatedDataType = String.Join(",", dataType);
            concatenatedDataType = concatenatedDataType.TrimEnd(',');
            // The localized header is followed by the name list on the next line.
            string message = LocExtension.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "PASTE_NOT_POSSIBLE") + "\n" + messgae;
            details = LocExtension.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "PASTE_UDT_NOT_AVAILABEL") + "\n" + concatenatedDataType;

            return message;
        }

        private static void RemoveUndoableCommands(List<int> folderIDs, IObservableStack observableStack)
        {
            List<VariableUndoableCommand> undoableCommands = new List<VariableUndoableCommand>();
            // Scans the stack from top to bottom and collects every variable command whose folder
            // keys include one of the removed folders.
            for (int i = observableStack.Count - 1; i >= 0; i--)
            {
                object undoableCommand = observableStack[i];
                foreach (int folderId in folderIDs)
                {
                    // Entries that are not variable undo commands are never matched.
                    if ((undoableCommand as VariableUndoableCommand)?.VariableUndoableCommandArgs.Ids.Keys.Contains(folderId) == true)
                    {
                        undoableCommands.Add(undoableCommand as VariableUndoableCommand);
                    }
                }
            }

            // Removal happens after the scan so the stack is not changed while it is being
            // indexed.
            foreach (VariableUndoableCommand command in undoableCommands)
            {
                observableStack.Remove(command);
            }
        }

        private void updateDeviceAddressEnabled()
        {
            // Needs a focused row with a model; the equipment is looked up by the model's driver
            // and equipment ids.
            if (selectedItemViewModel?.Model != null)
            {
                var equipment = _driverService.GetEquipment(selectedItemViewModel.Model.DriverId, selectedItemViewModel.Model.EquipmentId);
                this.CheckForTagNode(this.selectedItemViewModel, equipment);
            }
        }

        private void CheckForTagNode(VariableItemViewModel selectedVariable, IEquipment equipment)
        {
            // Without equipment the device address cannot be edited.
            if (equipment == null)
            {
                selectedVariable.IsDeviceAddressEnabled = false;
                return;
            }

            // The service decides from the model whether the address can be edited; the element
            // rows are then set from that result.
            selectedVariable.IsDeviceAddressEnabled = _targetService.VariableService.CanEnableDeviceAddress(selectedVariable.Model);
            // Element rows get the opposite of the parent's state unless they are internal.
            UpdateDeviceAddressEnableDisableForChildren(selectedVariable);
        }

        private void CollapseAll()
        {
            // Pulses the value: false reaches the view as a collapse request, then null returns it
            // to neutral so the next ExpandAll or CollapseAll is again a change from null.
            IsExpandAll = false;
            // The setter raises for null as well, so listeners see both steps.
            IsExpandAll = null;
        }

        private CopyInformation CreateClipboardData(CopyPasteActionType type)
        {
            // Collects the save data outside the try, so a failure while collecting is not turned
            // into the warning below.
            var selectedVariableDictionary = this.GetVariablesTobeCopied(type);

            CopyInformation copyInformationData = null;
            try
            {
                // GetVariablesTobeCopied always adds its two keys, so this branch runs even with
                // an empty selection.
                if (selectedVariableDictionary.Any())
                {
                    // Duplicate keeps the dictionary in memory for the service; copy and cut
                    // serialize it to JSON text for the clipboard.
                    if (type.Equals(CopyPasteActionType.Duplicate))
                    {
                        copyInformationData = new CopyInformation() { ClipboardData = selectedVariableDictionary };
                    }
                    else
                    {
                        // The JSON text is what GetCopiedContents later reads back as a string.
                        copyInformationData = new CopyInformation() { ClipboardData = JsonHelper.Serialize(selectedVariableDictionary, false) };
                    }
                    copyInformationData.CopyProjectDetail.CopiedModelType = CopyModelType.Variable;
                }
            }
            catch (Exception exc)
            {
                // A serialization failure shows a warning with the exception text and leaves the
                // result null.
                var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                container?.Resolve<IMessageBoxService>()?
                    .ShowMessage(LocExtension.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "WHEN_SERIALIZE_FAILS") + exc.ToString(),
                    LocExtension.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "TXT_ERRORS_WARNING"), MessageType.Warning, DialogButtons.OK, DefaultMessageActionButton.Close);
            }
            // Null means nothing was put together, and Copy and Cut then leave the clipboard
            // untouched.
            return copyInformationData;
        }

        private Dictionary<string, object> GetVariablesTobeCopied(CopyPasteActionType type)
        {
            // The result has two keys: Variables with one save dictionary per selected variable,
            // and VariableTypeList with the user-defined types they use.
            var copyData = new Dictionary<string, object>();
            var variablesList = new List<IDictionary<string, object>>();
            var variableTypesList = new Dictionary<string, object>();

            // Progress counts from 1, so the first published value is 1 out of the total, not 0.
            int current = 1;
            int total = selectedVariables.Count;
            selectedVariables.ForEach(variable =>
            {
                ShowCopyProgress(type, ref current, total);
                // Rows whose model can no longer be found by Id are left out of the copy.
                var variableModel = this._variableService.FindById(variable.Id);
                if (variableModel != null)
                {
                    variablesList.Add(variableModel.GetSaveDictionary());
                }

                // The definitions of user-defined types used by the variables travel with them in
                // the same dictionary.
                if (variableModel != null && variableModel.UdtType != null)
                {
                    var vt = _udtService.GetVariableTypeByName(variableModel.UdtType.FullName);
                    _udtService.GetVariableTypeInfo(ref variableTypesList, vt);
                }
            });

            // Key names are the ones the paste and duplicate side of the service reads.
            copyData.Add("Variables", variablesList);
            copyData.Add("VariableTypeList", variableTypesList);

            return copyData;
        }

        private void ShowCopyProgress(CopyPasteActionType type, ref int current, int total)
        {
            // Duplicate publishes no copy progress; copy and cut do.
            if (type != CopyPasteActionType.Duplicate)
            {
                // For 4 selected variables the published values are 25, 50, 75 and 100.
                var percentCompleted = ((double)current / total) * 100;
                current++;
                eventAggregator.GetEvent<CopyPasteProgressValueUpdated>()?.Publish(percentCompleted);
            }
        }

        private void ExpandAll()
        {
            // Same pulse as CollapseAll, with true as the expand request.
            IsExpandAll = true;
            IsExpandAll = null;
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="target">The target.</param>
        private void OnSelectedVariableChanged(VariableItemViewModel target, bool riseUnselect = true)
        {
            // Skipped while OnVariableRemoved disposes rows, so no disposed row reaches the
            // inspector.
            if (target != null && !stopSelectItemModel)
            {
                // The inspector follows the focused row only while this editor is the selected
                // one; the search command is refreshed either way.
                if(IsSelected)
                    SetVariablesSelectedObjectViewModels(target);
                QuickReferenceSearchCommand?.RaiseCanExecuteChanged();
            }
        }

        private void OnSelectionChanged(IList selectedItems)
        {
            // Set by UpdateSelectedItemsProperty so the view's echo of SelectedItems is not
            // treated as a new user selection.
            if (suppressSelectedItemsChangedNotification)
            {
                return;
            }

            try
            {
                // A null list empties the selection but leaves the focused row as it is.
                if (selectedItems == null)
                {
                    selectedVariables = new List<VariableItemViewModel>();
                    return;
                }
                else
                {
                    // Only variable rows are taken from the view's list; other item types are
                    // dropped.
                    selectedVariables = selectedItems.OfType<VariableItemViewModel>().ToList();
                    // The first selected row becomes the focused row, which pushes it to the
                    // inspector.
                    SelectedItemViewModel = selectedVariables?.FirstOrDefault();
                    SelectPropertyInspectorTab();
                }
            }
            finally
            {
                // Runs in finally, so delete, search and copy-paste availability are re-queried
                // even on the null-list path.
                deleteGroup?.CanExecuteChanged();
                QuickReferenceSearchCommand?.RaiseCanExecuteChanged();
                this.copyPasteGroup?.CanExecuteChanged();
            }
        }

        private void SelectPropertyInspectorTab()
        {
            // A property name left by a feedback selection opens that property in the inspector
            // once, then is cleared.
            if (!string.IsNullOrEmpty(errorPropertyName))
                eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>().Publish(errorPropertyName);
            // Cleared every time, so a later selection does not jump to the same property again.
            errorPropertyName = string.Empty;
        }

        private void OnVariableAdded(IEnumerable<IVariable> target)
        {
            // With several variables the selection is replaced by the new rows, as in the public
            // overload.
            if (target.Count() > 1)
            {
                selectedVariables.Clear();
            }

            var folderIDs = new List<int>();
            foreach (var item in target)
            {
                folderIDs.Add(item.Id);
                VariableItemViewModel created = new VariableItemViewModel(item, eventAggregator, UndoRedoStack, _variableService, this.selectedObjectViewModel);
                // A row whose folder is not in Folders keeps its default symbol-folder flag.
                var folder = this.Folders.FirstOrDefault(x => x.ID == created.FolderId);
                if (folder != null)
                {
                    created.IsSymbolFolder = folder.IsSymbolFolder;
                }

                // Top-level rows go into the list; element rows are attached to the parent found
                // by Name, if any.
                if (string.IsNullOrWhiteSpace(created.Parent))
                {
                    this.Variables.Add(created);
                }
                else
                {
                    VariableItemViewModel parentItem = Variables.Where(x => x.Name == created.Parent).FirstOrDefault();
                    if (parentItem?.Children != null)
                    {
                        parentItem.Children.Add(created);
                        parentItem.IsDetailsButtonVisible = true;
                    }
                }

                // One top-level variable becomes the focused row; for several, each new row joins
                // the selection.
                if (target.Count() == 1 && created.Parent == null)
                {
                    SelectedItemViewModel = created;
                }
                else if (target.Count() > 1)
                {
                    selectedVariables.Add(created);
                }
            }

            UpdateSelectedItemsProperty(target);
        }

        private void OnVariableFolderAdded(IEnumerable<IVariableFolder> target)
        {
            // New folders are appended to the current Folders collection; a null list is ignored.
            if (target != null)
            {
                target.ForEach(x => Folders.Add(x));
            }
        }

        private void OnVariableFolderRemoved(IEnumerable<int> folderIDs)
        {
            // Any folder removal abandons a row edit in progress before folders and undo entries
            // are dropped.
            if (folderIDs != null && folderIDs.Count() > 0)
            {
                CancelRowEdit = !CancelRowEdit;
            }
            foreach (var folderID in folderIDs)
            {
                // Ids not present in Folders are skipped.
                var removedFolder = this.Folders.FirstOrDefault(x => x.ID == folderID);
                if (removedFolder != null)
                {
                    Folders.Remove(removedFolder);
                }
            }

            // Undo and redo entries that refer to the removed folders are purged from both stacks.
            RemoveUndoableCommandsFromEditorStack(folderIDs.ToList());
        }

        private void OnVariableFolderSelectionChanged(IVariableFolder target)
        {
            // Folder selections made while another editor is active are not applied to this
            // editor.
            if (IsSelected)
            {
                // The selected folder drives the folder filter in SetVariables, import and export
                // availability, and the paste and duplicate target.
                SelectedVariableFolder = target;
                // Import and export are enabled only when no folder is selected, so both are
                // re-queried.
                ImportVariableCommand.RaiseCanExecuteChanged();
                ExportVariableCommand.RaiseCanExecuteChanged();
                if (AddViewModel != null)
                {
                    // A null folder clears the add view model's default folder.
                    AddViewModel.SelectedFolderId = target?.ID;
                }
                // true skips focusing the first row, and CleanUp has cleared the focus, so after a
                // folder switch no row is focused.
                SetVariables(this, true);
                QuickReferenceSearchCommand?.RaiseCanExecuteChanged();
            }
        }

        private void SetCancelEdit(IEnumerable<int> ids)
        {
            // A null or empty id list leaves the row edit untouched.
            if (ids != null && ids.Count() > 0)
            {
                CancelRowEdit = !CancelRowEdit;
            }
        }

        private void OnVariableRemoved(IEnumerable<int> ids)
        {
            int index;

            try
            {
                // Removals while another editor is active are skipped; the finally block still
                // resets the flag.
                if (!IsSelected)
                    return;
                // Blocks inspector updates while rows are disposed and removed.
                stopSelectItemModel = true;
                SetCancelEdit(ids);
                // Takes top-level rows that are removed themselves or that have at least one
                // removed element row.
                IList<VariableItemViewModel> variables = Variables.Where(x => ids.Contains(x.Id)
                            || (x.Children != null && x.Children.Any(y => ids.Contains(y.Id)))).ToList();
                for (var index1 = 0; index1 < variables.Count; index1++)
                {
                    VariableItemViewModel variable = variables[index1];

                    // Removed element rows are detached and disposed; the details button stays
                    // only while elements remain.
                    if (variable.Children != null)
                    {
                        foreach (VariableItemViewModel child in variable.Children.Where(x => ids.Contains(x.Id)).ToList())
                        {
                            variable.Children.Remove(child);
                            // Recomputed after each element removal, so it goes off when the last
                            // element goes.
                            variable.IsDetailsButtonVisible = variable.Children.Any();
                            child?.Dispose();
                        }
                    }

                    // Rows removed themselves are disposed and taken out of the list by their
                    // current index.
                    if (ids.Contains(variable.Id))
                    {
                        // The index is read just before the removal, so earlier removals in this
                        // loop are already reflected in it.
                        index = this.Variables.IndexOf(variable);
                        variable?.Dispose();
                        variable = null;
                        this.Variables.RemoveAt(index);
                    }
                }
            }
            finally
            {
                // Reset in finally so a failed removal does not leave inspector updates blocked.
                stopSelectItemModel = false;
            }

            VariableItemViewModel lastVariable = this.Variables.LastOrDefault();
            if (lastVariable != null && SelectedItemViewModel == lastVariable)
            {
                SelectedItemViewModel = lastVariable;
            }
        }

        private void Remove()
        {
            // Progress is shown for the whole removal, including the undo entry and the service
            // call.
            progressService?.StartProgress(_localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "BTN_DELETE_LABEL"),
                                            _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "TXT_PASTING_VARIABLES"), true);

            // Ids of every selected row, with no check that they are top-level; CanRemove is the
            // guard for that.
            List<int> ids = selectedVariables.Select(x => x.Id).ToList();

            // Nothing selected ends the progress and returns without touching the undo stack.
            if (ids.Count == 0)
            {
                progressService?.EndProgress();
                return;
            }

            VariableItemViewModel lastVariable = null;
            // The row after the last selected one; for rows A, B, C, D with B and C selected the
            // indexes are 1 and 2, so maxIndex is 3 and D is focused after removal.
            int maxIndex = selectedVariables.Max(x => this.Variables.IndexOf(x)) + 1;

            // When the last selected row is also the last row, maxIndex falls past the end and the
            // focus falls back to the last remaining row.
            if (maxIndex <= this.Variables.Count - 1)
            {
                lastVariable = this.Variables[maxIndex];
            }

            // Groups the removed full names by folder for the undo command, which needs them to
            // recreate the variables.
            Dictionary<int, List<string>> folderIDAndVariableName = new Dictionary<int, List<string>>();
            foreach (VariableItemViewModel selectedItem in selectedVariables)
            {
                if (!folderIDAndVariableName.ContainsKey(selectedItem.FolderId))
                {
                    List<string> variableNames = new List<string>();
                    variableNames.Add(selectedItem.FullName);
                    folderIDAndVariableName.Add(selectedItem.FolderId, variableNames);
                }
                else
                {
                    folderIDAndVariableName[selectedItem.FolderId].Add(selectedItem.FullName);
                }

            }
            // A single undo entry covers the whole removal, however many folders it spans.
            VariableUndoableCommand undoableCommand =
                new VariableUndoableCommand(new VariableUndoableCommandArgs(UndoableAction.Remove, _variableService, folderIDAndVariableName, container, false));

            // The description differs depending no. of variables that are to be removed from the Variable Editor
            if (ids.Count == 1)
            {
                // The description is built before the service removes the variables, while
                // FindById can still resolve the name.
                undoableCommand.Description = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.Button_RemoveLabel) + " " + _variableService.FindById(ids.First())?.FullName;
            }
            else
            {
                undoableCommand.Description = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.Button_RemoveLabel) + " " + ids.Count + " " + _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.VariablesText_Universe);
            }

            // Pushed before the service call, so the entry exists when the removal events arrive.
            this.UndoRedoStack.Push(undoableCommand);

            // The service removes the models; the rows are taken out by OnVariableRemoved when the
            // service raises its removal event.
            _variableService.Remove(ids);

            // Falls back to the last row still in the list.
            if (lastVariable == null)
            {
                lastVariable = this.Variables.LastOrDefault();
            }

            // An empty list leaves nothing to show, so the inspector is cleared.
            if (!this.Variables.Any())
            {
                selectedObjectViewModel.SelectedObjectModels = null;
            }
            else if (this.Variables.Any() || maxIndex > 0)
            {
                // Focusing the chosen row pushes it to the inspector.
                SelectedItemViewModel =  lastVariable;
            }
            else
            {
                selectedObjectViewModel.SelectedObjectModels = null;
            }

            // Delete availability depends on the selection that just changed.
            deleteGroup?.CanExecuteChanged();
            progressService?.EndProgress();
            eventAggregator.GetEvent<UpdateUniverseItemCount>().Publish(null);
        }

        private void RemoveUndoableCommandsFromEditorStack(List<int> folderIDs)
        {
            // The undo and redo stacks are purged the same way.
            RemoveUndoableCommands(folderIDs, UndoRedoStack.UndoStack);
            RemoveUndoableCommands(folderIDs, UndoRedoStack.RedoStack);
        }

        public void CleanUp()
        {
            // Rows in SelectedItems are disposed and the list cleared; the CancelRowEdit toggle
            // abandons a row edit first.
            if (SelectedItems?.Count > 0)
            {
                // Toggled before disposal so the view leaves edit mode before its row goes away.
                this.CancelRowEdit = !this.CancelRowEdit;
                foreach (var item in SelectedItems)
                {
                    (item as VariableItemViewModel)?.Dispose();
                }
                SelectedItems.Clear();
            }
            // Clearing the focus does not touch the inspector; that is done at the end of this
            // method.
            SelectedItemViewModel = null;

            // Every row is disposed before the list is cleared, and the selection is emptied with
            // it.
            if (_variables != null && _variables.Count > 0)
            {
                this.CancelRowEdit = !this.CancelRowEdit;
                foreach (VariableItemViewModel variable in _variables)
                {
                    variable.Dispose();
                }
                if (_variables.Any())
                    _variables.Clear();
                selectedVariables?.Clear();
            }

            // The inspector is cleared last, after all rows are gone.
            if (selectedObjectViewModel != null)
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// Adds information required by the property inspector.
        /// </summary>
        /// <param name="selectedVariable">The selected variable.</param>
        private void SetVariablesSelectedObjectViewModels(VariableItemViewModel selectedVariable, bool riseUnselect = true)
        {
            // With no row given and an empty selection the inspector is cleared; with no row but a
            // selection, the first selected row is used.
            if (selectedVariable == null)
            {
                if (selectedVariables?.Count == 0)
                {
                    selectedObjectViewModel.SelectedObjectModels = null;
                    return;
                }
            }


            // A null selection and a null row leave the inspector untouched.
            if (selectedVariable != null || selectedVariables?.Count > 0)
            {
                // The explicit row wins over the selection.
                selectedVariable = selectedVariable ?? selectedVariables?.First();
                SetVariableObjectViewModel(selectedVariable, riseUnselect);
            }
        }

        private void SetVariableObjectViewModel(VariableItemViewModel selectedVariable, bool riseUnselect)
        {
            // Works on the model rather than the row, since the inspector edits models.
            IVariable selectedModel = selectedVariable.Model;

            // Skips a rebuild when the inspector already shows exactly this model, which also
            // avoids moving focus again.
            if (selectedModel == null || IsSameVariableInPi(selectedModel))
                return;

            // Focus moves to the editor except during a filter rebuild.
            if (!_isFiltering)
                this.TryFocusMe();
            // Other editors are told to drop their selection only when riseUnselect is true;
            // feedback navigation and refreshes pass false.
            if (riseUnselect)
                eventAggregator.GetEvent<UnselectObjectEvent>()?.Publish(null);

            // Presentation properties and models are cleared before the new category metadata and
            // the one-item model collection are set.
            selectedObjectViewModel.PresentationProperties = null;
            selectedObjectViewModel.CategoryInfo = propertyInspectorMetadataFactory?.CreateCategorizationMetadata(selectedModel);
            // Set to null before the new collection is assigned.
            selectedObjectViewModel.SelectedObjectModels = null;
            var selectedModels = new ObservableCollection<IPropertyObject> { selectedModel };
            selectedObjectViewModel.SelectedObjectModels = selectedModels;
            // The inspector calls back through this delegate for each edit, and
            // CreateCompositeUndoCommand only pushes while it is set.
            selectedObjectViewModel.UpdateUndoStack = this.UpdateUndoStackFromPropertyInspector;
        }

        private bool IsSameVariableInPi(IVariable variable)
        {
            // True only when the inspector shows a single model that equals the given variable.
            return selectedObjectViewModel.SelectedObjectModels?.Count == 1 && Equals(selectedObjectViewModel.SelectedObjectModels.FirstOrDefault(), variable);
        }

        private void UpdateUndoStackFromPropertyInspector(IPropertyObject target, string propertyName, object oldValue,
                                                          object newValue)
        {
            // Edits on objects that are not variables are not recorded.
            if (target is IVariable variable)
            {
                CreateUndoCommand(propertyName, oldValue, newValue, variable, CompositeCommandType.BaseCommand);
            }
        }

        public List<UndoableCommand> GetSourceChangesStack(IVariable variable, string basePropertyName, List<UndoableCommand> commands)
        {
            // The device address is cleared as a consequence of a source change: on the variable
            // itself when it has an address, otherwise on each visible element row that has one.
            if (variable.Address != string.Empty)
            {
                commands.Add(this.CreateUndoCommand("DeviceAddress", variable.Address, string.Empty, variable, CompositeCommandType.ConditionalCommand, basePropertyName));
                _variableService.UpdateDeviceAddressProperty(variable, string.Empty);
            }
            else
            {
                // Element addresses are cleared directly on the element model, not through the
                // service.
                foreach (var child in _variableService.GetAllVisibleChildren(variable))
                {
                    if (child.Address != string.Empty)
                    {
                        commands.Add(this.CreateUndoCommand("DeviceAddress", child.Address, string.Empty, child, CompositeCommandType.ConditionalCommand, basePropertyName));
                        child.Address = string.Empty;
                    }
                }
            }
            // Initial values of the variable and all visible elements are reset to their defaults,
            // each with its own undo command.
            updateValue(variable, commands, basePropertyName);
            foreach (var child in _variableService.GetAllVisibleChildren(variable))
            {
                updateValue(child, commands, basePropertyName);
            }
            return commands;
        }

        private void updateValue(IVariable child, List<UndoableCommand> commands, string basePropertyName)
        {
            // When the current initial value differs from the type's default, an undo command is
            // recorded and the value is reset.
            var defaultValue = child.GetDefaultValue();
            if (defaultValue != child.InitialValue)
            {
                commands.Add(this.CreateUndoCommand("InitialValue", child.InitialValue, defaultValue, child, CompositeCommandType.ConditionalCommand, basePropertyName));
                child.InitialValue = defaultValue;
            }
        }

        public List<UndoableCommand> GetBaseAddressChangeStack(IVariable variable, List<UndoableCommand> commands, string basePropertyName = null)
        {
            // A base-address change also carries every consequence of a source change: cleared
            // addresses and reset initial values.
            this.GetSourceChangesStack(variable, basePropertyName, commands);
            // A variable that does not already have the Internal source gets an undo command from
            // its current Source property value to Internal.
            if (variable.Source != VariableViewModel.INTERNAL)
            {
                var newVariableSource = variable.Properties.FirstOrDefault(x => x.Name == "Source")?.Value;
                commands.Add(this.CreateUndoCommand("Source", newVariableSource, INTERNAL, variable, CompositeCommandType.ConditionalCommand, basePropertyName));
            }
            // Visible elements whose source is not Internal get the same kind of undo command.
            foreach (var child in _variableService.GetAllVisibleChildren(variable))
            {
                if (child.Source != VariableViewModel.INTERNAL)
                {
                    var childSource = child.Properties.FirstOrDefault(x => x.Name == "Source")?.Value;
                    commands.Add(this.CreateUndoCommand("Source", childSource, INTERNAL, child, CompositeCommandType.ConditionalCommand, basePropertyName));
                }
            }
            // The variable's source is set to Internal after the commands have captured the old
            // value.
            variable.Source = VariableViewModel.INTERNAL;
            return commands;
        }

        private VariableUndoableCommand CreateUndoCommand(string propertyName, object oldValue, object newValue,
                                                          IVariable variable, CompositeCommandType compositeCommandType,
                                                          string basePropertyName = null)
        {
            // The selected-object view model doubles as the focus manager for composite commands.
            var focusManager = selectedObjectViewModel;
            // Every change command is keyed by the variable's folder and full name, so the command
            // can find the variable again.
            var commandParameter = new VariableUndoableCommandArgs(UndoableAction.Change, _variableService,
                                                       new Dictionary<int, List<string>>
                                                       {
                            { variable.FolderId, new List<string> { variable.FullName } }
                                                       }, container, false)
            {
                FolderId = variable.FolderId,
                PropertyName = propertyName,
                IsUnderPropertyCollection = propertyName != "Name",
                CommandType = compositeCommandType
            };
            // ViewModelPropertyName is Name exactly when the change is inside the property
            // collection, and empty for a rename.
            commandParameter.ViewModelPropertyName = commandParameter.IsUnderPropertyCollection ? "Name" : string.Empty;


            // A source change becomes a composite: a base command for the source plus the address
            // and initial-value resets from GetSourceChangesStack.
            if (propertyName == "Source")
            {
                commandParameter.OldValue = _variableService.GetVariableSource(oldValue as IPropertyValue);
                commandParameter.NewValue = _variableService.GetVariableSource(newValue as IPropertyValue);
                // The base command comes first in the list, and its description becomes the
                // composite's description.
                var internalCommandList = new List<UndoableCommand>();
                var undoableCommandValue = new VariableUndoableCommand(commandParameter)
                {
                    Description = string.Format(CultureInfo.InvariantCulture, _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", variable.FullName, propertyName)
                };
                undoableCommandValue.VariableUndoableCommandArgs.CommandType = CompositeCommandType.BaseCommand;
                internalCommandList.Add(undoableCommandValue);
                // Clears addresses and resets initial values as a side effect and appends their
                // undo commands to the list.
                GetSourceChangesStack(variable, basePropertyName, internalCommandList);
                // An inspector edit arrives without a base name, so Source becomes the base and
                // the composite is pushed.
                if (string.IsNullOrEmpty(basePropertyName))
                    basePropertyName = propertyName;

                // When the source change is part of a larger base-address change, no composite is
                // pushed here; the caller groups the commands.
                if (propertyName == basePropertyName)
                    CreateCompositeUndoCommand(propertyName, variable, commandParameter, internalCommandList, focusManager);
            }
            else
            {
                // Other properties store their values through UndoRedoHelper.GetValueData.
                commandParameter.OldValue = UndoRedoHelper.GetValueData(oldValue);
                commandParameter.NewValue = UndoRedoHelper.GetValueData(newValue);
            }

            // A base-address change is always pushed as a composite of the base command and
            // everything GetBaseAddressChangeStack adds; null is returned.
            if (propertyName == "BaseAddress")
            {
                var undoBaseAddressList = new List<UndoableCommand>();
                var undoableCommandValue = new VariableUndoableCommand(commandParameter)
                {
                    Description = string.Format(CultureInfo.InvariantCulture, _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", variable.FullName, propertyName)
                };
                undoableCommandValue.VariableUndoableCommandArgs.CommandType = CompositeCommandType.BaseCommand;
                undoBaseAddressList.Add(undoableCommandValue);
                // Passing BaseAddress as the base name keeps the nested commands from being pushed
                // on their own.
                this.GetBaseAddressChangeStack(variable, undoBaseAddressList, "BaseAddress");
                CreateCompositeUndoCommand(propertyName, variable, commandParameter, undoBaseAddressList, focusManager);
            }
            else
            {
                // The description falls back to Change Value {0} [{1}] when the localized format
                // is missing; for variable Tank.Level and InitialValue it reads Change Value
                // Tank.Level [InitialValue].
                var undoableCommandValue = new VariableUndoableCommand(commandParameter)
                {
                    Description = string.Format(CultureInfo.InvariantCulture, _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "UNDO_REDO_MSGFORMAT") ?? "Change Value {0} [{1}]", variable.FullName, propertyName)
                };
                // Only a top-level edit is pushed; nested commands (base name set and different)
                // and Source commands, which were handled above, are only returned.
                if ((basePropertyName == null || propertyName == basePropertyName) && propertyName != "Source")
                {
                    this.UndoRedoStack.Push(undoableCommandValue);
                }
                // Returned so GetSourceChangesStack and GetBaseAddressChangeStack can collect it
                // into their composite lists.
                return undoableCommandValue;
            }
            // Only the BaseAddress path reaches here.
            return null;
        }


        private void CreateCompositeUndoCommand(string propertyName, IVariable variable, VariableUndoableCommandArgs args,
                                                List<UndoableCommand> commands, IScreenFocusManager focusManager)
        {
            // All collected commands are undone and redone as one step.
            var compositeCommand = new ExtendedCompositeCommand(commands, focusManager);

            // The first command, the base change, names the whole composite.
            compositeCommand.Description = commands.First().Description;

            // Pushed only while the inspector callback is set, which SetVariableObjectViewModel
            // arranges.
            if (focusManager != null && focusManager.UpdateUndoStack != null)
            {
                this.UndoRedoStack.Push(compositeCommand);
            }
        }


        [CoverageExclude]
        private void SetVariables(VariableViewModel vm, bool isFolderSelectionChanged)
        {
            // Folders are refreshed from the service on every rebuild.
            vm.Folders = vm._variableService.Folders.ToObservableCollection();
            vm.OnPropertyChanged(() => vm.Folders);
            var folderSelected = vm.SelectedVariableFolder;
            var folderIDs = new List<int>();
            // A selected folder shows its own variables and those of its direct child folders
            // only; with folder 5 selected, children 7 and 9, and grandchild 11 under 7, the ids
            // are 5, 7 and 9.
            if (folderSelected != null)
            {
                folderIDs = new List<int> { folderSelected.ID };
                // Only one level of child folders is added; deeper folders are not searched.
                foreach (var folder in vm.Folders)
                {
                    if (folder.ParentId == folderSelected.ID)
                    {
                        folderIDs.Add(folder.ID);
                    }
                }
            }

            // All variables are fetched and narrowed here, rather than asked per folder.
            var variables = vm._variableService.GetVariablesFromFolder();

            // Built once and handed to each row as well as used below.
            var filter = getVariableFilter(vm);

            var variableItems = new ObservableCollection<VariableItemViewModel>();

            foreach (var item in variables)
            {
                // Only top-level variables get rows; elements are shown through their parent row.
                if (string.IsNullOrWhiteSpace(item.VariableParent))
                {
                    // With no folder selected every folder is shown.
                    if (vm.SelectedVariableFolder == null || folderIDs.Contains(item.FolderId))
                    {
                        var curFolder = vm._variableService.QueryProvider.FindFolderById(item.FolderId, 0);
                        var viewModel = new VariableItemViewModel(item, vm.eventAggregator, this.UndoRedoStack, this._variableService, this.selectedObjectViewModel, filter);
                        // A folder that cannot be found counts as not a symbol folder.
                        viewModel.IsSymbolFolder = curFolder != null && curFolder.IsSymbolFolder;

                        // A row is kept when it reports itself visible or when its own full name
                        // matches the filter.
                        if (viewModel.IsVisible || filter(item))
                        {
                            variableItems.Add(viewModel);
                        }
                    }
                }
            }

            // The new rows are built first; the old ones are disposed just before the new ones are
            // added.
            CleanUp();
            vm.Variables.AddRange(variableItems);
            // A folder switch leaves nothing focused; other rebuilds focus the first row.
            if (!isFolderSelectionChanged)
            {
                SelectedItemViewModel = Variables?.FirstOrDefault();
            }
            // Raised after the list is filled so bindings refresh once.
            vm.OnPropertyChanged(() => vm.Variables);
        }

        private Func<IVariable, bool> getVariableFilter(VariableViewModel vm)
        {
            Func<IVariable, bool> filter;
            // A blank or whitespace filter shows everything.
            if (!string.IsNullOrWhiteSpace(vm.Filter))
            {
                // Case-insensitive substring match on the full name in the current culture; Filter
                // temp matches Tank1.Temperature. The lambda reads the filter field when it runs,
                // not when it is built.
                filter = (x) => x.FullName.IndexOf(vm.filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }
            else
            {
                // Pass-all filter.
                filter = (x) => true;
            }

            return filter;
        }

        /// <summary>
        /// Calculates the which variables ddress enable or disable for the each element while
        /// selecting the array element and for each element if the tag node is present.
        /// </summary>
        /// <param name="variableItemViewModel"></param>
        private void UpdateDeviceAddressEnableDisableForChildren(VariableItemViewModel variableItemViewModel)
        {
            // Element rows get a state that depends on the parent's.
            if (variableItemViewModel.Children != null)
            {
                foreach (var child in variableItemViewModel.Children)
                {
                    // An internal element is never enabled; otherwise an element is enabled only
                    // when the parent is disabled, so parent and elements are not editable at the
                    // same time.
                    child.IsDeviceAddressEnabled = child.IsInternal ? false : variableItemViewModel.IsDeviceAddressEnabled ? false : true;
                }
            }
        }
        public void OnVariableItemUpdated(object variableItemViewModel, object modifiedColumnName)
        {
            // Ignores updates raised while UpdateSourceButtonEnableForChildren changes element
            // rows, so those changes do not move the selection.
            if (dontSelectChildren)
            {
                return;
            }

            // Cleared first so the new column name is announced after an empty value.
            this.ModifiedColumn = "";
            var selectedVariable = variableItemViewModel as VariableItemViewModel;
            if (selectedVariable != null)
            {
                // Editing a row other than the focused one makes it the only selected row and the
                // focused row, and republishes SelectedItems.
                if (!selectedVariable.Equals(SelectedItemViewModel))
                {
                    selectedVariables.Clear();
                    selectedVariables.Add(selectedVariable);
                    SelectedItemViewModel = selectedVariable;
                    UpdateSelectedItemsProperty(new List<IVariable>());
                }

                // The modified column is announced after the selection has been updated.
                this.ModifiedColumn = modifiedColumnName.ToString();
            }
        }

        private void UpdateDeviceAddressProperty(VariableItemViewModel variableItemViewModel, bool updateParentAddress)
        {
            // A row with no source, or whose source names no known equipment, keeps its current
            // state.
            if (variableItemViewModel?.Source != null)
            {
                // The source value is the equipment name.
                var equipment = _driverService.GetEquipmentBasedOnName(variableItemViewModel.Source);
                if (equipment != null)
                {
                    this.CheckForTagNode(variableItemViewModel, equipment);
                    // false only recomputes editability and keeps the current address.
                    if (!updateParentAddress)
                    {
                        return;
                    }

                    // The service builds the address from the equipment and the model; a null
                    // result keeps the old address.
                    var sourceAddress = _variableService.CreateAddress(equipment, variableItemViewModel.Model);
                    if (sourceAddress != null)
                    {
                        variableItemViewModel.Address = sourceAddress;
                    }
                }
            }
        }

        private void CheckForTagNode(IVariable variable, IEquipment equipment)
        {
            // Looks the row up by Name among top-level rows; element rows are not searched.
            var variableItem = this._variables.FirstOrDefault(x => x.Name == variable.Name);
            if (variableItem != null)
            {
                this.CheckForTagNode(variableItem, equipment);
            }
        }

        private void UpdateDeviceAddressPropertyForChildElements(VariableItemViewModel variableItemViewModel, string[] addressList)
        {
            // Addresses are assigned by position only when their count matches the element count
            // exactly; otherwise nothing changes.
            if (addressList != null && addressList.Length == variableItemViewModel.Children.Count)
            {
                var varList = addressList.ToList();
                for (var i = 0; i < addressList.Length; i++)
                {
                    variableItemViewModel.Children[i].Model.Address = varList[i];
                }
            }
        }

        private void UpdateSelectedItemsProperty(IEnumerable<IVariable> target)
        {
            // A copy of selectedVariables is published to the view.
            SelectedItems = selectedVariables.ToList<object>();
            // The flag stays set only around the notification, so a synchronous echo through
            // SelectionChangedCommand is ignored.
            this.suppressSelectedItemsChangedNotification = true;
            this.OnPropertyChanged(() => SelectedItems);
            this.suppressSelectedItemsChangedNotification = false;
        }

        private void UpdateSourceButtonEnableForChildren(VariableItemViewModel variableItemViewModel)
        {
            if (variableItemViewModel.Children != null)
            {
                // Guards OnVariableItemUpdated while element rows are changed.
                dontSelectChildren = true;
                foreach (var child in variableItemViewModel.Children)
                {
                    // Every element takes the parent's base-address flag, null included.
                    child.BaseAddressEnabled = variableItemViewModel.BaseAddressEnabled;

                    if (child.BaseAddressEnabled != null)
                    {
                        // With the flag on, each element gets the source the service derives from
                        // the parent.
                        if (child.BaseAddressEnabled.Value && child.Model != null && variableItemViewModel.Model != null)
                        {
                            child.Model.Source = _variableService.GetVariableSource(variableItemViewModel.Model);
                        }
                    }
                }
                // Reset after the loop; an exception inside the loop would leave it set.
                dontSelectChildren = false;
            }
        }

        private void UpdateSourceProperty(VariableItemViewModel created)
        {
            // Only array rows pass the state on to their elements.
            if (created.ArrayType != null)
            {
                this.UpdateSourceButtonEnableForChildren(created);
            }
        }

        private void UpdateVariableAddress(bool? isUpdate)
        {
            // Recomputes the focused row's address and editability from its source equipment.
            this.UpdateDeviceAddressProperty(selectedItemViewModel, true);
        }

        private void UpdateVariableBaseAddress(bool? baseAddressEnabled)
        {
            // Ignored when no row with a model is focused.
            if (selectedItemViewModel?.Model != null)
            {
                // Stored on the row before the source decision below.
                selectedItemViewModel.BaseAddressEnabled = baseAddressEnabled;
                // A set flag forces the Internal source for non-array rows and for arrays with the
                // flag off; an array with the flag on keeps its source.
                if (selectedItemViewModel.BaseAddressEnabled != null && (selectedItemViewModel.ArrayType == null || !selectedItemViewModel.BaseAddressEnabled.Value))
                {
                    selectedItemViewModel.Model.Source = VariableViewModel.INTERNAL;
                }
                // The flag and source then spread to element rows and the address properties are
                // refreshed.
                UpdateSourceButtonEnableForChildren(selectedItemViewModel);
                selectedItemViewModel.SetDeviceAddressProperties();
            }
        }

        #endregion Private Methods

        #region InitializeCommands

        /// <summary>
        /// Initializes all the delegate commands
        /// </summary>
        private void InitializeCommands()
        {
            // Expand and collapse are always available.
            ExpandAllCommand = new DelegateCommand(ExpandAll, () => CanExpandAll);
            CollapseAllCommand = new DelegateCommand(CollapseAll, () => CanCollapseAll);
            // Import and export can run only in the all-folders view, as CanImportVariable and
            // CanExportVariable define.
            ImportVariableCommand = new DelegateCommand(ImportVariable, () => CanImportVariable);
            ExportVariableCommand = new DelegateCommand(ExportVariable, () => CanExportVariable);
            // Re-queried from selection changes, focus and folder changes.
            this.QuickReferenceSearchCommand = new DelegateCommand<object>(this.QuickReferenceSearchExecute, this.QuickReferenceSearchCanExecute);
        }

        private void InitializeSubscribe(IVariableService variableService)
        {
            // Undoing a change to a user-defined type rebuilds the rows, but only while this
            // editor is selected.
            variableService.EventHandler.Subscribe<VariableEditorRefreshOnUdtUndoEvent>(
                (VariableEditorRefreshOnUdtUndoEvent e) => this.VariableEditorRefreshOnUdtUndo());
            variableService.EventHandler.Subscribe<VariableRemovedEvent>(
                (VariableRemovedEvent e) => this.OnVariableRemoved(e.EventArgs));

            variableService.EventHandler.Subscribe<VariableFolderAddedEvent>(
                (VariableFolderAddedEvent e) => this.OnVariableFolderAdded(e.EventArgs));
            variableService.EventHandler.Subscribe<VariableFolderRemovedEvent>(
                (VariableFolderRemovedEvent e) => this.OnVariableFolderRemoved(e.EventArgs));
            variableService.EventHandler.Subscribe<VariableTypeServiceDataChangedArgs>(
                (VariableTypeServiceDataChangedArgs e) => this.OnVarTypePropertyChanged());
        }

        #region Pi Refresh

        public void ResetPi(IVariable variable)
        {
            // Acts only when the inspector currently shows this variable.
            if (IsSameVariableInPi(variable))
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
                // After the inspector is cleared, IsSameVariableInPi no longer matches, so the
                // focused row is pushed again in full.
                OnSelectedVariableChanged(SelectedItemViewModel, false);
            }
        }

        #endregion Pi Refresh

        private void VariableEditorRefreshOnUdtUndo()
        {
            // The rows are rebuilt only while this editor is visible.
            if (isSelected)
            {
                SetVariables(this, false);
            }
        }

        [CoverageExclude]
        private void OnPercentageUpdated(int eventArgs, string key)
        {
            // The key selects which localized status message accompanies the percentage.
            var message = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + key);
            progressService.ChangeStatusMessage(message);
            progressService.ChangeProgress(eventArgs);
        }

        private void OnVarTypePropertyChanged()
        {
        }

        private void targetOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Notifications name the setting with a dot, while OpcEnable reads it by its semicolon
            // path.
            if (args.PropertyName.Equals(OPC_ENABLE))
            {
                EnableOrDisableDataSharingColumn();
            }
        }

        private void EnableOrDisableDataSharingColumn()
        {
            // The column follows the OPC enable setting of the current target.
            EnableDataSharing = OpcEnable;
        }

        private void VariableCopyPasteProgressUpdated(object obj)
        {
            // The progress payload is converted to an int with invariant culture.
            _progressBarService?.ChangeProgress(System.Convert.ToInt32(obj, CultureInfo.InvariantCulture));
        }

        #endregion InitializeCommands

        private void ExportVariable()
        {
            this.ExportVariableData();
        }

        /// <summary>
        /// Exports the variable data.
        /// </summary>
        [CoverageExclude("exportVariableDialog needs Dialogresult, which can not be achieved in UT")]
        public bool ExportVariableData()
        {

            try
            {
                // The same filter string offers CSV and text files.
                ExportVariableFileDialog exportVariableDialog = new ExportVariableFileDialog("CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt");

                // Only a confirmed dialog exports, with the file and delimiter chosen in it.
                if (exportVariableDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _variableService.ExportVariable(exportVariableDialog.File, exportVariableDialog.Delimiter);
                }
                else if (exportVariableDialog.IsFailed)
                {
                    // A dialog that reports a failure produces invalid-path feedback instead of an
                    // export.
                    _variableService.CreateFeedbackInformation(LocalizationStrings.Message_Invalid_Path);
                }
                // Cancelling also returns true; false means an exception was thrown.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void HanldleShowVariable(VariableFeedbackSelectedEventArgs args)
        {
            // An id of 0 carries no variable to show.
            if (args.VariableID == 0)
                return;

            // Clears the view's selection list before highlighting.
            SelectedItems.Clear();
            foreach (VariableItemViewModel viewModel in this.Variables)
            {
                // A top-level match is highlighted; the property tab opens later, when the view
                // reports the selection and OnSelectionChanged runs SelectPropertyInspectorTab.
                if (viewModel.Id == args.VariableID)
                {
                    this.errorPropertyName = args.Property;
                    HighlightVariable = viewModel;
                    return;
                }


                // Element rows are searched one level deep under each top-level row.
                if (viewModel.Children != null && viewModel.Children.Any())
                {
                    var child = viewModel.Children.FirstOrDefault(x => x.Id == args.VariableID);
                    if (child != null)
                    {
                        this.errorPropertyName = args.Property;
                        // The parent's detail grid is expanded to show the element.
                        ExpandDataGrid = new ExpandDataGridArgs() { Parent = viewModel, Child = child };
                        // The element goes to the inspector directly, without the unselect
                        // broadcast, and the property tab opens immediately.
                        SetVariableObjectViewModel(child, false);
                        this.SelectPropertyInspectorTab();
                        return;
                    }
                }
            }
        }

        private void ImportVariable()
        {
            // Other modules may veto the import by clearing CanSearchCancel while handling the
            // blocking event.
            var args = new IsSearchCancelEventArgs { CanSearchCancel = true };
            eventAggregator.GetEvent<CrossReferenceSearchBlockingEvent>().Publish(args);
            // A veto ends the import before any dialog appears.
            if (!args.CanSearchCancel)
            {
                return;
            }
            // Delete availability is re-queried after the import.
            this.ImportVariableData();
            this.deleteGroup?.CanExecuteChanged();
        }

        /// <summary>
        /// Imports the variable data.
        /// </summary>
        [CoverageExclude("importVariableDialog needs Dialogresult, which can not be achieved in UT")]
        public bool ImportVariableData()
        {
            try
            {
                ImportVariableFileDialog importVariableDialog = new ImportVariableFileDialog("CSV Files(*.csv)|*.csv|Text Files(*.txt)|*.txt");

                // Only a confirmed dialog imports.
                if (importVariableDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var title = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_TITLE");
                    // The progress bar starts before the import work is queued.
                    progressService.StartProgress(title, false);
                    var message = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + "TXT_VARIABLE_IMPORT_PROGRESS_MESSAGE");
                    progressService.ChangeStatusMessage(message);
                    // Background priority runs the import after pending higher-priority dispatcher
                    // work, such as rendering the progress bar.
                    Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        // Types and variables are saved before the file is read in.
                        _udtService.Save();
                        _variableService.Save();
                        // Replace from the dialog is passed through as the import mode.
                        _variableService.ImportVariable(importVariableDialog.File, importVariableDialog.Delimiter, importVariableDialog.Replace);
                        this.LoadVariableTypesCombo();
                        this.eventAggregator.GetEvent<RefreshUniverseItem>().Publish(null);
                        // After the import the first row becomes focused.
                        this.SelectedItemViewModel = this.Variables?.FirstOrDefault();
                        // Undo and redo for the variable module are cleared, so the import cannot
                        // be undone step by step.
                        this.undoRedoFactory.ClearUndoRedoStack(UndoableModule.Variable, UndoRedoStackType.All);
                        // Also, renew the stack count
                        container.Resolve<IUndoRedoGroup>()?.SetActive(UndoRedoStack);
                        CloseProgressBar();
                    }, System.Windows.Threading.DispatcherPriority.Background);
                }
                // Returns as soon as the work is queued, so the result does not reflect the
                // outcome of the import itself.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [CoverageExclude]
        private void CloseProgressBar()
        {
            progressService.EndProgress();
        }

        private ProgressBarParameter CreateProgressBarParameter(string title, string message, bool isIndeterminate)
        {
            // Builds a closed progress parameter at value 0 with its value text shown.
            var parameter = new ProgressBarParameter();
            parameter.IsIndeterminate = isIndeterminate;
            parameter.IsOpen = false;
            parameter.Title = title;
            parameter.Value = 0;
            parameter.IsValueTextVisible = true;
            parameter.Message = message;
            return parameter;
        }

        /// <summary>
        /// Does given command can execute.
        /// </summary>
        /// <param name="commandParameter">Command parameters</param>
        /// <returns>Returns a flag indicating whether command can execute</returns>
        private bool QuickReferenceSearchCanExecute(object commandParameter)
        {
            // A null selection disables the search.
            if (this.selectedVariables == null)
            {
                return false;
            }

            // With no selected rows, a focused row alone is enough.
            if (!this.selectedVariables.Any())
            {
                return this.SelectedItemViewModel != null;
            }

            // Exactly one selected row is required; several rows disable the search.
            return this.selectedVariables.Count() == 1;
        }

        private void QuickReferenceSearchExecute(object commandParameter)
        {
            if (this.selectedVariables != null)
            {
                // The single selected row's full name is the search text.
                if (this.selectedVariables.Count == 1 && this.selectedVariables[0] != null)
                {
                    this.eventAggregator?.GetEvent<QuickReferenceSearchEvent>().Publish(new QuickReferenceSearchEventArgs()
                    {
                        SearchSourceType = SearchSourceType.Variable,
                        SearchText = selectedVariables[0].FullName
                    });

                    return;
                }

                // Falls back to the focused row when nothing is selected.
                if (!this.selectedVariables.Any() && this.SelectedItemViewModel != null)
                {
                    this.eventAggregator?.GetEvent<QuickReferenceSearchEvent>().Publish(new QuickReferenceSearchEventArgs()
                    {
                        SearchSourceType = SearchSourceType.Variable,
                        SearchText = this.SelectedItemViewModel.FullName
                    });
                }
            }
        }


        public void Focus()
        {
            // With no focused row the inspector is cleared.
            if (SelectedItemViewModel == null)
            {
                selectedObjectViewModel.CategoryInfo = null;
                selectedObjectViewModel.SelectedObjectModels = null;
            }
            else
            {
                // Re-sends the focused row to the inspector.
                OnSelectedVariableChanged(SelectedItemViewModel,false);
            }

            this.QuickReferenceSearchCommand?.RaiseCanExecuteChanged();
        }

        public void SetObjectViewModel(VariableItemViewModel viewModel)
        {
            // The unselect broadcast is always sent on this path.
            SetVariablesSelectedObjectViewModels(viewModel, true);
        }

        public void Duplicate(object duplicateInfo)
        {
            try
            {
                // A missing container throws, which the catch below swallows, so the duplicate
                // silently does nothing.
                if (null != container)
                {
                    bool hasError = false;
                    int totalVariableCount = 0;
                    // Counts what will be duplicated and checks for validation errors in the
                    // selected variables and their visible elements.
                    this.selectedVariables.ForEach(x =>
                    {
                        var variable = x.Model;
                        if (variable is IModelValidate && (variable as IModelValidate).ContainsErrors())
                        {
                            hasError = true;
                        }

                        // A variable with elements counts its visible elements instead of itself;
                        // one array with 4 visible elements and one scalar give 5.
                        if (variable.Children?.Count > 0)
                        {
                            foreach (var item in this._variableService.GetAllVisibleChildren(variable))
                            {
                                totalVariableCount += 1;
                                if (item is IModelValidate && (item as IModelValidate).ContainsErrors())
                                {
                                    hasError = true;
                                }
                            }
                        }
                        else
                        {
                            totalVariableCount += 1;
                        }
                    });
                    // More than 10000 variables is refused with an error message that shows the
                    // limit.
                    if (totalVariableCount > 10000)
                    {
                        var caption = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "MSG_ERROR");
                        var message = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.DuplicateMaxLimitVariable);
                        message = String.Format(CultureInfo.InvariantCulture, message, 10000);
                        _messageService.ShowMessage(message, caption, MessageType.Error, DialogButtons.OK, DefaultMessageActionButton.Close);
                        return;
                    }
                    // Existing validation errors ask for confirmation.
                    if (hasError)
                    {
                        var caption = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.DuplicateExistingErrorTitle);
                        var message = _localizationFactory.GetLocalizedValue<string>(LocalizationStrings.VariableLocalizationAssembly + LocalizationStrings.DuplicateExistingErrorCaption);
                        // Yes, No or Cancel are offered, with No as default.
                        bool? duplicationResult = _messageService.ShowMessage(message, caption, MessageType.Error, DialogButtons.YesNoCancel, DefaultMessageActionButton.No);
                        // Only Yes continues; No, Cancel and closing the dialog end the duplicate.
                        if (duplicationResult == null || duplicationResult == false)
                        {
                            //User Cancelled the operation
                            return;
                        }
                    }
                    // The wizard is built around the current selection, resolved by the variable
                    // duplicate type name.
                    var variableDuplicateDialogViewModel = new VariableDuplicateDialogViewModel(this.selectedVariables);
                    IDuplicateWizardView wizard = container.Resolve<IDuplicateWizardView>(Bellero.Core.DuplicateType.Variable.ToString());
                    IVariableDuplicateWizardViewModel viewModel = container.Resolve<IVariableDuplicateWizardViewModel>();
                    viewModel.Initialize(container, variableDuplicateDialogViewModel);
                    wizard.DataContext = viewModel;
                    // Only a confirmed wizard duplicates; the wizard view model is disposed either
                    // way, and its settings are read from the wrapped dialog view model
                    // afterwards.
                    if (wizard.ShowDialog() == true)
                    {
                        viewModel.Dispose();
                        var title = LocExtension.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "TXT_DUPLICATE");
                        var message = LocExtension.GetLocalizedValue<string>(LocalizationStrings.MainLocalizationAssembly + "TXT_DUPLICATE_PROGRESS");
                        this._progressBarService?.StartProgress(title, message, true);
                        // Duplicate keeps the data as an in-memory dictionary rather than
                        // serialized text.
                        var variableClipboardInfo = this.GetCopyInformation(CopyPasteActionType.Duplicate, false);
                        // Duplicates go to the selected folder, or folder 0 when none is selected.
                        var folderId = this.SelectedVariableFolder?.ID ?? 0;
                        var variableData = variableClipboardInfo.ClipboardData as Dictionary<string, object>;
                        // Count, binding info, names and the optional device-address list all come
                        // from the wizard's view models.
                        this._variableService.Duplicate(variableData, folderId, viewModel.VariableDuplicateDialogViewModel.NumberOfDuplicates,
                                                                viewModel.VariableDuplicateDialogViewModel.BindingInfo, viewModel.VariableDuplicateDialogViewModel.DuplicateVariableNames, viewModel.DuplicateDeviceAddressViewModel?.Variables);
                        this._progressBarService?.EndProgress();
                    }
                    else
                    {
                        viewModel.Dispose();
                    }
                }
                else
                {
                    // Reaches the catch below, which swallows it.
                    throw new ArgumentException("The unity container cannot be null");
                }
            }
            catch (Exception)
            { }
            finally
            {
                // The progress bar is ended in every case, including after an exception.
                this._progressBarService?.EndProgress();
            }
        }

        public void LoadData(IVariableUniverseItem variableUniverseItem)
        {

        }
    }
}
