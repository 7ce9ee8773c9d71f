/*
 * Backs a tree view of screens, contents, scripts and keypad items, and decides which tree
 * commands are enabled for the current selection. The constructor resolves services from the Unity
 * container, builds the four root folders and subscribes to undo/redo, project-closing and
 * localization events. The Can* properties check the same things each time they are read: the type
 * of mSelectedItem, whether a project is loaded, the selection count and the clipboard. Assigning
 * SelectedItems replaces a throttled Reactive Extensions subscription, so bursts of collection
 * changes are handled on the synchronization context that was current when the collection was
 * assigned.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.Interfaces.UndoRedo.Interface;
using Bellero.Infrastructure.Universe;
using Bellero.Modules.ScreenDesign.Controls;
using Bellero.Modules.ScreenDesign.Events;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.Models;
using Bellero.Modules.ScreenDesign.Tools;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.Views.Dialogs;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.Services;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Caliburn.Micro;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Media.Effects;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Extensions;
using System.ComponentModel;
using static Bellero.Infrastructure.Constants.Localization;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public sealed partial class PanelTreeViewModel : Tool, IDragDropUniverseItemViewModel, IUniverseItemViewModel, IUndoable, IPanelTree, IDeselectUniverseItem
    {
        private const string contents = "Content";
        private const string screen = "Screen";
        /// <summary>
        /// Type names of script items, filled once by the static constructor. Every Can* property
        /// except CanOpenPanel checks this list and returns false for a script root or script
        /// folder.
        /// </summary>
        private static IList<string> scriptsType;
        private Infrastructure.Interfaces.Services.IMessageBoxService _messageService;
        private int currentFolderLevelLimitCheck;
        private IScreenService dataAccessService;
        private IDialogService dialogService;
        private IEventAggregator eventAggregator;
        private ITargetService externalServices;
        private IGraphicObjectModelFactory modelFactory;
        private IScriptAccessService mScriptAccessService;
        private const int FolderLevelLimit = 2;
        private bool pasteResult;
        private bool projectLoaded;
        private IPropertyInspectorMetadataFactory propertyInspectorMetadataFactory;
        private IPropertyFactory propFactory;
        /// <summary>
        /// WPF pack URI for a resource folder inside this assembly's component resources.
        /// </summary>
        private const string ResourceFolder = "pack://application:,,,/Bellero.Modules.ScreenDesign;component/Views/Resources/PanelTreeIcon/";
        /// <summary>
        /// Interval in milliseconds given to Throttle when SelectedItems is assigned. It is
        /// readonly and initialized to zero, so changing the delay means editing this initializer.
        /// </summary>
        private readonly int eventNotifingTheshholdmsec = 0;
        private ObservableCollection<IUniverseItem> selectedItems;
        /// <summary>
        /// Holds the Rx subscription for the current SelectedItems collection. The setter disposes
        /// it before creating a new one, so only one subscription is held at a time.
        /// </summary>
        private IDisposable SelectedItemsCollectionChangedSubscriber;
        private ISelectedObjectViewModel selectedObjViewModel;
        private IServiceEventHandler serviceEventHandler;
        private int startScreenIdForPaste;
        private IUndoRedoFactory undoRedoFactory;
        private Infrastructure.Interfaces.Services.IMemoryManagementService memoryManager;
        private IProgressService _progressBarService;
        private ReadOnlyObservableCollection<IPropertyObject> _ContainerModels;
        private IUniverseViewModel mUniverseViewModel;
        private readonly IUnityContainer _unityContainer;

        private List<UndoableCommand> pasteCommands = new List<UndoableCommand>();
        public event EventHandler UpdateButtonsEvent;
        private ICopyPasteGroup copyPasteGroup;

        /// <summary>
        /// Runs once per type, before any instance is built, so scriptsType is already filled when
        /// the Can* properties first read it.
        /// </summary>
        static PanelTreeViewModel()
        {
            scriptsType = new List<string>()
            {
                ScreenDesignItemType.Scripts.ToString(),
                ScreenDesignItemType.ScriptsFolder.ToString()
            };
        }

        /// <summary>
        /// Order matters in the body. Services are resolved and stored first. The root folders must
        /// exist before InitializePanelItem runs. SelectedItems is assigned only after the event
        /// subscriptions. unityContainer must not be null: only the first two resolves use a
        /// conditional call, and the later ones dereference it directly.
        /// </summary>
        public PanelTreeViewModel(IScreenService service, ITargetService externalService, IEventAggregator eventAggregator, IPropertyFactory _propFactory, IGraphicObjectModelFactory factory, IServiceEventHandler serviceEventHandler, ISelectedObjectViewModel _selectedObjViewModel, Infrastructure.Interfaces.Services.IMessageBoxService messageService, IDialogService dialogService, IScriptAccessService scriptAccessService, IUnityContainer unityContainer, Infrastructure.Interfaces.Services.IMemoryManagementService _memoryManager)
        {
            // Registers CheckClipboard with the clipboard watcher. Any exception is swallowed, so
            // construction continues even when the watcher cannot start.
            try
            {
                ClipboardWatcherHandler.Initialize(CheckClipboard, null);
            }
            catch (Exception)
            {
            }

            // Stays null if the container is null; the SelectedItems setter calls it with a
            // null-conditional, so a missing group simply skips the notification.
            copyPasteGroup = unityContainer?.Resolve<ICopyPasteGroup>();
            mScriptAccessService = scriptAccessService;
            propertyInspectorMetadataFactory = unityContainer?.Resolve<IPropertyInspectorMetadataFactory>("ScreenDesignPropertyInspectorMetadataFactory");
            undoRedoFactory = unityContainer.Resolve<IUndoRedoFactory>();
            mUniverseViewModel = unityContainer.Resolve<IUniverseViewModel>();
            _progressBarService = unityContainer.Resolve<IProgressService>();
            projectLoaded = false;
            this.dialogService = dialogService;
            Id = "PANELTREE";
            dataAccessService = service;
            externalServices = externalService;
            this.eventAggregator = eventAggregator;
            this.serviceEventHandler = serviceEventHandler;
            modelFactory = factory;
            propFactory = _propFactory;
            selectedObjViewModel = _selectedObjViewModel;
            _messageService = messageService;
            memoryManager = _memoryManager;

            // Each root gets a Type string after creation. RootUniverseItem and CanAddNewFolder
            // rely on these strings; for example, the Screens root is tagged Screen, and that tag
            // is what lets it accept new folders.
            RootScreensData = dataAccessService.CreateFolder("Screens", "");
            RootScreensData.Type = ScreenDesignItemType.Screen.ToString();
            RootContentsData = dataAccessService.CreateFolder("Contents", "");
            RootContentsData.Type = ScreenDesignItemType.ContentsFolder.ToString();
            RootScriptsData = dataAccessService.CreateFolder("Scripts", "");
            RootScriptsData.Type = ScreenDesignItemType.Scripts.ToString();
            RootKeypadData = dataAccessService.CreateFolder("Keypad", "");
            RootKeypadData.Type = ScreenDesignItemType.Keypad.ToString();

            // Called with true here and with false from the ProjectLoaded setter.
            InitializePanelItem(true);
            InitializeEvent();

            // Item1 identifies the panel and Item2 is the tree type name. A ScreenFolder type
            // searches the screen folder tree, and any other value searches the content folder
            // tree. If GetPanel finds no match or the result is not an IUniverseItem, null is what
            // reaches ClearAndAddToSelectedItems.
            this.eventAggregator.GetEvent<UpdateScreenSelectionOnUndoRedo>().Subscribe(args =>
            {
                IPanelTreeModel panel = null;
                if (args.Item2.Equals(ScreenDesignItemType.ScreenFolder.ToString()))
                {
                    panel = TreeModelHelper.GetPanel(dataAccessService.GetTreeModel(ScreenDesignItemType.ScreenFolder) as ITreeModel, args.Item1);
                }
                else
                {
                    panel = TreeModelHelper.GetPanel(dataAccessService.GetTreeModel(ScreenDesignItemType.ContentFolder) as ITreeModel, args.Item1);
                }
                ClearAndAddToSelectedItems(panel as IUniverseItem);
            });

            // Assigning through the property wires the Rx subscription and refreshes buttons. Its
            // ObserveOn receives SynchronizationContext.Current, which Rx rejects when null, so
            // this must run on a thread that has a context.
            SelectedItems = new ObservableCollection<IUniverseItem>();

            // Closing a project empties the undo/redo history, so no command can act on the
            // previous project's models.
            this.eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(e =>
            {
                UndoRedoStack.Clear();
            });

            // TryParse leaves orderId at 0 when the setting is missing or not an integer. A value
            // of "3" gives OrderID 3.
            int.TryParse(ConfigurationManager.AppSettings["ScreenDesignUniverseOrder"], out orderId);
            // Subscribes to localization changes; DisplayName and Header read the localized text
            // on every get, so they follow the new culture.
            LocalizeDictionary.Instance.PropertyChanged += UILocalization_Changed;
            _unityContainer = unityContainer;
            noSearchMatchItems = new List<IUniverseItem>();
        }

        /// <summary>
        /// Detaches CheckClipboard from the watcher's ClipboardChanged event, but only when the
        /// watcher has a handle.
        /// </summary>
        ~PanelTreeViewModel()
        {
            if (ClipboardWatcherHandler.Handle != null)
            {
                ClipboardWatcherHandler.Handle.ClipboardChanged -= CheckClipboard;
            }
        }

        /// <summary>
        /// Palette, keypad and script items are rejected first. After that, copy needs a loaded
        /// project, a selected item and IsSelectedItemCopyable.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                // if the selected item is Universe item then copy is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                // With no selection, the null type becomes an empty string, which is not in
                // scriptsType, so evaluation falls through to the ProjectLoaded check, where the
                // null selection yields false.
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                if (ProjectLoaded && (mSelectedItem != null && IsSelectedItemCopyable()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The same type exclusions apply as for copy. Folder models are deletable only when
        /// RootItem is set, so the four root folders, whose RootItem is null, cannot be deleted.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                bool canExecute = false;
                // if the selected item is Universe item then delete is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                // check for not a root folders but children folders of root "screens" and root "contents"
                if (ProjectLoaded && (mSelectedItem != null && IsSelectedItemDeletable()))
                {
                    // to make sure that root folders cannot be deleted.
                    if (mSelectedItem is IScreenFolderModel)
                    {
                        if (mSelectedItem.RootItem != null)
                        {
                            canExecute = true;
                        }
                    }
                    else
                    {
                        canExecute = true;
                    }
                }
                return canExecute;
            }
        }

        /// <summary>
        /// Uses the shared position check with isMoveUp false, so an item that is last among its
        /// root's children cannot move down.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                bool canExecute = false;
                // if the selected item is Universe item then move down is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                if (ProjectLoaded && CheckForCanMoveUpDown(false))
                {
                    canExecute = true;
                }
                return canExecute;
            }
        }

        /// <summary>
        /// Mirror of CanMoveDown; with isMoveUp true, an item at index 0 under its root cannot move
        /// up.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                bool canExecute = false;
                // if the selected item is Universe item then move up is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                if (ProjectLoaded && CheckForCanMoveUpDown(true))
                {
                    canExecute = true;
                }
                return canExecute;
            }
        }

        /// <summary>
        /// Beyond the type exclusions, CanAddNewFolder limits new folders to the Screens root and
        /// items below it.
        /// </summary>
        public bool CanNewFolder
        {
            get
            {
                // if the selected item is Universe item then add a new folder is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                return ProjectLoaded && CanAddNewFolder();
            }
        }

        /// <summary>
        /// Any selected item that is not excluded by type allows a new panel when a project is
        /// loaded.
        /// </summary>
        public bool CanNewPanel
        {
            get
            {
                // if the selected item is Universe item then add a new panel is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                if (ProjectLoaded && mSelectedItem != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Skips the type exclusions and accepts only panel tree models.
        /// </summary>
        public bool CanOpenPanel
        {
            get
            {
                if (ProjectLoaded && mSelectedItem != null && mSelectedItem is IPanelTreeModel)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the clipboard on every get. Paste needs copy information on the clipboard, a
        /// target type accepted by IsPastedAcrossScreenContentArea and, for "Both" data, a target
        /// that is neither a content folder nor the Contents root.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                // if the selected item is Universe item then paste is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                if (ProjectLoaded && mSelectedItem != null)
                {
                    IDataObject data = Bellero.Infrastructure.Helpers.Clipboard.GetDataObject();
                    if (data != null)
                    {
                        // check for data object can paste status 
                        if (data.GetDataPresent(typeof(ICopyProjectInformation)))
                        {
                            // The as cast gives null for clipboard data of another concrete type,
                            // and that case falls through to false.
                            var infoObject = (data.GetClipboardData(typeof(ICopyProjectInformation)) as CopyProjectInformation);
                            if (infoObject != null && IsPastedAcrossScreenContentArea(infoObject))
                            {
                                // "Both" refers that they can be both part of copy and paste.
                                if (infoObject.SpecialModelTypeCheck == "Both")
                                {
                                    // if the selected item is a content folder or the contents root then paste is disabled.
                                    if (mSelectedItem.Type == ScreenDesignItemType.ContentFolder.ToString() || mSelectedItem.Type == ScreenDesignItemType.ContentsFolder.ToString())
                                    {
                                        return false;
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        public bool CanRename
        {
            get
            {
                // if the selected item is Universe item then rename is always not available.
                if (mSelectedItem?.Type == ScreenDesignItemType.ColorPalette.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.Keypad.ToString() ||
                    mSelectedItem?.Type == ScreenDesignItemType.KeypadFolder.ToString())
                {
                    return false;
                }
                if (scriptsType.Contains(mSelectedItem?.Type ?? string.Empty))
                {
                    return false;
                }
                // check for rename
                if (ProjectLoaded && mSelectedItem != null)
                {
                    // cant rename if number of seleced items is not single
                    if (SelectedItems?.Count == 1)
                    {
                        // rename is disabled for Top root item like "Screens" and "Contents"
                        if (mSelectedItem.RootItem == null)
                        {
                            return false;
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Built once on first read and cached. Later changes to the container types are not
        /// reflected until the field is cleared. Models without a script table are dropped. A
        /// Settings.Hidden value of true also drops a model.
        /// </summary>
        public ReadOnlyObservableCollection<IPropertyObject> ContainerModels
        {
            get
            {
                if (_ContainerModels == null)
                {
                    ObservableCollection<IPropertyObject> items = ScriptAccessService.Instance.ContainerTypes.Select(x => modelFactory.CreateModel(x, ModelType.Container))
                        .OfType<IPropertyObject>()
                        .Where(x =>
                        {
                            var value = x.Script as IScriptTable;

                            if (value == null)
                            {
                                return false;
                            }

                            if (value.ContainsKey("Settings") && value["Settings"].ContainsKey("Hidden"))
                            {
                                return !(bool)value["Settings"]["Hidden"].ToValue();
                            }

                            return true;
                        })
                        .OrderByDescending(x =>
                        {
                            var value = x.Script as IScriptTable;
                            if (value == null)
                            {
                                return 0;
                            }

                            if (value.ContainsKey("Settings") && value["Settings"].ContainsKey("Priority"))
                            {
                                return value["Settings"]["Priority"].ToValue<int>();
                            }

                            return 0;
                        })
                        .ToObservableCollection();

                    this._ContainerModels = new ReadOnlyObservableCollection<IPropertyObject>(items);
                }

                return this._ContainerModels;
            }
        }
        /// <summary>
        /// Looked up on every get from the assembly prefix plus the title key, so a language change
        /// shows without caching.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(ScreenDesignLocalizationAssembly + PanelTreeTitle, null, null);
            }
        }

        public string Header
        {
            get
            {
                return LocExtension.GetLocalizedValue<string>(ScreenDesignLocalizationAssembly + ScreenDesignHeader, null, null);
            }
        }

        public ObservableCollection<IUniverseItem> ModuleData
        {
            get; set;
        }
        /// <summary>
        /// Filled once in the constructor from the ScreenDesignUniverseOrder application setting.
        /// </summary>
        private int orderId;
        public int OrderID
        {
            get
            {
                return this.orderId;
            }
        }

        /// <summary>
        /// The setter refreshes the panel items and buttons even when the value does not change.
        /// When the value is false, it also clears the selection.
        /// </summary>
        public bool ProjectLoaded
        {
            get
            {
                return projectLoaded;
            }
            set
            {
                // The field is updated before the follow-up calls, so InitializePanelItem and
                // UpdateButtonsProperty already see the new state.
                SetProperty(ref projectLoaded, value);                
                InitializePanelItem(false);
                UpdateButtonsProperty();
                if (!projectLoaded)
                {
                    ClearSelectedItems();
                }
            }
        }
        // Container of the contents
        public IScreenFolderModel RootContentsData
        {
            get;
            set;
        }

        public IScreenFolderModel RootKeypadData
        {
            get;
            set;
        }

        // Container of the screens
        public IScreenFolderModel RootScreensData
        {
            get;
            set;
        }

        public IScreenFolderModel RootScriptsData
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the selected item's type to the root folder it belongs under. With no selection, or
        /// a type outside these cases, the Screens root is returned.
        /// </summary>
        public IUniverseItem RootUniverseItem
        {
            get
            {
                if (mSelectedItem != null)
                {
                    switch (mSelectedItem.Type.Parse())
                    {
                        case ScreenDesignItemType.ContentsFolder:
                        case ScreenDesignItemType.ContentFolder:
                            {
                                return RootContentsData as IUniverseItem;
                            }

                        case ScreenDesignItemType.Screen:
                        case ScreenDesignItemType.Panel:
                        case ScreenDesignItemType.ScreenFolder:
                        case ScreenDesignItemType.ScreenLink:
                        case ScreenDesignItemType.SimulationPanel:
                            {
                                return RootScreensData as IUniverseItem;
                            }

                        case ScreenDesignItemType.Scripts:
                        case ScreenDesignItemType.ScriptsFolder:
                            {
                                return RootScriptsData as IUniverseItem;
                            }

                        case ScreenDesignItemType.Keypad:
                        case ScreenDesignItemType.KeypadFolder:
                        case ScreenDesignItemType.ColorPalette:
                            {
                                return RootKeypadData as IUniverseItem;
                            }
                    }
                }

                return RootScreensData as IUniverseItem;
            }
        }

        /// <summary>
        /// Assigning null stores null and skips the subscription, but property-changed, button
        /// refresh and copy/paste notifications still fire.
        /// </summary>
        public ObservableCollection<IUniverseItem> SelectedItems
        {
            get
            {
                return this.selectedItems;
            }
            set
            {                
                selectedItems = value;                
                if (value != null)
                {
                    // Turns CollectionChanged into an observable. The add and remove handlers
                    // refer to the selectedItems field, which has already been set to the new
                    // value.
                    IObservable<EventPattern<System.Collections.Specialized.NotifyCollectionChangedEventArgs>> evtPattern =
                        Observable.FromEventPattern<System.Collections.Specialized.NotifyCollectionChangedEventHandler, System.Collections.Specialized.NotifyCollectionChangedEventArgs>
                        (h => selectedItems.CollectionChanged += h, h => selectedItems.CollectionChanged -= h);
                    if(SelectedItemsCollectionChangedSubscriber != null)
                    {
                        SelectedItemsCollectionChangedSubscriber.Dispose();
                        SelectedItemsCollectionChangedSubscriber = null;
                    }
                    // Throttle forwards an event only after the interval passes with no newer one.
                    // A burst of changes therefore ends in one OnSelectedItemsCollectionChanged
                    // call carrying the last event's sender and arguments, and that call is posted
                    // to the captured context.
                    SelectedItemsCollectionChangedSubscriber = evtPattern
                    .Throttle(TimeSpan.FromMilliseconds(eventNotifingTheshholdmsec)) // this one line does the merging
                    .ObserveOn(SynchronizationContext.Current)
                    .Subscribe(e => {
                        OnSelectedItemsCollectionChanged(e.Sender, e.EventArgs);
                    });                    
                }
                // Listeners learn of the new collection before the buttons and copy/paste commands
                // reevaluate against it.
                OnPropertyChanged(() => SelectedItems);
                UpdateButtonsProperty();
                copyPasteGroup?.CanExecuteChanged();
            }
        }
        
        /// <summary>
        /// A root item, meaning one with a null RootItem, qualifies only when its own type is
        /// Screen, which is the Screens root. Any other item qualifies only when its root is
        /// Screen. For example, a content folder under the Contents root, which is tagged
        /// ContentsFolder, gives false.
        /// </summary>
        private bool CanAddNewFolder()
        {
            var currentModel = this.mSelectedItem;

            if (currentModel == null)
            {
                return false;
            }

            if (currentModel.RootItem == null)
            {
                return currentModel.Type == ScreenDesignItemType.Screen.ToString();
            }

            // Only sub-folder of 'Screens' folder, can add new folder.
            return (currentModel.RootItem.Type.Parse() == ScreenDesignItemType.Screen);
        }

        /// <summary>
        /// Initialized empty in the constructor; not otherwise read or written in this class.
        /// </summary>
        private System.Collections.Generic.List<IUniverseItem> noSearchMatchItems;
        /// <summary>
        /// Requires exactly one selected item that is not a Screen, ContentsFolder or Panel. Only
        /// items whose parent has no parent are bounds-checked, against the Contents root's
        /// children for content folders and the Screens root's children otherwise. Other items keep
        /// the first result.
        /// </summary>
        private bool CheckForCanMoveUpDown(bool isMoveUp)
        {
            bool execute = ((SelectedItems != null) && (SelectedItems.Count == 1) &&
                (mSelectedItem != null) &&
                (mSelectedItem.Type != ScreenDesignItemType.Screen.ToString() &&
                mSelectedItem.Type != ScreenDesignItemType.ContentsFolder.ToString() &&
                mSelectedItem.Type != ScreenDesignItemType.Panel.ToString()));

            if (execute)
            {
                // Not to enable the menus if the selected item is on the search tree
                IUniverseItem parentUniverseItem = SelectedItems[0].UniverseParent;

                if ((parentUniverseItem != null) && (parentUniverseItem.UniverseParent == null))
                {
                    if (ModuleData != null)
                    {                        
                        // Example: with 3 children, index 0 disables move up and index 2 disables
                        // move down. An item not found gives -1: move up is disabled, and move
                        // down is disabled only when the list is empty.
                        int index = mSelectedItem.Type == ScreenDesignItemType.ContentFolder.ToString() ? RootContentsData.Children.IndexOf(mSelectedItem) : RootScreensData.Children.IndexOf(mSelectedItem);
                        if (isMoveUp)
                        {
                            if (index <= 0)
                            {
                                execute = false;
                            }
                        }
                        else
                        {
                            int countofchildren = mSelectedItem.Type == ScreenDesignItemType.ContentFolder.ToString() ? RootContentsData.Children.Count : RootScreensData.Children.Count;
                            if (index == (countofchildren - 1))
                            {
                                execute = false;
                            }
                        }                       
                    }
                }
            }
            return execute;
        }

        /// <summary>
        /// mSelectedItem is dereferenced without a null check, so the caller must ensure a
        /// selection; CanPaste does. A string switch with guarded patterns compares the selected
        /// type with each screen or content type name, and any other target returns false.
        /// </summary>
        private bool IsPastedAcrossScreenContentArea(CopyProjectInformation info)
        {
            // only copied panels can be pasted into the screen and content areas.
            switch (mSelectedItem.Type)
            {
                case var d when d == ScreenDesignItemType.ContentsFolder.ToString():
                case var d1 when d1 == ScreenDesignItemType.ContentFolder.ToString():
                case var d2 when d2 == ScreenDesignItemType.Screen.ToString():
                case var d3 when d3 == ScreenDesignItemType.Panel.ToString():
                case var d4 when d4 == ScreenDesignItemType.ScreenFolder.ToString():
                case var d5 when d5 == ScreenDesignItemType.ScreenLink.ToString():
                case var d6 when d6 == ScreenDesignItemType.SimulationPanel.ToString():
                    {
                        // Only copied content or screen data can be pasted onto these targets; any
                        // other copied kind falls through to false.
                        if (info.CopiedModelType == CopyModelType.Content || info.CopiedModelType == CopyModelType.Screen)
                        {
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }        
    }
}
