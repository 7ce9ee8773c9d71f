/*
 * Coordinates the screen design workspace: it keeps the open screen tabs, each with its own screen
 * editor and undo/redo stack, plus a default editor that serves whenever no tab has been
 * activated. The constructor wires the factories and executors and then calls InitializeEvents,
 * which subscribes once to application events from the event aggregator and the service event
 * handler; those handlers open, close and remove tabs, switch between screen and script modes,
 * forward selection changes, and refresh editors. Copy, cut, paste, delete and duplicate requests
 * go to whichever executor the last ScreenTypeChangedEvent routed into _selectedCopyPaste and
 * _selectedDelete, and the command groups are asked to re-evaluate availability after changes. The
 * last published theme and state are remembered so newly created tabs match the open ones. Dispose
 * releases the active and default editors and every subscription collected in the composite
 * disposable.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Screens;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.Infrastructure.Interfaces.Variables;
using Bellero.Infrastructure.Notification;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Modules.ScreenDesign.ScreenUndoableCommands;
using Bellero.Modules.ScreenDesign.ViewModels.Dialogs;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Models;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Defines;
using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.AdvancedEditExecutor;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.ViewModels;
using BRASANO.GalbeNor.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using WPFLocalizeExtension.Extensions;

using Localization = Bellero.Infrastructure.Constants.Localization;
namespace Bellero.Modules.ScreenDesign.ViewModels
{
    /// <summary>
    /// The screen design view model.
    /// </summary>
    public class ScreenDesignViewModel : BindableBase, IDisposable, IScreenOperation, IScreenDesignViewModel, ICopyPaste, IDelete, IDuplicate
    {
        /// <summary>
        /// Resolved from the container only when it is found; Delete starts and ends progress
        /// through it around every delete.
        /// </summary>
        private readonly IProgressService _progressBarService;
        /// <summary>
        /// Passed to every editor the factory creates; the ContentSelected handler swaps its
        /// executor, and SelectScreenSubscriber hands it the undo stack of a tab opened in screen
        /// mode.
        /// </summary>
        private IAdvancedEditManager _advancedEditManager;
        /// <summary>
        /// Optional; when the constructor receives null, no context menu commands are registered
        /// and the editors are created with a null service.
        /// </summary>
        private IContextMenuService _contextMenuService;

        private IEventAggregator _eventAggregator;

        private IFactoryAggregator _factoryAggregator;

        private IGraphicalTargetService _graphicalTargetManager;

        private GridSettingViewModel _grdSettings;

        private IMessageBoxService _messageBoxService;

        /// <summary>
        /// Open tabs; most lookups match a tab by Screen.Id and Screen.Type, while CloseScreenTab
        /// matches by display name and screen identifier instead.
        /// </summary>
        private ObservableCollection<ScreenTabViewModel> _screenTabs = new ObservableCollection<ScreenTabViewModel>();

        /// <summary>
        /// Screen-mode copy/paste executor; it is put back into _selectedCopyPaste every time the
        /// screen type changes to Screen.
        /// </summary>
        private ICopyPaste _screenCopyPaste;

        /// <summary>
        /// Current copy/paste target: either _screenCopyPaste or the selected tab's block panel
        /// cast to ICopyPaste, which is null when the panel does not implement it or no tab is
        /// selected.
        /// </summary>
        private ICopyPaste _selectedCopyPaste;

        /// <summary>
        /// Current delete target, routed alongside _selectedCopyPaste: deleteStacks in screen mode,
        /// the block panel cast to IDelete in script mode.
        /// </summary>
        private IDelete _selectedDelete;

        private ScreenTabViewModel _selectedScreenTab;

        /// <summary>
        /// Last state received from SelectedStateChangedEvent; CreateScreenTabViewModel applies it
        /// to each new editor. It starts at 0.
        /// </summary>
        private int _selectedState;
        /// <summary>
        /// Last theme name received from SelectedThemeChangedEvent, applied to each new editor; it
        /// starts empty.
        /// </summary>
        private string _selectedTheme;
        private IServiceEventHandler _serviceEventHandler;

        private ITargetService _targetService;

        private IUnityContainer _unityContainer;

        /// <summary>
        /// Editor of the tab last activated through ActivateScreenTab; it is null before any
        /// activation and is reset when the last tab closes, so screenEditorViewModel then falls
        /// back to the default editor.
        /// </summary>
        private IScreenEditorViewModel activeScreenEditorViewModel;

        private IBlockTOAPanelViewModelFactory blockTOAPanelViewModelFactory;

        private ICommandGroupAggregator commandGroup;

        /// <summary>
        /// Project-level editor used whenever no tab editor is active; it is built with a separate
        /// UndoRedoStack that is never registered with the undo group.
        /// </summary>
        private IScreenEditorViewModel defaultScreenEditorViewModel;

        private IDeleteGroup deleteGroup;

        /// <summary>
        /// Screen-mode delete executor, also set as the delete group's active executor when the
        /// screen type changes to Screen.
        /// </summary>
        private IDelete deleteStacks;

        /// <summary>
        /// Holds every subscription made by InitializeEvents so Dispose(true) can end them
        /// together.
        /// </summary>
        private CompositeDisposable disposables;

        private IGraphicObjectModelFactory graphicObjectModelFactory;

        private IGraphicObjectViewModelFactory graphicObjectVMFactory;

        /// <summary>
        /// Assigned the same instance as graphicObjectModelFactory in the constructor.
        /// </summary>
        private IGraphicObjectModelFactory modelFactory;

        private IObjectSelectionModeGroup objectSelectionModeGroup;
        private IPanelTree panelTreeViewModel;

        private IPropertyFactory propertyFactory;

        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;

        private IScreenEditorViewModelFactory screenEditorViewModelFactory;

        private IScreenService screenService;

        /// <summary>
        /// Shared selection model, passed to every editor, to the delete, copy/paste and front/back
        /// executors, and to tabs when selection changes.
        /// </summary>
        private ISelectedObjectViewModel selectedObjVM;
        /// <summary>
        /// Subscription token released by DeregisterFromNotification, which also nulls it.
        /// </summary>
        private IEventSubscriptionToken token;
        private string title = string.Empty;
        private IUndoRedoGroup undoGroup;

        private IUniverseViewModel universeViewModel;

        /// <summary>
        /// Initializes a new instance of the ScreenDesignViewModel class
        /// Note: Graphics settings are performed in a different place
        /// </summary>
        /// <param name="eventAggregator">
        /// The event aggregator.
        /// </param>
        /// <param name="dataAccessService">
        /// The data access service.
        /// </param>
        /// <param name="_objectSelectionModeGroup">
        /// The object selection mode group.
        /// </param>
        /// <param name="commandAggregator">
        /// The command aggregator.
        /// </param>
        /// <param name="selectedObjVM">
        /// The object that contains the viewmodel which is selected.
        /// </param>
        /// <param name="_graphicalTargetManager">
        /// The  _graphical target manager.
        /// </param>
        /// <param name="screenEditorViewModelFactory">
        /// The screen editor view model factory.
        /// </param>
        /// <param name="compoundAccessor">
        /// The compound Accessor.
        /// </param>
        /// <param name="_universeViewModel">
        /// The _universe view model.
        /// </param>
        /// <param name="_panelTreeViewModel">
        /// The _panel tree view model.
        /// </param>
        /// <param name="blockTOAPanelViewModelFactory">
        /// The block toa panel view model factory.
        /// </param>
        /// <param name="serviceEventHandler">
        /// The service event handler.
        /// </param>
        /// <param name="targetService">
		/// The target service.
		/// </param>
        /// <param name="factoryAggregator">
        /// The factory Aggregator.
        /// </param> 
        /// <param name="advancedEditManager">
        /// The advanced edit manager.
        /// </param>
        /// <param name="contextMenuService">
        /// The object that contains the context menu service.
        /// </param>
        public ScreenDesignViewModel(
            IEventAggregator eventAggregator,
            IScreenService dataAccessService,
            IObjectSelectionModeGroup _objectSelectionModeGroup,
            ICommandGroupAggregator commandAggregator,
            ISelectedObjectViewModel selectedObjVM,
            IGraphicalTargetService _graphicalTargetManager,
            IScreenEditorViewModelFactory screenEditorViewModelFactory,
            ICompoundAccessService compoundAccessor,
            IUniverseViewModel _universeViewModel,
            IPanelTree _panelTreeViewModel,
            IBlockTOAPanelViewModelFactory blockTOAPanelViewModelFactory,
            IServiceEventHandler serviceEventHandler,
            ITargetService targetService,
            IFactoryAggregator factoryAggregator,
            IResourceService resourceService,
            IAdvancedEditManager advancedEditManager,
            IContextMenuService contextMenuService = null)
        {
            // The graphic object view-model factory is built here from the screen service, the
            // compound accessor, the target's language service and the shared undo group, and the
            // same instance is handed to every editor.
            this.graphicObjectVMFactory = new BRASANO.GalbeNor.ViewModels.GraphicObjectViewModelFactory(dataAccessService, compoundAccessor, targetService.LanguageService, commandAggregator.UndoGroup);
            this._graphicalTargetManager = _graphicalTargetManager;
            this.selectedObjVM = selectedObjVM;
            this.graphicObjectModelFactory = factoryAggregator.GraphicObjectModelFactory;
            this.objectSelectionModeGroup = _objectSelectionModeGroup;
            this.undoGroup = commandAggregator.UndoGroup;
            this.panelTreeViewModel = _panelTreeViewModel;
            this.screenEditorViewModelFactory = screenEditorViewModelFactory;
            // The container is read from a resource named "IocContainer"; when it is absent, the
            // metadata factory, delete group, grid settings, message box and progress services
            // stay null.
            this._unityContainer = ResourceHelper.GetResource("IocContainer") as IUnityContainer;

            if (this._unityContainer != null)
            {
                this.propertyInspectorMetadataFactory = this._unityContainer.Resolve<IPropertyInspectorMetadataFactory>("ScreenDesignPropertyInspectorMetadataFactory");
                this.deleteGroup = this._unityContainer.Resolve<IDeleteGroup>();
                // Grid settings are resolved as object under the type's name and then cast, so a
                // missing registration or a different type leaves _grdSettings null.
                this._grdSettings = this._unityContainer.Resolve<object>(typeof(GridSettingViewModel).Name) as GridSettingViewModel;
                this._messageBoxService = this._unityContainer.Resolve<IMessageBoxService>();
                this._progressBarService = this._unityContainer.Resolve<IProgressService>();
            }

            this.screenService = dataAccessService;
            this._contextMenuService = contextMenuService;
            // Context menu commands are registered only when a service was injected; the factory
            // loads its settings file before its commands are registered.
            if (_contextMenuService != null)
            {
                var contextMenuFactory = new ContextMenu.ScreenContextMenuFactory();
                contextMenuFactory.LoadSettingsFile();
                ContextMenuHelper.RegisterCommands(contextMenuService, contextMenuFactory);
            }

            this._advancedEditManager = advancedEditManager;

            //Default project level screen editor
            this.defaultScreenEditorViewModel = this.screenEditorViewModelFactory.Create(
                this.graphicObjectVMFactory,
                this._graphicalTargetManager,
                this.selectedObjVM,
                this.graphicObjectModelFactory,
                this.objectSelectionModeGroup,
                new UndoRedoStack(),//This undo stack is needed so to make it not undoable
                this.screenService.ScreenApplicationLimit,
                this._advancedEditManager,
                this._contextMenuService);

            // Fields below are set after the default editor exists and before InitializeEvents
            // runs, because the event handlers read them.
            this._eventAggregator = eventAggregator;
            this.commandGroup = commandAggregator;
            this.universeViewModel = _universeViewModel;
            // The screen-mode executors start as the selected targets, so copy, paste and delete
            // act on screens until a ScreenTypeChangedEvent reroutes them.
            this.deleteStacks = new DeleteExecutor(this, selectedObjVM);

            this._screenCopyPaste = new ScreenCopyPasteExecutor(this, this._unityContainer, selectedObjVM);
            this._selectedCopyPaste = this._screenCopyPaste;
            this._selectedDelete = this.deleteStacks;
            // Front/back and grouping executors are activated once here and are not swapped by
            // later screen type changes.
            this.commandGroup.FrontBackGroup.SetActive(new FrontBackExecutor(this, resourceService, selectedObjVM));
            this.commandGroup.GroupingGroup.SetActive(new GroupingExecutor(this, resourceService));
            this.modelFactory = this.graphicObjectModelFactory;
            this.propertyFactory = factoryAggregator.PropertyFactory;
            this.disposables = new CompositeDisposable();
            this.blockTOAPanelViewModelFactory = blockTOAPanelViewModelFactory;
            this._serviceEventHandler = serviceEventHandler;
            this._targetService = targetService;
            this._factoryAggregator = factoryAggregator;

            // Defaults used for new tabs until the state and theme events deliver real values.
            this._selectedState = 0;
            this._selectedTheme = string.Empty;

            // Must run last: every subscription method uses _eventAggregator, _serviceEventHandler
            // or disposables, all assigned above.
            this.InitializeEvents();
        }

        /// <summary>
        /// Gets a value indicating whether the Copy command can be executed.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // False when no copy/paste target is routed, for example in script mode when the
                // block panel does not implement ICopyPaste.
                return this._selectedCopyPaste != null && this._selectedCopyPaste.CanCopy;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the cut command can be executed.
        /// </summary>
        public bool CanCut
        {
            get
            {
                // Same rule as CanCopy: false when no copy/paste target is currently routed.
                return this._selectedCopyPaste != null && this._selectedCopyPaste.CanCut;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the delete command can be executed.
        /// </summary>
        [CoverageExclude("Graphics not available during test")]
        public bool CanDelete
        {
            get
            {
                // False when the routed delete target is null, which happens in script mode when
                // the block panel does not implement IDelete.
                return this._selectedDelete != null && this._selectedDelete.CanDelete;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the paste command can be executed.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                // Same rule as CanCopy: false when no copy/paste target is currently routed.
                return this._selectedCopyPaste != null && this._selectedCopyPaste.CanPaste;
            }
        }

        /// <summary>
        /// Gets the command group.
        /// </summary>
        public ICommandGroupAggregator CommandGroup
        {
            get
            {
                return this.commandGroup;
            }
        }

        /// <summary>
        /// Gets  the FactoryAggregator class.
        /// </summary>
        /// <value>
        /// The FactoryAggregator class.
        /// </value>
        public IFactoryAggregator FactoryAggregator
        {
            get
            {
                return this._factoryAggregator;
            }
        }

        /// <summary>
        /// Gets the screen information.
        /// </summary>
        public ISelectScreenInformation ScreenInformation
        {
            get
            {
                // Returns the current editor, active or default, only when it is a concrete
                // ScreenEditorViewModel; any other implementation yields null.
                return this.screenEditorViewModel as ScreenEditorViewModel;
            }
        }

        /// <summary>
        /// Gets the screen tabs.
        /// </summary>
        public ObservableCollection<ScreenTabViewModel> ScreenTabs
        {
            get
            {
                return this._screenTabs;
            }
        }

        /// <summary>
        /// Gets or sets the selected screen tab.
        /// </summary>
        public ScreenTabViewModel SelectedScreenTab
        {
            get
            {
                return this._selectedScreenTab;
            }

            set
            {
                // SetProperty raises the change notification only when the new tab differs from
                // the stored one.
                this.SetProperty(ref this._selectedScreenTab, value, "SelectedScreenTab");
            }
        }

        /// <summary>
        /// Gets the self.
        /// </summary>
        public ScreenDesignViewModel Self
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the target service
        /// </summary>
        public ITargetService TargetService
        {
            get
            {
                return this._targetService;
            }
        }

        /// <summary>
        /// Gets or sets the toolbox view models.
        /// </summary>
        public IList<object> ToolboxViewModels { get; set; }

        /// <summary>
        /// Gets a value indicating whether can duplicate.
        /// </summary>
        public bool CanDuplicate
        {
            get
            {
                // True only when the routed copy/paste target also implements IDuplicate and
                // reports that it can duplicate; a null target yields false.
                return (this._selectedCopyPaste as IDuplicate)?.CanDuplicate ?? false;
            }
        }

        /// <summary>
        /// Gets the current screen editor being used, which can be one of the following: the default project screen editor or the screen editor of the selected screen tab.
        /// </summary>
        private IScreenEditorViewModel screenEditorViewModel
        {
            get
            {
                // The active tab's editor wins; the default editor is used before any tab is
                // activated and after the last tab closes.
                if (this.activeScreenEditorViewModel != null)
                {
                    return this.activeScreenEditorViewModel;
                }

                return this.defaultScreenEditorViewModel;
            }
        }

        /// <summary>
        /// The activate screen tab.
        /// </summary>
        /// <param name="_title">
        /// The title.
        /// </param>
        /// <param name="_type">
        /// The type of screen.
        /// </param>
        public void ActivateScreenTab(string _title, string _type)
        {

            // Matches on display name and screen type with ordinal equality; when nothing matches,
            // the method changes nothing.
            var viewModel =
                this.ScreenTabs.FirstOrDefault(
                    x =>
                    x.DisplayName == _title && x.Screen.Type == _type);

            if (viewModel != null)
            {
                // Order matters: the tab is selected and its editor made active before selection
                // is cleared, so the clear hits the new editor, and ScreenIDChangedEvent then
                // carries the new screen's id and type.
                this.SelectedScreenTab = viewModel;
                this.activeScreenEditorViewModel = viewModel.ScreenEditorViewModel;
                this.screenEditorViewModel?.UnselectAllObjects();
                this._eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(
                    new Tuple<int, string>(
                    this.SelectedScreenTab.Screen.Id, this.SelectedScreenTab.Screen.Type));

                // Falls back to the ScreenFolder type when no screen is present; only Blocks tabs
                // are forced into script mode.
                var type = this.SelectedScreenTab?.Screen?.Type ?? ScreenDesignItemType.ScreenFolder.ToString();
                if (type == ScreenDesignItemType.Blocks.ToString())
                {
                    //open block TOA
                    if (this.SelectedScreenTab.ScreenToolBarViewModel.CurrentScreenType != ScreenTypes.Script)
                    {
                        //to change the screen type and render the block TOA
                        this.SelectedScreenTab.ScreenToolBarViewModel.CurrentScreenType = ScreenTypes.Script;
                    }
                    else
                    {
                        // The toolbar is already in script mode, so ScreenTypeChangedEvent is
                        // published directly with this tab's editor and block panel, letting the
                        // type-change handler reroute copy, delete and undo to the panel.
                        this._eventAggregator.GetEvent<ScreenTypeChangedEvent>().Publish(new ScreenTypeChangedEventArgs(ScreenTypes.Script, viewModel.ScreenEditorViewModel, viewModel.BlockTOAPanelViewModel));
                    }

                    // In both block branches the active editor is switched to script behaviour
                    // after routing.
                    this.activeScreenEditorViewModel?.ScreenTypeChangedBehavior(ScreenTypes.Script);
                }
                else if (this.SelectedScreenTab != null)
                {
                    // Non-block tabs republish their toolbar's current type, so the type-change
                    // handler reroutes commands to this tab's editor or panel.
                    this._eventAggregator.GetEvent<ScreenTypeChangedEvent>().Publish(new ScreenTypeChangedEventArgs(this.SelectedScreenTab.ScreenToolBarViewModel.CurrentScreenType, this.SelectedScreenTab.ScreenEditorViewModel, this.SelectedScreenTab.BlockTOAPanelViewModel));

                    if (this.activeScreenEditorViewModel != null)
                    {
                        // The editor's own IsScreenSelected flag decides its behaviour here,
                        // separately from the toolbar type published just above.
                        if (this.activeScreenEditorViewModel.IsScreenSelected)
                        {
                            this.activeScreenEditorViewModel.ScreenTypeChangedBehavior(ScreenTypes.Screen);
                        }
                        else
                        {
                            this.activeScreenEditorViewModel.ScreenTypeChangedBehavior(ScreenTypes.Script);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the workspace: unhooks the header handler, clears the panel tree and removes it
        /// from the universe, drops all tabs, deactivates undo and clears the shared selection,
        /// reversing what SubscribeProjectCreated set up.
        /// </summary>
        public void Clear()
        {
            var universe = this.universeViewModel;
            if (universe != null)
            {
                // Counterpart of the handler attached in SubscribeProjectCreated.
                universe.UniverseTreeHeaderChanged -= this.UniverseviewTreeHeaderChanged;
            }

            // The panel tree is cleared only when it implements IUniverseItemViewModel.
            var unv = this.panelTreeViewModel as IUniverseItemViewModel;
            if (unv != null)
            {
                unv.Clear();
            }

            this.universeViewModel.Remove(unv);
            if (this.ScreenTabs != null)
            {
                this.ScreenTabs.Clear();
            }

            // With no active stack, the undo group has no target until a tab is selected again.
            this.commandGroup.UndoGroup.SetActive(null);

            // The shared selection collection is emptied in place, whereas
            // DeactivateSelectedScreenTab replaces it with null.
            this.selectedObjVM.SelectedObjectModels.Clear();
        }

        /// <summary>
        /// The close screen tab.
        /// </summary>
        /// <param name="_title">
        /// The title.
        /// </param>
        /// <param name="screenIdentifier">
        /// The screen identifier.
        /// </param>
        public void CloseScreenTab(string _title, string screenIdentifier)
        {
            // Display name and identifier are compared ignoring case under the current culture;
            // when no tab matches, only the empty-collection check below runs.
            if (this.ScreenTabs.Any(x => string.Compare(x.DisplayName, _title, StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(x.Screen.Identifier, screenIdentifier, StringComparison.CurrentCultureIgnoreCase) == 0))
            {
                var viewModel = this.ScreenTabs.First(x => string.Compare(x.DisplayName, _title, StringComparison.CurrentCultureIgnoreCase) == 0 && string.Compare(x.Screen.Identifier, screenIdentifier, StringComparison.CurrentCultureIgnoreCase) == 0);
                // The tab's undo history is cleared and ScreenTabClosed is published with its
                // screen before the tab leaves the collection.
                viewModel.UndoRedoStack.Clear();
                this._eventAggregator.GetEvent<ScreenTabClosed>().Publish(viewModel.Screen);
                this.ScreenTabs.Remove(viewModel);
            }

            // When no tabs remain (also when the collection was already empty), the selection is
            // cleared, ScreenIDChangedEvent announces id -1 with the ScreenFolder type, and the
            // active editor is reset so the default editor takes over.
            if (this.ScreenTabs.Count < 1)
            {
                this.SelectedScreenTab = null;
                this._eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(
                    new Tuple<int, string>(-1, ScreenDesignItemType.ScreenFolder.ToString()));
                activeScreenEditorViewModel = null;
            }
        }

        /// <summary>
        /// The copy.
        /// </summary>
        public void Copy()
        {
            // Does nothing when no target is routed, but the copy/paste and delete groups still
            // refresh their availability.
            this._selectedCopyPaste?.Copy();
            commandGroup.CopyPasteGroup.CanExecuteChanged();
            commandGroup.DeleteGroup.CanExecuteChanged();
        }

        /// <summary>
        /// Creates a new screen tab with an initialized ScreenEditorViewModel and UndoRedoStack.
        /// </summary>
        /// <param name="screen">The screen that will be created.</param>
        /// <returns>The screen tab that was created.</returns>
        public ScreenTabViewModel CreateScreenTabViewModel(IScreenModel screen)
        {
            // One stack is shared by the new editor and the tab, so undo entries made in the
            // editor and the stack activated through the tab are the same history.
            var undoRedoStack = new UndoRedoStack();

            var tabViewModel = this.screenEditorViewModelFactory.Create(
                this.graphicObjectVMFactory,
                this._graphicalTargetManager,
                this.selectedObjVM,
                this.graphicObjectModelFactory,
                this.objectSelectionModeGroup,
                undoRedoStack,
                this.screenService.ScreenApplicationLimit,
                this._advancedEditManager,
                this._contextMenuService);

            // The editor builds undoable commands through the static CreateUndoableCommand.
            tabViewModel.CreateUndoableCommand = e => CreateUndoableCommand(e);

            // The object initializer sets TargetScreen on the editor instance the tab already
            // exposes, after the tab is constructed.
            var screenResult = new ScreenTabViewModel(this.screenService, screen, this._eventAggregator, tabViewModel, this, this.blockTOAPanelViewModelFactory, this._serviceEventHandler, undoRedoStack, this.propertyInspectorMetadataFactory, this._contextMenuService)
            {
                ScreenEditorViewModel =
                {
                    TargetScreen = screen
                }
            };

            // The remembered theme and state are applied so the new tab looks like the open ones;
            // the context menu is configured last.
            screenResult.ScreenEditorViewModel.SetTheme(this._selectedTheme);
            screenResult.ScreenEditorViewModel.SetState(this._selectedState);
            screenResult.ScreenEditorViewModel.ConfigureContextMenu();

            return screenResult;
        }

        /// <summary>
        /// Compares the type's name as a string; only CommonUpdatePropertyCommand is built, using
        /// the property's full name, and any other type or a null Type yields null.
        /// </summary>
        internal static UndoableCommand CreateUndoableCommand(UndoableCommandArgs e)
        {
            if (e.Type?.ToString() == nameof(CommonUpdatePropertyCommand))
            {
                return new CommonUpdatePropertyCommand(e.PropertyObject, e.Property, e.Property.GetFullName(),
                    e.OldValue, e.NewValue, e.ScreenFocusManager);
            }
            return default(UndoableCommand);
        }

        public void Cut()
        {
            // Same as Copy: a no-op without a target, while the copy/paste and delete groups still
            // refresh.
            this._selectedCopyPaste?.Cut();
            commandGroup.CopyPasteGroup.CanExecuteChanged();
            commandGroup.DeleteGroup.CanExecuteChanged();
        }

        /// <summary>
        /// The deactivate selected screen tab.
        /// </summary>
        /// <param name="_screenTabViewModel">
        /// The screen tab view model.
        /// </param>
        public void DeactivateSelectedScreenTab(object _screenTabViewModel)
        {
            // Acts only when the argument is the currently selected tab; other tabs and non-tab
            // objects are ignored. The selection models are set to null rather than emptied.
            var viewModel = _screenTabViewModel as ScreenTabViewModel;

            if (viewModel != null && this.SelectedScreenTab == viewModel)
            {
                this.SelectedScreenTab = null;
                this.selectedObjVM.SelectedObjectModels = null;
            }
        }

        /// <summary>
        /// Deletes all selected objects from the screen.
        /// </summary>
        [CoverageExclude("Graphics not available during test")]
        public void Delete()
        {
            // Layout arranging is suspended on the current editor during the delete; the finally
            // block restores it and ends progress even when the delete throws.
            try
            {
                screenEditorViewModel.IsArrangeSuspended = true;
                // The caption comes from a localized key and falls back to "DELETE" when the
                // lookup yields null.
                var progressCaption = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + "CMB_UNDOSTACK_DELETEFOLDER") ?? "DELETE";
                this._progressBarService.StartProgress(progressCaption, true);
                this._selectedDelete.Delete();
            }
            finally
            {
                screenEditorViewModel.IsArrangeSuspended = false;
                this._progressBarService.EndProgress();
            }
        }

        /// <summary>
        /// The deregister from notification.
        /// </summary>
        public void DeregisterFromNotification()
        {
            // Unsubscribes and disposes the token once; later calls do nothing because the token
            // is set to null.
            if (this.token != null)
            {
                this.screenService.EventHandler.Unsubscribe(this.token);
                this.token.Dispose();
                this.token = null;
            }
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup and tells the garbage collector no finalizer needs to run.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a value indicating whether another screen tab contains the specified screen.
        /// </summary>
        /// <param name="screen">The screen that will be searched for within active screen tabs.</param>
        /// <returns>True if the specified screen is in an active screen; otherwise false.</returns>
        public bool HasSameAs(IScreenViewModel screen)
        {
            // True when any open tab's selected screen shows the given screen's model through a
            // frame, directly or nested inside other frame contents.
            return this.ScreenTabs.Any(tab => HasSameAs(tab.ScreenEditorViewModel.SelectedScreenViewModel, screen));
        }

        /// <summary>
        /// Returns a value indicating whether any screen tabs are open.
        /// </summary>
        /// <returns>True if the there is at least one screen tab open; otherwise false.</returns>
        public bool HasSelectedTab()
        {
            return this.SelectedScreenTab != null;
        }

        /// <summary>
        /// The paste.
        /// </summary>
        public void Paste()
        {
            // Unlike Copy and Cut, the command groups are not refreshed after pasting.
            this._selectedCopyPaste?.Paste();
        }

        /// <summary>
        /// With duplicate info the executor is called directly; without it the selection is
        /// checked, limited and confirmed before the wizard opens. Nothing happens when the routed
        /// target does not implement IDuplicate.
        /// </summary>
        public void Duplicate(object duplicateInfo)
        {
            if (this._selectedCopyPaste is IDuplicate executor)
            {
                if (duplicateInfo != null)
                {
                    executor.Duplicate(duplicateInfo);
                }
                else
                {
                    // Every selected object is walked with all its descendants, so nested objects
                    // count individually; a container with 3 children plus one single object
                    // counts 4 + 1 = 5.
                    bool hastError = false;
                    int totalSelectedCount = 0;

                    foreach (var model in ScreenInformation.SelectedObjects)
                    {
                        var container = model.Model;

                        // An error anywhere in the tree sets the flag, and the loop keeps going so
                        // the count stays complete.
                        if (container is IModelValidate containerError && containerError.ContainsErrors())
                        {
                            hastError = true;
                        }

                        foreach (var child in container.DescendantsAndSelf())
                        {
                            totalSelectedCount++;

                            if (child is IModelValidate childError && childError.ContainsErrors())
                            {
                                hastError = true;
                            }
                        }
                    }

                    // To limit the duplicate number to 1000 
                    // Consider when a screen graphics is being duplicated, it will duplicate all of its parent. This situation can represent the worst case
                    if (totalSelectedCount > 1000)
                    {
                        // More than 1000 counted objects stops the duplicate with an error message
                        // formatted with 1000; exactly 1000 is still allowed.
                        var messageBoxTitle = LocExtension.GetLocalizedValue<string>(Localization.MainLocalizationAssembly + "MSG_ERROR");

                        var duplicateMaxLimitMsg = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.DuplicateMaxLimitScreen);
                        duplicateMaxLimitMsg = string.Format(CultureInfo.InvariantCulture, duplicateMaxLimitMsg, 1000);

                        this._messageBoxService.ShowMessage(duplicateMaxLimitMsg, messageBoxTitle, MessageType.Error, DialogButtons.Ok, DefaultMessageActionButton.Button1);
                        return;
                    }

                    if (hastError)
                    {
                        // Existing errors bring up a Yes/No prompt whose default is the second
                        // button; anything but an explicit Yes, including a dismissed dialog,
                        // cancels.
                        string messageBoxTitle = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.DuplicateExistingErrorTitle);
                        string messageBoxText = LocExtension.GetLocalizedValue<string>(Localization.VariableLocalizationAssembly + Localization.DuplicateExistingErrorCaption);
                        var result = this._messageBoxService.ShowMessage(messageBoxText, messageBoxTitle, MessageType.Error, DialogButtons.YesNo, DefaultMessageActionButton.Button2);
                        if (!result.HasValue || result != true)
                        {
                            return;
                        }
                    }

                    // Duplicating needs the active container to be a ContainerViewModel; otherwise
                    // the method returns without a message.
                    if (!(this.ScreenInformation.ActiveContainer is ContainerViewModel container2))
                    {
                        return;
                    }

                    // Cannot duplicate if it is root screen panel( no parent to paste ).
                    if (this.ScreenInformation.SelectedObjects.Contains(container2) && container2.Parent is ContainerViewModel parentContainer)
                    {
                        // When the active container is itself selected, duplicates go into its
                        // parent; a selected root without a ContainerViewModel parent stays the
                        // target.
                        container2 = parentContainer;
                    }

                    // The dialog model receives the selected screen, the target container's base
                    // type, the editor's select area and the current selection.
                    var graphicOject = new Bellero.Modules.ScreenDesign.ViewModels.Dialogs.GraphicObjectDuplicateViewModel(this.ScreenInformation.SelectedScreenViewModel.Screen, container2.Model.BaseType, screenEditorViewModel.SelectArea, ScreenInformation.SelectedObjects);

                    // The wizard view is resolved by the name of the Screen duplicate type, and
                    // its view model is initialized with the container and dialog model before it
                    // is bound.
                    var view = this._unityContainer.Resolve<IDuplicateWizardView>(Bellero.Core.DuplicateType.Screen.ToString());
                    var viewModel = this._unityContainer.Resolve<IScreenObjectDuplicateWizardViewModel>();
                    viewModel.Initialize(_unityContainer, graphicOject);
                    view.DataContext = viewModel;
                    var showDialog = view.ShowDialog();
                    // Only an explicit true result proceeds; the view model is disposed in both
                    // branches, and on acceptance its spacing choice decides what happens next.
                    if (showDialog != null && showDialog.Value == true)
                    {
                        viewModel.Dispose();

                        // With mouse spacing, the wizard result is published on
                        // DuplicateAdornerEvent for a subscriber to place; any other spacing
                        // duplicates right away through the executor.
                        if (viewModel.GraphicObjectDuplicateViewModel.ObjectPositionInfo.SpacingSelectionType == SpacingSelection.ByMouse)
                        {
                            this._eventAggregator.GetEvent<DuplicateAdornerEvent>().Publish(viewModel);
                        }
                        else
                        {
                            executor.Duplicate(viewModel);
                        }
                    }
                    else
                    {
                        viewModel.Dispose();
                    }
                }
            }
        }

        public void SelectUniverseItem()
        {
            // The panel tree is selected in the universe only when it implements
            // IUniverseItemViewModel; nothing happens when the universe is null.
            if (this.panelTreeViewModel is IUniverseItemViewModel viewModel)
            {
                this.universeViewModel?.SetSelectedItem(viewModel);
            }
        }

        /// <summary>
        /// Releases the screen editors and the event subscriptions.
        /// </summary>
        /// <param name="disposing">True when called from <see cref="Dispose()"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the active and default editors are disposed, and each only when it is a
                // concrete ScreenEditorViewModel.
                var activeEditor = this.activeScreenEditorViewModel as ScreenEditorViewModel;
                if (activeEditor != null)
                {
                    activeEditor.Dispose();
                }

                var defaultEditor = this.defaultScreenEditorViewModel as ScreenEditorViewModel;
                if (defaultEditor != null)
                {
                    defaultEditor.Dispose();
                }

                // Disposing ends every subscription from InitializeEvents; a fresh composite
                // replaces it, because an Rx CompositeDisposable disposes at once anything added
                // after it has been disposed.
                this.disposables.Dispose();
                this.disposables.Clear();
                this.disposables = new CompositeDisposable();
            }
        }

        /// <summary>
        /// Determines whether the specified screen is a descendent of the target screen.
        /// </summary>
        /// <param name="target">The screen that is being scanned for the source.</param>
        /// <param name="source">The screen that will be searched for in the target.</param>
        /// <returns>True if the target screen contains the source screen; otherwise false.</returns>
        private static bool HasSameAs(IScreenViewModel target, IScreenViewModel source)
        {
            // Collects the content of each frame graphic in the target tree, the target included,
            // skipping empty frames; the query is deferred and re-evaluated by each check below.
            var containerContents = target
                .DescendantsAndSelf()
                .OfType<IFrameGraphic>()
                .Select(f => f.Content())
                .Where(content => content != null);

            // A direct hit compares model references.
            if (containerContents.Any(c => c.Model == source.Model))
            {
                return true;
            }

            // Otherwise each frame content is searched in turn, reaching frames nested inside
            // frames.
            if (containerContents.Any(content => HasSameAs(content, source)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the object to the undo stack after it was interacted with during toggle mode
        /// </summary>
        /// <param name="propertyObjectWithState"></param>
        private void EnableClickCommandSubscriber(PropertyObjectWithStateEventArgs propertyObjectWithState)
        {
            // The command takes the new value before the old one; its description is the localized
            // prefix followed by the object's name, or just the prefix when the name chain is
            // null.
            var unstackMaskObjectCommand = new ObjectListCommand(propertyObjectWithState.PropertyObject,
                propertyObjectWithState.NewValue, propertyObjectWithState.OldValue, propertyObjectWithState.PropertyName)
            {
                Description = LocExtension.GetLocalizedValue<string>(Localization.ScreenDesignLocalizationAssembly + Localization.Unstack_MaskObject) +
                                  propertyObjectWithState.PropertyObject?.PropertyObject?.Name
            };

            // Recorded only on the selected tab's screen stack; with no selected tab nothing is
            // recorded.
            this.SelectedScreenTab?.UndoRedoStack?.Push(unstackMaskObjectCommand);
        }

        /// <summary>
        /// Gets the screen model that specified property object belongs to.
        /// </summary>
        /// <param name="obj">The object that the screen will be searched on.</param>
        /// <returns>The screen model in the same context as the object; otherwise null.</returns>
        private IScreen GetScreen(IPropertyObject obj)
        {
            // Walks up the parent chain: returns the object when it is a screen, else its parent
            // when that is a screen, else recurses from the parent. A button in a group in a
            // screen resolves on the second call, when the group's parent is the screen; a chain
            // without a screen ends in null.
            if (obj != null)
            {
                var screen = obj as IScreen;

                if (screen != null)
                {
                    return screen;
                }

                if (obj.Parent != null)
                {
                    screen = obj.Parent as IScreen;
                }

                if (screen != null)
                {
                    return screen;
                }

                return this.GetScreen(obj.Parent);
            }

            return null;
        }

        private void InitializeEvents()
        {
            // Each returned subscription goes into disposables so Dispose(true) can end them all
            // at once.
            this.disposables.Add(this.SubscribeProjectCreated());
            this.disposables.Add(this.SubscribeScreenClosed());
            this.disposables.Add(this.SubscribeRequestToCreateobject());
            this.disposables.Add(this.SubscribeRequestToCreateAction());
            this.disposables.Add(this.SubscribeScreenDeleted());
            this.disposables.Add(this.SubscribeSelectedThemeChanged());
            this.disposables.Add(this.SubscribeCrossReference());
            this.disposables.Add(this.SubscribeScreenSelected());
            this.disposables.Add(this.SubscribeSelectedObjectsChanged());
            this.disposables.Add(this.SubscribeUnselectObjectEvent());
            this.disposables.Add(this.SubscribeSelectedColorSetChanged());
            this.disposables.Add(this.SubscribeScreenObjectStateChanged());
            this.disposables.Add(this.SubscribeBringToViewMenuItem());
            this.disposables.Add(this.SubscribePropertyObjectTypeChanged());
            this.disposables.Add(this.SubscribeScreenTypeChanged());
            this.disposables.Add(this.SubscribeSelectedObjectsCleared());
            this.disposables.Add(this.SubscribeScreenFeedbackSelectedEvent());
            this.disposables.Add(this.SubscribeBlockFeedbackSelectedEvent());
            this.disposables.Add(this.SubscribeEnableClickEvent());
            this.disposables.Add(this.SubscribeToLanguageChange());
            this.disposables.Add(this.SubscribeSelectedStateChanged());
            this.disposables.Add(this.SubscribeSelectionModeChanged());
            this.disposables.Add(this.SubscribeContentSelected());
            this.disposables.Add(this.SubscribeScreenServiceObjectAdded());
            this.disposables.Add(this.SubscribeScreenServiceObjectDeleted());
            this.disposables.Add(this.SubscribeIdChangingEvent());
        }

        private IDisposable SubscribeBlockFeedbackSelectedEvent()
        {
            return this._eventAggregator
                .GetEvent<BlockFeedbackSelected>()
                ?.Subscribe(
                    args =>
                    {
                        // The payload is converted to an invariant string and parsed as an
                        // integer; payloads that do not parse are ignored. Script mode is forced
                        // before the block panel navigates to that index.
                        if (int.TryParse(Convert.ToString(args, CultureInfo.InvariantCulture), out int processIndex))
                        {
                            if (this.SelectedScreenTab?.ScreenToolBarViewModel != null)
                            {
                                this.SelectedScreenTab.ScreenToolBarViewModel.CurrentScreenType = ScreenTypes.Script;
                            }

                            this.SelectedScreenTab?.BlockTOAPanelViewModel?.NavigateTargetBlock(processIndex);
                        }
                    });
        }

        private IDisposable SubscribeBringToViewMenuItem()
        {
            // Throttle turns a burst of events into one call 100 ms after the last event, and
            // ObserveOn uses the synchronization context current when this subscription is made,
            // the constructor's thread, to run it.
            return this._eventAggregator.GetEvent<BringToViewEvent>().ToObservable()
                .Do(e =>
                {
                })
                .Throttle(TimeSpan.FromMilliseconds(100))
                .ObserveOn(SynchronizationContext.Current)
                .WeakSubscribe(_ =>
                {
                    this.screenEditorViewModel.BringObjectToView();
                });
        }

        private IDisposable SubscribeContentSelected()
        {
            return this._eventAggregator.GetEvent<ContentSelected>()
                .Subscribe(args =>
                {
                    // The executor is cleared on every event; a selection creates a new model from
                    // the name and type and sets it with an ExecutorName parameter, while a
                    // deselection leaves no executor.
                    this._advancedEditManager.ClearExecutor();

                    if (args.IsSelected)
                    {
                        var model = this.graphicObjectModelFactory.CreateModel(args.Name, args.ModelType);
                        this._advancedEditManager.SetExecutor(model,
                            null,
                            new Dictionary<string, object>() { { "ExecutorName", args.ExecutorName } });
                    }
                });
        }

        private IDisposable SubscribeCrossReference()
        {
            return this._eventAggregator.GetEvent<CrossReferenceEvent>().Subscribe(returned =>
            {
                // Navigation happens only for a confirmed result with a positive panel id whose
                // element the screen service can find.
                if (returned != null && returned.Confirmed)
                {
                    if (returned.PanelId > 0)
                    {
                        var type = CommonHelper.Parse(returned.Type);

                        var navigateScreen = this.screenService.GetElement(returned.PanelId, type) as IScreenModel;

                        if (navigateScreen != null)
                        {
                            // The id change is announced before the screen type change, so
                            // listeners know the target screen before modes are rerouted.
                            this._eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int, string>(returned.PanelId, returned.Type));
                            // With no open tab, the editor and block panel are passed as null.
                            this._eventAggregator.GetEvent<ScreenTypeChangedEvent>().Publish(new ScreenTypeChangedEventArgs(returned.ScreenType, this.SelectedScreenTab?.ScreenEditorViewModel, this.SelectedScreenTab?.BlockTOAPanelViewModel));
                            if (returned.TargetObjectName != null)
                            {
                                // The target object is the first descendant whose name equals
                                // TargetObjectName exactly.
                                IPropertyObject target = navigateScreen.Descendants().FirstOrDefault(x => x.Name.Equals(returned.TargetObjectName));

                                // The selection is queued on the application dispatcher at Render
                                // priority instead of being published inline, so it runs after the
                                // current handler returns.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this._eventAggregator.GetEvent<SelectedObjectsChangedEvent>().Publish(new ObservableCollection<IPropertyObject> { target });
                                }), DispatcherPriority.Render);
                            }
                        }
                    }
                }

                // The cancel action runs for every non-null result, confirmed or not, after any
                // navigation.
                if (returned?.CancelAction != null)
                {
                    returned.CancelAction();
                }
            });
        }

        /// <summary>
        /// Handler for enable click event.
        /// </summary>
        /// <returns></returns>
        private IDisposable SubscribeEnableClickEvent()
        {
            return this._eventAggregator.GetEvent<EnableClickEvent>().Subscribe(e =>
            {
                // Only payloads carrying property object state are turned into undo entries.
                if (e is PropertyObjectWithStateEventArgs propObj)
                {
                    EnableClickCommandSubscriber(propObj);
                }
            });
        }

        private IDisposable SubscribeIdChangingEvent()
        {
            return this._serviceEventHandler.Subscribe<IdChangingEvent>(e =>
            {
                // Acts only when the service event handler can also publish; only Blocks ids
                // produce a ContentPanelEditedEvent carrying both old and new id.
                if (this._serviceEventHandler is IEventPublisher publisher)
                {
                    var args = e.EventArgs;
                    if (args.Type == ScreenDesignItemType.Blocks.ToString())
                    {
                        var screenEditedEventArgs = new ContentPanelEditedEventArgs
                        {
                            OldId = args.OldId,
                            CurrentId = args.NewId
                        };

                        publisher.Publish(new ContentPanelEditedEvent(screenEditedEventArgs));
                    }
                }
            });
        }

        private IDisposable SubscribeProjectCreated()
        {
            return this._eventAggregator.GetEvent<ProjectCreatedEvent>()
                .Subscribe(e =>
                    {
                        // The panel tree is flagged as loaded, added to the universe, and the
                        // header handler attached; Clear reverses these steps.
                        if (this.universeViewModel != null)
                        {
                            var panelTree = this.panelTreeViewModel as PanelTreeViewModel;
                            if (panelTree != null)
                            {
                                panelTree.ProjectLoaded = true;
                            }

                            //// ReSharper disable once SuspiciousTypeConversion.Global
                            this.universeViewModel.Add(panelTree);
                            var universe = this.universeViewModel;
                            if (universe != null)
                            {
                                universe.UniverseTreeHeaderChanged += this.UniverseviewTreeHeaderChanged;
                            }
                        }
                    });
        }

        private IDisposable SubscribePropertyObjectTypeChanged()
        {
            return this._eventAggregator?.GetEvent<DomainLayerEventArgs<PropertyObjectTypeChanged>>()?.Subscribe(
                _ =>
                    {
                        // A type change can alter what may be copied, so only copy/paste
                        // availability is refreshed.
                        this.commandGroup.CopyPasteGroup.CanExecuteChanged();
                    });
        }

        private IDisposable SubscribeRequestToCreateAction()
        {
            return this._eventAggregator.GetEvent<RequestToCreateActionEvent>()
                .Subscribe(returned =>
                    {
                        // The action is added to the selected tab's block panel; nothing happens
                        // when no tab is selected.
                        this.SelectedScreenTab?.BlockTOAPanelViewModel.AddAction(returned.TokenType);
                    });
        }

        private IDisposable SubscribeRequestToCreateobject()
        {
            return this._eventAggregator
                .GetEvent<RequestToCreateObjectEvent>()
                .Subscribe(
                    e =>
                    {
                        if (e != null)
                        {
                            // The object goes to the current editor, the active tab's or the
                            // default, with the true flag; null requests are ignored.
                            this.screenEditorViewModel.AddObject(e, true);
                        }
                    });
        }

        private IDisposable SubscribeScreenClosed()
        {
            return this._eventAggregator.GetEvent<ScreenClosedEvent>()
                .Subscribe(_ =>
                    {
                        // All tabs are dropped at once, without the ScreenTabClosed event or undo
                        // clearing that CloseScreenTab performs.
                        if (this.ScreenTabs == null)
                        {
                            return;
                        }

                        this.ScreenTabs.Clear();
                    });
        }

        private IDisposable SubscribeScreenDeleted()
        {
            return this._eventAggregator.GetEvent<ScreenDeleteEvent>()
                .Subscribe(key =>
                {
                    // Item2 carries a type name that must equal an enum member's name exactly;
                    // unknown names are ignored.
                    var screenDesignItemTypeValues = ((ScreenDesignItemType[])Enum.GetValues(typeof(ScreenDesignItemType))).Select(x => new KeyValuePair<ScreenDesignItemType, string>(x, x.ToString()));

                    if (screenDesignItemTypeValues.Any(t => t.Value.Equals(key.Item2)))
                    {
                        var id = key.Item1;
                        var type = screenDesignItemTypeValues.First(t => t.Value.Equals(key.Item2));

                        // The element is fetched by id and enum type, and its child and operation
                        // errors are cleared before any tab is closed.
                        IScreen screen = this.screenService.GetElement(id, type.Key);

                        if (screen != null)
                        {
                            this.screenService.ClearChildrenErrors(screen);
                            ScreenDesignViewModelHelpers.ClearOperationErrors(screen as IScreenModel);

                            // The open tab for that screen is flagged as deleted, removed from the
                            // collection and then disposed.
                            var viewModel = this.ScreenTabs.FirstOrDefault(x => x.Screen.Id == screen.Id && x.Screen.Type == screen.Type);
                            if (viewModel != null)
                            {
                                viewModel.IsDelete = true;
                                this.ScreenTabs.Remove(viewModel);
                                viewModel.Dispose();
                            }
                        }
                    }
                });
        }

        private IDisposable SubscribeScreenFeedbackSelectedEvent()
        {
            return this._eventAggregator
                .GetEvent<ScreenFeedbackSelected>()
                ?.Subscribe(
                    args =>
                    {
                        // Requires a model name and a current ScreenInformation. The matching
                        // query is deferred and is evaluated inside the action queued at Loaded
                        // priority on the calling thread's dispatcher.
                        if (args is ScreenFeedbackItem feedBackItem &&
                            !string.IsNullOrEmpty(feedBackItem.ModelName) && this.ScreenInformation != null)
                        {
                            var selectedObject = this.ScreenInformation.SelectedScreenViewModel.Descendants().Where(child => child.Model.Name == feedBackItem.ModelName).Select(child => child.Model);
                            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                            {
                                var value = new ObservableCollection<IPropertyObject>(selectedObject);
                                // Focus is replaced, the editor selects the objects and brings
                                // them into view, and then the property inspector is asked to show
                                // the named property.
                                this.selectedObjVM.ClearFocus();
                                this.selectedObjVM.SetFocus(value);
                                this.screenEditorViewModel.SelectObject(value);
                                this.screenEditorViewModel.BringObjectToView();
                                this._eventAggregator.GetEvent<NavigateToPropertyInspectorEvent>()
                                    ?.Publish(feedBackItem.PropertyName);
                            }), DispatcherPriority.Loaded);
                        }
                    });
        }

        private IDisposable SubscribeScreenObjectStateChanged()
        {
            // The Do step runs synchronously per event, syncing the hidden and locked flags of the
            // matching object in the selected screen; unmatched events change nothing. Throttle
            // then collapses bursts into one InvalidateScreen 100 ms after the last event.
            return this._eventAggregator.GetEvent<ScreenObjectStateChangedEvent>().ToObservable()
                .Do(e =>
                    {
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        var graphicObject = this.ScreenInformation.SelectedScreenViewModel.DescendantsAndSelf().FirstOrDefault(x => e.PropertyObject == x.Model);
                        if (graphicObject == null)
                        {
                            return;
                        }

                        if (graphicObject.IsHidden != e.IsHidden)
                        {
                            graphicObject.IsHidden = e.IsHidden;
                        }

                        if (graphicObject.IsLocked != e.IsLocked)
                        {
                            graphicObject.IsLocked = e.IsLocked;
                        }
                    })
                .Throttle(TimeSpan.FromMilliseconds(100))
                .ObserveOn(SynchronizationContext.Current)
                .WeakSubscribe(_ =>
                    {
                        this.screenEditorViewModel.InvalidateScreen();
                    });
        }

        private IDisposable SubscribeScreenSelected()
        {
            return this._eventAggregator
                .GetEvent<ScreenSelectedEvent>()
                .Subscribe(
                    screen =>
                    {
                        // Opening or reselecting the tab is handled in SelectScreenSubscriber.
                        this.SelectScreenSubscriber(screen);
                    });
        }

        private IDisposable SubscribeScreenServiceObjectAdded()
        {
            return this._serviceEventHandler.Subscribe<ScreenServiceObjectAddedArgs>(e =>
            {
                if (this._serviceEventHandler is IEventPublisher publisher)
                {
                    // Only objects added under a Blocks root screen produce a
                    // ContentPanelEditedEvent, and it carries only the current id.
                    if (e.Source is IRootScreen rootScreen)
                    {
                        if (rootScreen.RootScreen is { } screen)
                        {
                            if (screen.Type == ScreenDesignItemType.Blocks.ToString())
                            {
                                var screenEditedEventArgs = new ContentPanelEditedEventArgs
                                {
                                    CurrentId = screen.Id
                                };

                                publisher.Publish(new ContentPanelEditedEvent(screenEditedEventArgs));
                            }
                        }
                    }
                }
            });
        }

        private IDisposable SubscribeScreenServiceObjectDeleted()
        {
            return this._serviceEventHandler.Subscribe<ScreenServiceObjectDeletedArgs>(e =>
            {
                if (this._serviceEventHandler is IEventPublisher publisher)
                {
                    // Only deletions from a Blocks panel produce a ContentPanelEditedEvent, and it
                    // carries only the old id; together with the id-changing handler, old only,
                    // new only, and both ids mark the three kinds of change.
                    if (e.Source is IScreen)
                    {
                        if (e.PanelType == ScreenDesignItemType.Blocks.ToString())
                        {
                            var screenEditedEventArgs = new ContentPanelEditedEventArgs
                            {
                                OldId = e.ScreenId
                            };

                            publisher.Publish(new ContentPanelEditedEvent(screenEditedEventArgs));
                        }
                    }
                }
            });
        }

        private IDisposable SubscribeScreenTypeChanged()
        {
            return this._eventAggregator.GetEvent<ScreenTypeChangedEvent>()
                .Subscribe(e =>
                    {
                        // The editor and panel in the event arguments are not used; routing
                        // follows SelectedScreenTab. Screen mode routes to the screen executors
                        // and the tab's screen stack.
                        if (e.ScreenType == ScreenTypes.Screen)
                        {
                            // ReSharper disable once SuspiciousTypeConversion.Global
                            this.commandGroup.DeleteGroup.SetActive(this.deleteStacks);
                            this._selectedCopyPaste = this._screenCopyPaste;
                            this._selectedDelete = this.deleteStacks;
                            this.commandGroup.UndoGroup.SetActive(this.SelectedScreenTab?.UndoRedoStack);
                        }
                        else if (e.ScreenType == ScreenTypes.Script)
                        {
                            // Script mode routes to the selected tab's block panel, which yields
                            // null targets when no tab is selected or the panel lacks the
                            // interface, and refreshes the panel.
                            this._selectedCopyPaste = this.SelectedScreenTab?.BlockTOAPanelViewModel as ICopyPaste;
                            this._selectedDelete = this.SelectedScreenTab?.BlockTOAPanelViewModel as IDelete;
                            this.CommandGroup.DeleteGroup.SetActive(this._selectedDelete);
                            this.commandGroup.UndoGroup.SetActive(this.SelectedScreenTab?.BlockTOAPanelViewModel?.UndoRedoStack);

                            this.SelectedScreenTab?.BlockTOAPanelViewModel?.UpdateTOA();
                        }

                        // Other screen types leave routing unchanged, but availability is
                        // refreshed in every case.
                        this.commandGroup.CopyPasteGroup.CanExecuteChanged();
                        this.commandGroup.DeleteGroup.CanExecuteChanged();
                    });
        }

        private IDisposable SubscribeSelectedColorSetChanged()
        {
            return this._eventAggregator.GetEvent<SelectedColorSetChangedEvent>()
                .Subscribe(e =>
                    {
                        // Every open tab's editor is invalidated; the default editor is not.
                        foreach (var viewModel in this.ScreenTabs.Select(t => t.ScreenEditorViewModel))
                        {
                            viewModel.InvalidateScreen();
                        }
                    });
        }

        private IDisposable SubscribeSelectedObjectsChanged()
        {
            return this._eventAggregator
                .GetEvent<SelectedObjectsChangedEvent>()
                .Subscribe(
                    e =>
                        {
                            // The four command groups re-evaluate availability and the current
                            // editor selects the new objects.
                            this.commandGroup.CopyPasteGroup.CanExecuteChanged();
                            this.commandGroup.DeleteGroup.CanExecuteChanged();
                            this.commandGroup.FrontBackGroup.CanExecuteChanged();
                            this.screenEditorViewModel.SelectObject(e);
                            this.commandGroup.GroupingGroup.CanExecuteChanged();
                            if (this.SelectedScreenTab != null)
                            {
                                // With a selected tab, the change goes to that tab and is mirrored
                                // into its block panel.
                                this.SelectedScreenTab.OnSelectedObjectChanged(this.selectedObjVM, e);
                                if (this.SelectedScreenTab.BlockTOAPanelViewModel != null)
                                {
                                    this.SelectedScreenTab.BlockTOAPanelViewModel.SelectedObjects = e;
                                }
                            }
                            else
                            {
                                // Without a selected tab, nothing more is done when the selection
                                // is empty or no tabs are open.
                                if (!e.Any() || !this.ScreenTabs.Any())
                                {
                                    return;
                                }

                                // Only the first selected object decides which tab receives the
                                // change, matched by screen id and type.
                                var screen = this.GetScreen(e[0]);

                                if (screen != null)
                                {
                                    var tab = this.ScreenTabs.FirstOrDefault(x => x.Screen.Id == screen.Id && x.Screen.Type == screen.Type);
                                    tab?.OnSelectedObjectChanged(this.selectedObjVM, e);
                                }
                            }
                    });
        }

        private IDisposable SubscribeSelectedObjectsCleared()
        {
            return this._eventAggregator.GetEvent<SelectedObjectsClearedEvent>()
                .Subscribe(
                    e =>
                        {
                            // The four command groups re-evaluate availability and the current
                            // editor drops its selection.
                            this.commandGroup.CopyPasteGroup.CanExecuteChanged();
                            this.commandGroup.DeleteGroup.CanExecuteChanged();
                            this.commandGroup.FrontBackGroup.CanExecuteChanged();
                            this.commandGroup.GroupingGroup.CanExecuteChanged();
                            this.screenEditorViewModel.UnselectAllObjects();
                        });
        }

        private IDisposable SubscribeSelectedStateChanged()
        {
            return this._eventAggregator.GetEvent<SelectedStateChangedEvent>()
                .Subscribe(
                    state =>
                        {
                            // The state is stored for future tabs and pushed to every open tab's
                            // editor.
                            this._selectedState = state;
                            foreach (var viewModel in this.ScreenTabs.Select(t => t.ScreenEditorViewModel))
                            {
                                viewModel.SetState(this._selectedState);
                            }
                        });
        }

        private IDisposable SubscribeSelectedThemeChanged()
        {
            return this._eventAggregator.GetEvent<SelectedThemeChangedEvent>()
                .Subscribe(
                    e =>
                        {
                            // A null theme is ignored; otherwise the name is stored, applied to
                            // every open editor, and written to the screen folder model's Theme
                            // when that model exists.
                            if (e != null)
                            {
                                this._selectedTheme = e.Name;
                                foreach (var viewModel in this.ScreenTabs.Select(t => t.ScreenEditorViewModel))
                                {
                                    viewModel.SetTheme(this._selectedTheme);
                                }

                                var model =
                                    this.screenService.GetTreeModel(ScreenDesignItemType.ScreenFolder) as
                                        IScreenFolderModel;
                                if (model != null)
                                {
                                    model.Theme = this._selectedTheme;
                                }
                            }
                        });
        }

        private IDisposable SubscribeSelectionModeChanged()
        {
            // Only the current editor, the active tab's or the default, receives the new mode.
            return this._eventAggregator.GetEvent<SelectionModeChangedEvent>().Subscribe(mode => { this.screenEditorViewModel.CurrentSelectionMode = mode; });
        }

        private IDisposable SubscribeToLanguageChange()
        {
            return this._eventAggregator.GetEvent<SelectedLanguageChanged>()
                .Subscribe(
                    e =>
                        {
                            // Every open tab's editor is redrawn so it picks up the new language.
                            foreach (var viewModel in this.ScreenTabs.Select(t => t.ScreenEditorViewModel))
                            {
                                viewModel.InvalidateScreen();
                            }
                        });
        }

        private IDisposable SubscribeUnselectObjectEvent()
        {
            return this._eventAggregator.GetEvent<UnselectObjectEvent>().Subscribe(e => { this.screenEditorViewModel.UnselectAllObjects(); });
        }

        /// <summary>
        /// The universeview tree header changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void UniverseviewTreeHeaderChanged(object sender, UniverseHeaderChangedEventArgs e)
        {
            // When the universe header leaves the panel tree while a tab is selected, id 0 with
            // the ScreenFolder type is announced; CloseScreenTab uses -1 when no tabs remain.
            if (e.OldUniverseTreeSelectedHeader is PanelTreeViewModel && this.SelectedScreenTab != null)
            {
                this._eventAggregator.GetEvent<ScreenIDChangedEvent>().Publish(new Tuple<int, string>(0, ScreenDesignItemType.ScreenFolder.ToString()));
            }
        }

        private void SelectScreenSubscriber(IScreenModel screen)
        {
            // The grid settings flag follows whether a screen is selected; a null screen only
            // clears the selected tab.
            _grdSettings.IsScreenDesignLoaded = screen != null;
            if (screen == null)
            {
                this.SelectedScreenTab = null;
                return;
            }

            // An existing tab for the screen is reused and marked selected; otherwise a new tab is
            // created and added.
            var result = this.ScreenTabs.FirstOrDefault(
                x =>
                x.Screen.Id == screen.Id && x.Screen.Type == screen.Type);

            if (result != null)
            {
                result.IsSelected = true;
            }
            else
            {
                result = this.CreateScreenTabViewModel(screen);
                this.ScreenTabs.Add(result);
            }

            // The panel tree's selection is replaced with the panel found by id in the tree model
            // for the screen's type, and then that tree is selected in the universe.
            this.panelTreeViewModel.ClearAndAddToSelectedItems(
                TreeModelHelper.GetPanel(
                    this.screenService.GetTreeModel(CommonHelper.Parse(screen.Type)) as ITreeModel, screen.Id) as
                    IUniverseItem);
            this.SelectUniverseItem();

            // Undo routing follows the tab's own mode flags; when neither flag is set, the undo
            // group is left unchanged.
            if (result.IsScreenSelected)
            {
                // The stack is taken from result, because SelectedScreenTab may not have caught
                // up with it yet.
                this.commandGroup.UndoGroup.SetActive(result.UndoRedoStack);
                // The advanced edit manager receives the stack just activated; in script mode it
                // is not updated.
                this._advancedEditManager?.SetUndoRedoStack(CommandGroup.UndoGroup.ActiveUndoRedoStack);
            }
            else if (result.IsScriptSelected)
            {
                this.commandGroup.UndoGroup.SetActive(result.BlockTOAPanelViewModel?.UndoRedoStack);
            }
        }
    }
}
