namespace Bellero.Modules.ScreenDesign.ViewModels
{
    #region namespace

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;

    using Bellero.CommonControls.Interfaces;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Constants;
    using Bellero.Infrastructure.Defines;
    using Bellero.Infrastructure.Events;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces;
    using Bellero.Infrastructure.Interfaces.Screens;
    using Bellero.Infrastructure.Interfaces.TOA;
    using Bellero.Infrastructure.Interfaces.UndoRedo;
    using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
    using Bellero.Modules.ScreenDesign.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;

    using BRASANO.MiviTia.Events;
    using BRASANO.MiviTia.Interfaces;
    using BRASANO.MiviTia.Interfaces.Internal;
    using BRASANO.MiviTia.ViewModels;

    using WPFLocalizeExtension.Engine;
    using WPFLocalizeExtension.Extensions;

    #endregion

    /// <summary>
    /// ViewModel for ScreenTabView.
    /// </summary>
    public sealed class ScreenTabViewModel : Caliburn.Micro.Screen, IDocument, ILayoutItem, IDisposable,
        IDocumentChangedNotification, ICopyPaste, IUndoable, IDelete, IFocusableView, IDuplicate
    {
        /// <summary>
        /// Containh interface to IContextMenuService implemented.
        /// </summary>
        private IContextMenuService _contextMenuService;

        /// <summary>
        /// Contains instance of IEventAggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Contains instance of IScreenEditorViewModel
        /// </summary>
        private IScreenEditorViewModel _screenEditorViewModel;

        /// <summary>
        /// Contains instance of service for Screen
        /// </summary>
        private IScreenService _screenService;

        /// <summary>
        /// Contains instance of IServiceEventHandler
        /// </summary>
        private IServiceEventHandler _serviceEventHandler;
        
        /// <summary>
        /// Contains instance of ApplicationEnvService
        /// </summary>
        private IApplicationEnvService appService;

        /// <summary>
        /// Contains view id.
        /// </summary>
        private string id = string.Empty;

        /// <summary>
        /// Contains instance of IObjectListViewModel
        /// </summary>
        private IObjectListViewModel objectListViewModel;

        /// <summary>
        /// The property inspector metadata factory
        /// </summary>
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        /// <summary>
        /// Contains view title.
        /// </summary>
        private string displayName;

        /// <summary>
        /// Contains disposables.
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// To detect redundant dispose calls.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Indicates whether the screen is selected or not.
        /// </summary>
        private bool isScreenSelected;
        
        /// <summary>
        /// Indicates whether this tab is selected or not.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// To know whether the ruler visibility should be set to true or false
        /// </summary>
        private bool rulerVisible = true;

        /// <summary>
        /// Contains instance of IScreenDesignViewModel
        /// </summary>
        private IScreenDesignViewModel screenDesignViewModel;

        /// <summary>
        /// Contains instance of IScreenToolBarViewModel
        /// </summary>
        private IScreenToolBarViewModel screenToolBarViewModel;

        /// <summary>
        /// Contains the list of s for notification
        /// </summary>
        private List<IEventSubscriptionToken> tokens;

        /// <summary>
        /// Contains instance of IUndoRedoFactory
        /// </summary>
        private IUndoRedoFactory undoRedoFactory;

        /// <summary>
        /// Contains instance IUndoRedoGroup
        /// </summary>
        private IUndoRedoGroup undoRedoGroup;

        /// <summary>
        /// Contains instance of name of UndoRedoStack
        /// </summary>
        private IUndoRedoStack undoRedoStack;

        /// <summary>
        /// GridSettingViewModel instance
        /// </summary>
        private GridSettingViewModel _grdSettings;

        private ObservableCollection<IPropertyObject> lastSelectedObjects;

        private ISelectedObjectViewModel lastSelectedObjectViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenTabViewModel"/> class.
        /// </summary>
        /// <param name="screenService">Screen service object</param>
        /// <param name="screen">The screen.</param>
        /// <param name="eventAggregator">EventAggregator instance</param>
        /// <param name="screenEditorViewModel">ScreenEditorViewModel instance</param>
        /// <param name="screenDesignViewModel">ScreendDesignViewModel instance.</param>
        /// <param name="blockTOAPanelViewModelFactory">BlockTOAPanelViewModel instance.</param>
        /// <param name="serviceEventHandler">IServiceEventHandler instance</param>
        /// <param name="undoRedoStack">UndoRedoStack instance.</param>
        /// <param name="propertyInspectorMetadataFactory">PropertyInspector metadata factory</param>
        /// <param name="contextMenuService">The context menu service</param>
        public ScreenTabViewModel(IScreenService screenService, IScreenModel screen, IEventAggregator eventAggregator,
            IScreenEditorViewModel screenEditorViewModel, IScreenDesignViewModel screenDesignViewModel, IBlockTOAPanelViewModelFactory blockTOAPanelViewModelFactory,
            IServiceEventHandler serviceEventHandler, IUndoRedoStack undoRedoStack, IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory, IContextMenuService contextMenuService = null)
        {
            if (screen == null)
            {
                throw new ArgumentNullException(nameof(screen));
            }

            _screenService = screenService;
            Screen = screen;
            this.undoRedoStack = undoRedoStack;
            _eventAggregator = eventAggregator;
            this._serviceEventHandler = serviceEventHandler;
            _screenEditorViewModel = screenEditorViewModel;
            this.screenDesignViewModel = screenDesignViewModel;
            BlockTOAPanelViewModel = blockTOAPanelViewModelFactory.GetViewModel(screen);
            this.propertyInspectorMetadataFactory = propertyInspectorMetadataFactory;
            disposables = new CompositeDisposable();
            tokens = new List<IEventSubscriptionToken>();
            // The screen is observed for header, footer and title changes only if it raises
            // property notifications. Dispose removes this handler.
            var notifyingScreen = Screen as INotifyPropertyChanged;
            if (notifyingScreen != null)
            {
                notifyingScreen.PropertyChanged += OnPropertyChanged;
            }

            // This runs before the container lookups, but it needs only the aggregator and the
            // service event handler, which are already assigned.
            InitializeEvent();
            var unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            this.undoRedoFactory = unityContainer.Resolve<IUndoRedoFactory>();
            this.undoRedoGroup = unityContainer.Resolve<IUndoRedoGroup>();

            appService = unityContainer.Resolve<IApplicationEnvService>();

            this.objectListViewModel = unityContainer.Resolve<object>("ObjectListViewModel") as IObjectListViewModel;
            // The Id is formatted as "SCREENTAB_{screen id}", so a screen with Id 12 gives
            // "SCREENTAB_12". InvariantCulture keeps the number the same in every culture.
            Id = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", "SCREENTAB", Screen.Id);

            // Closing the project clears this tab's screen undo history.
            disposables.Add(_eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e =>
            {
                this.undoRedoStack.Clear();
            }));

            disposables.Add(_eventAggregator.GetEvent<ScreenDeletingEvent>()?.Subscribe(e =>
            {
                // The undo history is cleared only when the screen being deleted is this tab's
                // screen, matched by Item1 against Screen.Id.
                if (e != null && Screen != null && Screen.Id == e.Item1)
                {
                    this.undoRedoStack.Clear();
                }
            }));

            SetViewTitle();
            // This handler is static-rooted through LocalizeDictionary.Instance, so the tab stays
            // reachable until Dispose removes it.
            LocalizeDictionary.Instance.PropertyChanged += ApplicationLanguageChanged;
            _contextMenuService = contextMenuService;
            // The context menu handler is attached only when a service was passed in.
            if (_contextMenuService != null)
            {
                _screenEditorViewModel.ContextMenuOpening += OnContextMenuOpening;
            }

            _grdSettings = unityContainer.Resolve<object>(typeof(GridSettingViewModel).Name)as GridSettingViewModel;
        }

        /// <summary>
        /// The document data changed
        /// </summary>
        public event EventHandler DocumentDataChanged;
        /// <summary>
        /// Gets the adjust logical x command.
        /// </summary>
        /// <value>
        /// The adjust logical x command.
        /// </value>
        public DelegateCommand<object> AdjustXCommand
        {
            get
            {
                return _screenEditorViewModel?.AdjustXCommand;
            }
        }

        /// <summary>
        /// Gets the adjust logical y command.
        /// </summary>
        /// <value>
        /// The adjust logical y command.
        /// </value>
        public DelegateCommand<object> AdjustYCommand
        {
            get
            {
                return _screenEditorViewModel?.AdjustYCommand;
            }
        }

        /// <summary>
        /// Gets or sets the block toa panel view model.
        /// </summary>
        /// <value>
        /// The block toa panel view model.
        /// </value>
        public IBlockToaPanelViewModel BlockTOAPanelViewModel { get; set; }

        /// <summary>
        /// Gets a value indicating whether command can be excuted for Copy.
        /// </summary>
        public bool CanCopy
        {
            get { return screenDesignViewModel != null && screenDesignViewModel.CanCopy; }
        }

        /// <summary>
        /// Gets a value indicating whether command can be excuted for Cut.
        /// </summary>
        public bool CanCut
        {
            get { return screenDesignViewModel != null && screenDesignViewModel.CanCut; }
        }

        /// <summary>
        /// Gets a value indicating whether command can be excuted for Delete.
        /// </summary>
        public bool CanDelete
        {
            get { return screenDesignViewModel != null && screenDesignViewModel.CanDelete; }
        }

        /// <summary>
        /// Gets a value indicating whether command can be excuted for Paste.
        /// </summary>
        public bool CanPaste
        {
            get { return screenDesignViewModel != null && screenDesignViewModel.CanPaste; }
        }

        /// <summary>
        /// Gets or sets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public override string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                this.displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets unique Id for viewmodel instances.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }

            set
            {
                // Setting a new Id raises a change for IsSelected rather than for Id.
                if (!id.Equals(value))
                {
                    id = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is screen selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is screen selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsScreenSelected => _screenEditorViewModel != null && _screenEditorViewModel.IsScreenSelected;

        /// <summary>
        /// Gets a value indicating whether this instance is script selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is script selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsScriptSelected => _screenEditorViewModel != null && _screenEditorViewModel.IsScriptSelected;

        /// <summary>
        /// Gets or sets the value for visibility of ruler
        /// </summary>
        /// <value>
        /// ture or false
        /// </value>
        public bool RulerVisible
        {
            get
            {
                return rulerVisible;
            }

            set
            {
                this.rulerVisible = value;
                this.NotifyOfPropertyChange(() => this.RulerVisible);
            }
        }

        /// <summary>
        /// Gets the screen.
        /// </summary>
        public IScreen Screen { get; private set; }

        /// <summary>
        /// Gets the screen editor view model.
        /// </summary>
        public ScreenEditorViewModel ScreenEditorViewModel
        {
            get
            {
                return _screenEditorViewModel as ScreenEditorViewModel;
            }

            set
            {
                this._screenEditorViewModel = value;
            }
        }

        /// <summary>
        /// Gets the screen tool bar view model.
        /// </summary>
        public IScreenToolBarViewModel ScreenToolBarViewModel
        {
            get
            {
                return this.screenToolBarViewModel;
            }

            set
            {
                // The handler is moved from the old toolbar to the new one, so only one toolbar
                // drives this tab. Assigning an equal toolbar does nothing, which prevents a
                // double subscription.
                if (screenToolBarViewModel == null || !this.screenToolBarViewModel.Equals(value))
                {
                    if (this.screenToolBarViewModel != null && this.screenToolBarViewModel is INotifyPropertyChanged)
                    {
                        (this.screenToolBarViewModel as INotifyPropertyChanged).PropertyChanged -= this.ScreenToolbarOnPropertyChanged;
                    }

                    this.screenToolBarViewModel = value;
                    var notifyingToolBar = screenToolBarViewModel as INotifyPropertyChanged;
                    if (notifyingToolBar != null)
                    {
                        notifyingToolBar.PropertyChanged += this.ScreenToolbarOnPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the undo redo stack.
        /// </summary>
        /// <value>
        /// The name of the undo redo stack.
        /// </value>
        public IUndoRedoStack UndoRedoStack
        {
            get
            {
                // The script check comes first, so the block panel's stack wins if both flags are
                // true. When neither is selected, null is returned.
                if (this.IsScriptSelected)
                {
                    return this.BlockTOAPanelViewModel.UndoRedoStack;
                }

                if (this.IsScreenSelected)
                {
                    return this.undoRedoStack;
                }

                return null;
            }

            set
            {
                this.undoRedoStack = value;
            }
        }

        /// <summary>
        /// Implement this interface if your viewmodel wants to enable duplicate
        /// command.
        /// </summary>
        public bool CanDuplicate
        {
            get
            {
                return screenDesignViewModel != null && screenDesignViewModel.CanDuplicate;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets is delete
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (!isSelected.Equals(value))
                {
                    isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// Method for Can Close a screen tab
        /// </summary>
        /// <param name="cancellationToken">Cancels the query</param>
        public override Task<bool> CanCloseAsync(CancellationToken cancellationToken = default)
        {
            return base.CanCloseAsync(cancellationToken);
        }

        /// <summary>
        /// Performs the Copy action.
        /// </summary>      
        public void Copy()
        {
            this.screenDesignViewModel?.Copy();
        }

        /// <summary>
        /// Performs the Cut action.
        /// </summary>        
        public void Cut()
        {
            this.screenDesignViewModel?.Cut();
        }

        /// <summary>
        /// Performs the Delete action.
        /// </summary>        
        public void Delete()
        {
            this.screenDesignViewModel?.Delete();
        }

        /// <summary>
        /// DeRegisterForNotification
        /// </summary>
        public void DeregisterFromNotification()
        {
            if (tokens != null && tokens.Any())
            {
                foreach (var token in tokens)
                {
                    // Each token is unsubscribed and then disposed. The list is cleared
                    // afterwards, so a second call does nothing.
                    _screenService.EventHandler.Unsubscribe(token);
                    token.Dispose();
                }

                tokens.Clear();
            }
        }

        /// <summary>
        /// Disposing the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            // The language handler is removed after the guarded Dispose. This line runs on every
            // Dispose call, and removing a handler that is already gone does nothing.
            LocalizeDictionary.Instance.PropertyChanged -= ApplicationLanguageChanged;
        }

        /// <summary>
        /// Performs the Duplicate action.
        /// </summary>
        /// <param name="duplicateInfo">object on which duplicate must be performed.</param>
        public void Duplicate(object duplicateInfo)
        {
            this.screenDesignViewModel?.Duplicate(duplicateInfo);
        }

        /// <summary>
        /// Gets the tool box view models.
        /// </summary>
        /// <returns>returns the Tool Box View Models</returns>
        public IList<object> GetToolboxViewModels()
        {
            return this.screenDesignViewModel.ToolboxViewModels;
        }

        /// <summary>
        /// Called on selected object changed.
        /// </summary>
        /// <param name="selectedObjectViewModel">The selected object view model.</param>
        /// <param name="selectedObjects">The selected objects.</param>
        public void OnSelectedObjectChanged(ISelectedObjectViewModel selectedObjectViewModel, ObservableCollection<IPropertyObject> selectedObjects)
        {
            // With no view model there is nothing to update, and the previously remembered
            // selection is kept.
            if (selectedObjectViewModel == null)
            {
                return;
            }

            // The inspector is filled only while this tab's screen is selected. Otherwise it is
            // cleared, so the inspector shows nothing for a deactivated tab.
            if (isScreenSelected && selectedObjects != null)
            {
                // When several objects are selected, the last one drives the metadata. For an
                // empty collection, LastOrDefault gives null.
                var lastSelectedObject = selectedObjects.LastOrDefault();

                selectedObjectViewModel.PresentationProperties = this.propertyInspectorMetadataFactory.GetPresentationProperties(lastSelectedObject);
                selectedObjectViewModel.CategoryInfo = this.propertyInspectorMetadataFactory.CreateCategorizationMetadata(lastSelectedObject);

                // SelectedObjectModels is reassigned only when its contents differ. This avoids a
                // change notification for an identical selection.
                if ((selectedObjectViewModel.SelectedObjectModels == null) ||
                    !selectedObjectViewModel.SelectedObjectModels.SequenceEqual(selectedObjects))
                {
                    selectedObjectViewModel.SelectedObjectModels = selectedObjects;
                }
            }
            else
            {
                selectedObjectViewModel.PresentationProperties = null;
                selectedObjectViewModel.SelectedObjectModels = null;
                selectedObjectViewModel.CategoryInfo = null;
            }

            // The selection is remembered even when it was cleared, so Focus can replay it.
            this.lastSelectedObjectViewModel = selectedObjectViewModel;
            this.lastSelectedObjects = selectedObjects;
        }

        /// <summary>
        /// Performs the Paste action.
        /// </summary>      
        public void Paste()
        {
            this.screenDesignViewModel?.Paste();
        }

        /// <summary>
        ///  Register For Notification
        /// </summary>
        public void RegisterForNotification()
        {
            // Each call adds new subscriptions, so calling this twice without
            // DeregisterFromNotification makes DocumentDataChanged fire twice per change.
            tokens.Add(_screenService.EventHandler.Subscribe((ScreenServiceDataChangedArgs args) =>
            {
                // The document is reported as changed only for property changes on this screen's
                // own identifier. Watermark changes are ignored and do not mark the document as
                // changed.
                if (args.ScreenId == Screen.Id && string.Equals(
                    args.Identifier,
                    Screen.Identifier,
                    StringComparison.Ordinal)
                    && args.PropertyName != "Watermark")
                {
                    DocumentDataChanged?.Invoke(this, new EventArgs());
                }
            }));

            tokens.Add(_screenService.EventHandler.Subscribe((NavigationTypeChangeEvent args) =>
            {
                if (args.EventArgs == Screen.Id)
                {
                    DocumentDataChanged?.Invoke(this, new EventArgs());
                }
            }));
        }

        /// <summary>
        /// Sets the focus on this tab and restores the last selection.
        /// </summary>
        public void Focus()
        {
            // The tab is re-activated only if it is flagged as selected and the designer reports
            // no selected tab. The saved selection is restored in either case.
            if (isSelected && !screenDesignViewModel.HasSelectedTab())
            {
                ActivateTab();
            }

            // This replays the selection saved by the last OnSelectedObjectChanged call. If that
            // value was null, the call returns immediately.
            OnSelectedObjectChanged(lastSelectedObjectViewModel, lastSelectedObjects);
        }

        /// <summary>
        /// Method to Activate Screen tab
        /// </summary>
        internal void ActivateTab()
        {
            Activate();
        }

        /// <summary>
        /// Localized application language change event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        /// <see cref="LocalizeDictionary.PropertyChanged"/>
        private void ApplicationLanguageChanged(object sender, PropertyChangedEventArgs e)
        {
            SetViewTitle();
        }

        /// <summary>
        /// To Deactivate Screen tab
        /// </summary>
        /// <param name="close">set to close</param>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // The grid settings flag is cleared before the base deactivation runs. OnActivate sets
            // it back to true, so it follows the active tab.
            _grdSettings.IsScreenDesignLoaded = false;
            this.isSelected = false;
            this.isScreenSelected = false;
            // When close is true, Deactivate disposes this tab before base.OnDeactivate runs. Any
            // code added after this line must tolerate a disposed instance.
            this.Deactivate(close);
            await base.OnDeactivateAsync(close, cancellationToken);

            // The remembered selection is dropped only after deactivation, so Focus on a later
            // activation starts with no restored selection.
            this.lastSelectedObjectViewModel = null;
            this.lastSelectedObjects = null;
        }

        /// <summary>
        /// Method to Actvate Screen tab
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The flags are set before Activate and before the base activation, so handlers raised
            // during activation already see this tab as selected.
            _grdSettings.IsScreenDesignLoaded = true;
            this.isSelected = true;
            this.isScreenSelected = true;
            this.Activate();
            await base.OnActivateAsync(cancellationToken);
            // Header, footer and icon visibility are synced only after the base activation has
            // run.
            this.SetMasterScreenPropertiesOnActivate();
        }

        /// <summary>
        /// Activates the screen tab in the screen design view model.
        /// </summary>
        private void Activate()
        {
            // While the project is still loading, the tab is neither registered with the designer
            // nor invalidated. Any state other than Loading proceeds, including when
            // appService is null.
            if (this.appService?.ProjectState != ProjectStates.Loading)
            {
                this.screenDesignViewModel?.ActivateScreenTab(this.DisplayName, this.Screen.Type);
                this.ScreenEditorViewModel?.InvalidateScreen();
            }
        }

        /// <summary>
        /// Deactivates the screen tab and closes it if requested.
        /// </summary>
        /// <param name="close">set to close</param>
        private void Deactivate(bool close)
        {
            this.screenDesignViewModel?.DeactivateSelectedScreenTab(this);
            if (close)
            {
                if (this.ScreenToolBarViewModel != null)
                {
                    // The toolbar is told to start disposing before the designer closes the tab by
                    // name and identifier.
                    this.ScreenToolBarViewModel.StartDispose(this.DisplayName);
                }

                this.screenDesignViewModel?.CloseScreenTab(this.DisplayName, this.Screen.Identifier);
                this.Dispose();
            }
        }

        /// <summary>
        /// Handle default visibility
        /// </summary>
        private void HandleDefaultVisibility()
        {
            if (Screen is IMasterScreen)
            {
                if (((IMasterScreen)Screen).MasterScreenType == "Icon")
                {
                    IPropertyObjectWithState propertyObjectWithState;
                    if (this.objectListViewModel?.RootElements != null &&
                        this.objectListViewModel.RootElements.TryGetValue(this.Screen, out propertyObjectWithState))
                    {
                        // The value is read and written back on the same node, which the
                        // RootElements indexer resolves again.
                        var propValue = propertyObjectWithState.PropertyObjects[0].PropertyObjects[1].IsHidden;
                        this.objectListViewModel.RootElements[this.Screen].PropertyObjects[0].PropertyObjects[1].IsHidden = propValue;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the event.
        /// </summary>
        private void InitializeEvent()
        {
            if (this._eventAggregator != null)
            {
                disposables.Add(this._serviceEventHandler.Subscribe<ScreenDescriptionUpdate>((ScreenDescriptionUpdate e) =>
                {
                    IScreen screen = e?.ScreenModel;
                    if (screen == null)
                    {
                        return;
                    }

                    if (screen.Id != this.Screen.Id)
                    {
                        return;
                    }

                    NotifyOfPropertyChange(() => this.DisplayName);
                }));

                disposables.Add(_eventAggregator.GetEvent<ScreenRenumberedEvent>().Subscribe(param =>
                {
                    if (param != null)
                    {
                        // The changed value is compared through its string form. A value that does
                        // not parse as an int is ignored.
                        if (int.TryParse(param.ChangeValue.ToString(), out int screenId))
                        {
                            if (screenId == Screen.Id)
                            {
                                NotifyOfPropertyChange(() => DisplayName);
                            }
                        }
                    }
                }));

                disposables.Add(this._serviceEventHandler.Subscribe<IdChangedEvent>((IdChangedEvent e) =>
                {
                    // The title is refreshed only when the new id matches both this screen's type
                    // and its current Id.
                    if (e.EventArgs.Type == Screen.Type && e.EventArgs.NewId == Screen.Id)
                    {
                        SetViewTitle();
                    }
                })); 
            }
        }

        /// <summary>
        /// Method will get called when On Context Menu Opening
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="args">event args</param>
        private void OnContextMenuOpening(object sender, ContextMenuOpeningEventArgs args)
        {
            var startingObject = args.StateParameter.StartingPointObject;
            IGraphicObjectViewModel graphicObject = null;
            IDictionary<string, object> filterDictionary = null;
            object filterParams = null;
            // A handle layer resolves to the graphic object of its parent select layer. Any other
            // starting object leaves graphicObject null and the menu unchanged.
            if (startingObject is IHandlePathLayer)
            {
                graphicObject = ((IHandlePathLayer)startingObject).ParentSelectLayer.GraphicObject;
                filterParams = new { Type = "IHandlePathLayer" };
            }
            else if (startingObject is ISelectLayer)
            {
                graphicObject = ((ISelectLayer)startingObject).GraphicObject;
                filterParams = new { Type = "ISelectLayer", HandleIndex = args.StateParameter.HandleIndex };
            }

            if (graphicObject != null && graphicObject.TryGetContextMenuFilter(startingObject, filterParams, out filterDictionary))
            {
                this.RebuildContextMenuItems(startingObject, filterDictionary, args);
            }
        }

        /// <summary>
        /// On CurrentScreenType property changed.
        /// </summary>
        private void OnCurrentScreenTypeChanged()
        {
            if (screenToolBarViewModel != null)
            {
                this._screenEditorViewModel?.ScreenTypeChangedBehavior(screenToolBarViewModel.CurrentScreenType);

                NotifyOfPropertyChange(() => IsScreenSelected);
                NotifyOfPropertyChange(() => IsScriptSelected);
            }
        }

        /// <summary>
        /// On Property changed method of Descriptions.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">EventArgs of the changedEvent</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The header and footer check runs for any sender, before the screen-specific
            // handling.
            if (e.PropertyName == "EnableHeader" || e.PropertyName == "EnableFooter")
            {
                this.SetHeaderOrFooterCanvasVisibility(e.PropertyName);
            }

            if (sender is IScreen)
            {
                if (e.PropertyName == "ScreenID" || e.PropertyName == "ContentID" || e.PropertyName == "Id" || e.PropertyName == "Name")
                {
                    SetViewTitle();
                }

                // After any screen property change, the edit-screen script stack becomes the
                // active undo stack. Changes from other senders activate whichever stack
                // UndoRedoStack currently returns.
                this.undoRedoGroup.SetActive(this.undoRedoFactory.GetUndoRedoStack(UndoableModule.EditScreen, UndoRedoStackType.ScriptStack));
            }
            else
            {
                this.undoRedoGroup.SetActive(this.UndoRedoStack);
            }
        }

        /// <summary>
        /// Rebuilds the context menu items.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="args">The <see cref="ContextMenuOpeningEventArgs"/> instance containing the event data.</param>
        private void RebuildContextMenuItems(object obj, IDictionary<string, object> filter,
            ContextMenuOpeningEventArgs args)
        {
            IObjectLocation objectLocation = null;

            if (obj is ISelectLayer)
            {
                objectLocation = ((ISelectLayer)obj).GetLocation(true);
            }
            else if (obj is IHandlePathLayer)
            {
                objectLocation = ((IHandlePathLayer)obj).ParentSelectLayer.GetLocation(true);
            }

            foreach (var item in args.ContextMenuItems.Where(x => filter.ContainsKey(x.CommandName)))
            {
                var values = filter[item.CommandName] as IDictionary<string, object>;

                // A menu item is visible unless its filter entry explicitly sets
                // IsContextMenuVisible.
                item.IsVisible = values.ContainsKey("IsContextMenuVisible")
                                 ? (bool)values["IsContextMenuVisible"]
                                 : true;
                // If no localized text exists, the command name is used as the header.
                item.Header = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + item.DisplayKey) ?? item.CommandName;
                item.ReplacedCommandName = values.ContainsKey("ReplacedCommandName")
                                           ? values["ReplacedCommandName"].ToString()
                                           : string.Empty;

                IDictionary<string, object> parameters = null;
                if (values.ContainsKey("Parameters"))
                {
                    parameters = values["Parameters"] as IDictionary<string, object>;
                }
                else
                {
                    parameters = new Dictionary<string, object>();
                }

                // Values already present in the filter take precedence. StateParameter and
                // ObjectLocation are only added when missing.
                if (!parameters.ContainsKey("StateParameter"))
                {
                    parameters.Add("StateParameter", args.StateParameter);
                }

                if (!parameters.ContainsKey("ObjectLocation"))
                {
                    parameters.Add("ObjectLocation", objectLocation);
                }

                item.Parameters = parameters;
                item.Callback = args.Callback;
            }
        }

        /// <summary>
        /// Screens the toolbar on property changed.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ScreenToolbarOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentScreenType")
            {
                this.OnCurrentScreenTypeChanged();
            }
            else if (e.PropertyName == "RulerVisible")
            {
                // The toolbar's RulerVisible notification flips the local value instead of copying
                // it. The two values stay consistent only if every notification corresponds to
                // exactly one toggle.
                RulerVisible = !RulerVisible;
            }
        }

        /// <summary>
        /// Sets header Or footer canvas visibility
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        private void SetHeaderOrFooterCanvasVisibility(string propertyName)
        {
            // The canvas to toggle is reached by walking the screen's object tree along the index
            // path. With no path, the root element itself is toggled.
            if (this.Screen != null && this.objectListViewModel.RootElements.TryGetValue(this.Screen, out IPropertyObjectWithState value))
            {
                var path = (Screen as IMasterScreen)?.GetHeaderOrFooterCanvasPath(propertyName);
                var propertyValue = propertyName == "EnableHeader"
                    ? (bool)Screen.Properties["EnableHeader"]
                    : (bool)Screen.Properties["EnableFooter"];

                IPropertyObjectWithState toaSelectedItem = value;
                if (path != null)
                {
                    foreach (var i in path)
                    {
                        toaSelectedItem = toaSelectedItem.PropertyObjects[i];
                    }
                }

                // IsHidden and Visibility are written only when they are out of step with the
                // Enable flag. Visibility is 0 when the area is enabled and 1 when it is disabled.
                if (toaSelectedItem.IsHidden != !propertyValue)
                {
                    toaSelectedItem.IsHidden = !propertyValue;
                    toaSelectedItem.PropertyObject.Properties["Visibility"] =
                        propertyValue ? 0 : 1;
                }
            }
        }

        /// <summary>
        /// Sets the master screen properties on activate.
        /// </summary>
        private void SetMasterScreenPropertiesOnActivate()
        {
            if (this.appService?.ProjectState != ProjectStates.Loading)
            {
                this.HandleDefaultVisibility();
                // Header and footer are synced separately, each from its own Enable property.
                if (this.Screen is IMasterScreen)
                {
                    this.SetHeaderOrFooterCanvasVisibility("EnableHeader");
                    this.SetHeaderOrFooterCanvasVisibility("EnableFooter");
                }
            }
        }

        /// <summary>
        /// Sets the title for screen tabs.
        /// </summary>
        private void SetViewTitle()
        {
            if (this.Screen == null)
            {
                return;
            }

            // A null type is treated as a plain screen.
            string type = this.Screen.Type ?? ScreenDesignItemType.Screen.ToString();
            if (type == ScreenDesignItemType.GlobalScripts.ToString())
            {
                this.DisplayName = LocExtension.GetLocalizedValue<string>(Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + "GLOBAL_SCRIPTS") ?? "GlobalScripts";
            }
            else
            {
                // The name is preferred, with the description as a fallback. For example, Id 5
                // named "Main" gives the title "5:Main".
                string screenNameInfo = string.IsNullOrEmpty(Screen.Name) ? Screen.Description : Screen.Name;

                this.DisplayName = string.Format(
                    CultureInfo.CurrentCulture,
                    "{0}:{1}",
                    this.Screen.Id,
                    screenNameInfo);
            }

            this.NotifyOfPropertyChange("DisplayName");
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">if true , disposed</param>
        private void Dispose(bool disposing)
        {
            // Disposal runs at most once, because disposedValue blocks any repeat.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The flag must be read before the editor is disposed, because
                    // SelectedScreenViewModel belongs to the editor.
                    if (this.ScreenEditorViewModel != null)
                    {
                        // HasSameAs is negated here, so this flag is true when HasSameAs returns
                        // false for the selected screen view model. The unload registration
                        // further down depends on that negation, so keep the two in step.
                        bool hasOtherTabsWithSameScreen = !this.screenDesignViewModel.HasSameAs(this.ScreenEditorViewModel.SelectedScreenViewModel);

                        this._screenEditorViewModel.ContextMenuOpening -= this.OnContextMenuOpening;
                        this.ScreenEditorViewModel.Dispose();
                        var notifyingScreen = this.Screen as INotifyPropertyChanged;
                        if (notifyingScreen != null)
                        {
                            notifyingScreen.PropertyChanged -= this.OnPropertyChanged;
                        }

                        // A screen that is being deleted is not registered as an unload candidate.
                        // IsDelete must be set before the tab closes for this check to see it.
                        if (hasOtherTabsWithSameScreen && !this.IsDelete)
                        {
                            this._screenService.RegisterCandidateUnload(Screen);
                        }

                        if (this.screenToolBarViewModel != null && this.screenToolBarViewModel is INotifyPropertyChanged)
                        {
                            (this.screenToolBarViewModel as INotifyPropertyChanged).PropertyChanged -= this.ScreenToolbarOnPropertyChanged;
                        }
                    }

                    // Disposing the CompositeDisposable ends every subscription added in the
                    // constructor and in InitializeEvent. Clear then empties the collection.
                    this.disposables.Dispose();
                    this.disposables.Clear();

                    if (this.BlockTOAPanelViewModel is IDisposable)
                    {
                        (this.BlockTOAPanelViewModel as IDisposable).Dispose();
                    }

                    // These are set to null only after their own disposal. The
                    // ScreenEditorViewModel setter stores null in the same field that Dispose
                    // reads.
                    this.BlockTOAPanelViewModel = null;
                    this.ScreenEditorViewModel = null;
                }

                // The flag is set even when disposing is false, so a second call does nothing.
                // Deactivate(true) disposes the tab, so a later external Dispose call reaches this
                // guard.
                this.disposedValue = true;
            }
        }
    }
}
