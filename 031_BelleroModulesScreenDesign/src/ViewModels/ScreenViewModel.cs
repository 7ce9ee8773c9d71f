/*
 * Edits one screen as a WPF document. It loads the screen's property-object tree through a screen
 * service and mirrors the editor canvas selection into the shared selection context. It also
 * implements delete, copy, paste, duplicate, patch-based undo commands and navigation to objects.
 * Loading runs on initialize and on activation through InitializeScreenAsync, which reloads the
 * model after a cache-expiry event for this screen marks it expired. Paste keeps state across
 * calls (a paste counter, the last target parent, the last clipboard data id and a map of pasted
 * ids per container), so repeated pastes of the same copy are shifted instead of stacked. A nested
 * SelectionMonitor holds back selection updates while a duplicate command runs and commits them
 * when the last scope closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.BindingManagement;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Duplicate;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Core.PropertyInspector;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Bellero.Modules.ScreenDesign.Views;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Serialization;
using Domain.Core.ValidationSystem;
using Domain.Core.VariableManagement;
using Bellero.Core.ApplicationServices;
using Bellero.Shared.Extensions;
using Bellero.Shared.Serialization;
using Bellero.Shared;
using Bellero.UI.Shared.Common;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using BRASANO.Core;
using BRASANO.Core.Contracts;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels;

/// <summary>
/// Works only after SetScreenUniqueId has run, because OnInitialize creates ScreenService from
/// StoreInfo and ScreenUniqueId, and the expiry handler compares event keys against that id.
/// </summary>
public class ScreenViewModel : EditableDocumentViewModelBase, IScreenDesignComponentViewModel, IScreenAssociated, IDocumentViewModel, IDuplicate, ISupportSelection
{
    private readonly IServiceClientFactory _serviceClientFactory;
    private PropertyObject? _screenModel;
    private readonly IPropertyObjectSerializer _propertyObjectSerializer;
    /// <summary>
    /// Multiplier for how far a pasted copy is moved: on a canvas target the offset is counter
    /// times DefaultPastePositionOffset, and on a grid target it is the number of cells advanced.
    /// </summary>
    private int _pasteCounter;
    /// <summary>
    /// Target container of the previous paste; pasting the same clipboard data into this container
    /// again increments _pasteCounter instead of resetting it.
    /// </summary>
    private Guid? _lastPasteParentId;
    /// <summary>
    /// CopiedDataId from the metadata of the last pasted clipboard data; a different id clears all
    /// paste state in SetPasteLocationInfo.
    /// </summary>
    private Guid? _lastPastCopiedDataId;
    /// <summary>
    /// Id of the object with the smallest position in the pasted set, chosen once per clipboard
    /// data and reused on later pastes of that data as the anchor for collision checks.
    /// </summary>
    private Guid? _minPositionObjectId;
    private string? _propertyNameToNavigate;
    /// <summary>
    /// Per container unique id, the ids of pasted anchor objects; the size of a set decides the
    /// starting counter when pasting switches back to that container.
    /// </summary>
    private readonly Dictionary<Guid, HashSet<Guid>> _copiedIds = new();
    /// <summary>
    /// Offset per paste step in canvas units; for example, the third copy of the same data pasted
    /// into one canvas lands 30 units right of and below the anchor.
    /// </summary>
    private const int DefaultPastePositionOffset = 10;
    private const string CopiedParentType = "CopiedParentType";
    private const string CopiedParentId = "CopiedParentId";
    private const string CopiedDataId = "CopiedDataId";
    /// <summary>
    /// Alignment needs at least two selected elements to compare against.
    /// </summary>
    private const int MinimumNoOfElementsForAlignment = 2;

    /// <summary>
    /// Resolves all services up front and throws when the serializer service is missing, so later
    /// copy and paste code can use _propertyObjectSerializer without null checks.
    /// </summary>
    public ScreenViewModel(IUIServiceProvider uiServiceProvider, IServiceClientFactory serviceClientFactory) : base(uiServiceProvider)
    {
        _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
        IDomainServiceProvider domainServiceProvider = UiServiceProvider.Resolve<IDomainServiceProvider>();

        _resourceServiceFactory = serviceClientFactory.GetInstance<IResourceProviderFactory>();

        _propertyObjectSerializer = domainServiceProvider.GetService<IPropertyObjectSerializer>() ??
                                    throw Exceptions.InvalidOperation(
                                        "PropertyObjectSerializer is not initialized.");
        domainServiceProvider.GetService<IPropertyObjectFactory>();
        _variableService = serviceClientFactory.GetInstance<IVariableService>(StoreInfo);
        IEventManager eventManager = domainServiceProvider.GetService<IEventManager>();
        // The subscription token is kept so Dispose can end the cache-expiry subscription.
        _eventToken = eventManager.Subscribe<CacheEntryExpiredEvent>(OnScreenExpired);
        _validationDataProvider = domainServiceProvider.GetService<IValidationDataProviderService>();
        PatchFactory = domainServiceProvider.GetService<IPatchFactory>();
        _applicationService = UiServiceProvider.Resolve<IApplicationService>();
        // The monitor holds a back-reference so that closing its last scope can call
        // UpdateSelection.
        _selectionMonitor = new SelectionMonitor(this);
    }

    public IPatchFactory PatchFactory { get; }

    /// <summary>
    /// The setter pushes the new model's id to the canvas only when the value actually changed and
    /// an editor control is attached; otherwise the EditorControl setter copies it later.
    /// </summary>
    public PropertyObject? ScreenModel
    {
        get => _screenModel;
        private set
        {
            if (!SetProperty(ref _screenModel, value) || _editorControl is null)
            {
                return;
            }

            _editorControl.ScreenCanvas.UniqueId = value?.UniqueId;
        }
    }

    /// <summary>
    /// Null when no model is loaded or the screen has no children; otherwise the first child is
    /// treated as the root container.
    /// </summary>
    public PropertyObject? RootContainer => ScreenModel?.Children?.ElementAtOrDefault(0);

    /// <summary>
    /// When an editor is attached it receives the current model id, and any language-text refresh
    /// still pending from an earlier request starts here without being awaited.
    /// </summary>
    internal ScreenEditorControl? EditorControl
    {
        get => _editorControl;
        set
        {
            if (_editorControl == value)
            {
                return;
            }

            _editorControl = value;
            if (_editorControl is null)
            {
                return;
            }

            _editorControl.ScreenCanvas.UniqueId = _screenModel?.UniqueId;
            if (!_refreshLanguageTexts)
            {
                return;
            }

            UpdateLanguageBindingTextsAsync();
        }
    }

    internal ScreenCanvas? ScreenCanvas => EditorControl?.ScreenCanvas;

    /// <summary>
    /// Null until OnInitialize assigns it, and set back to null when the document closes, so calls
    /// made before initialization or after closing cannot reach a service.
    /// </summary>
    internal IScreenService ScreenService { get; private set; } = null!;
    /// <summary>
    /// Ids requested by navigation that could not yet be selected; PerformPendingSelection applies
    /// them once a canvas with matching elements exists.
    /// </summary>
    private ICollection<Guid> _elementToSelect = Array.Empty<Guid>();
    private readonly IResourceProviderFactory _resourceServiceFactory;
    private ILocalVariableService? _localVariableService;
    private readonly IVariableService _variableService;
    private bool _isLoaded;
    private bool _isExpired;
    private IDisposable? _eventToken;
    private ScreenEditorControl? _editorControl;
    private readonly IValidationDataProviderService _validationDataProvider;
    private readonly IApplicationService _applicationService;
    /// <summary>
    /// The last queued scroll-into-view request; a newer request aborts it while it is still
    /// pending, so only the latest selection is scrolled to.
    /// </summary>
    private DispatcherOperation? _scrollOperation;
    /// <summary>
    /// Starts true so the first moment both model and canvas are available triggers a text refresh;
    /// UpdateLanguageBindingTextsAsync clears it when it begins.
    /// </summary>
    private bool _refreshLanguageTexts = true;
    private readonly SelectionMonitor _selectionMonitor;
    private ScreenUndoCommandFactory _undoCommandFactory = null!;
    public Guid ScreenUniqueId { get; private set; }

    public IParentContainerViewModel? ParentContainerViewModel { get; set; }

    /// <summary>
    /// Must run before OnInitialize because the screen service is created with this id.
    /// </summary>
    public void SetScreenUniqueId(Guid screenUniqueId)
    {
        ScreenUniqueId = screenUniqueId;
    }

    /// <summary>
    /// Always false, so no object-modified event is treated as affecting this view.
    /// </summary>
    public override bool IsViewImpactedByChange(ObjectModifiedEventArgs objectModifiedEventArgs)
    {
        return false;
    }

    /// <summary>
    /// Notes changes in the model that may not be captured from property change notifications.
    /// </summary>
    public void NotifyChanges()
    {
        foreach (var model in ScreenCanvas.Children.EnumerateSelfAndDescendants().Where(x => x.IsSystem))
        {
            model.InvalidateArrange();
        }
    }

    /// <summary>
    /// Ignores expiry events for other keys. The expired flag is set first, so a view that is
    /// inactive now reloads on its next activation, when OnActivate calls InitializeScreenAsync.
    /// </summary>
    private async void OnScreenExpired(CacheEntryExpiredEvent e)
    {
        if (!Equals(e.Key, ScreenUniqueId))
        {
            return;
        }

        // Mark as expired, so activation refreshes in-memory data.
        _isExpired = true;

        // Only refresh in-memory data for active views to optimize performance, inactive views will refresh their data when they are active again.
        if (!IsActive)
        {
            return;
        }

        // The reload and the selection update run on the application dispatcher; a false result
        // means the screen is gone or the store is closed, so selection is left as is.
        await Application.Current.Dispatcher.InvokeAsync(async () =>
        {
            // In initialize screen is not initialized yet, do not refresh.
            if (!await InitializeScreenAsync().ConfigureAwait(true))
            {
                return;
            }

            UpdateSelection();
        });
    }

    /// <summary>
    /// Returns true once a model is in place. Returns false when the screen no longer exists, in
    /// which case the document is removed, or when loading fails while the store is closed. Other
    /// failures are rethrown while the store is open.
    /// </summary>
    private async Task<bool> InitializeScreenAsync()
    {
        // Initialize already completed (or initializing), no need to refresh screenModel.
        if (!_isExpired && ScreenModel is not null)
        {
            return true;
        }

        // Reset expiration flag.
        _isExpired = false;

        PropertyObject screenModel;

        try
        {
            // Opening with ForEdit asks the service for an editable copy of the screen.
            screenModel = await ScreenService.GetScreenAsync(new ScreenOpenOptions { ForEdit = true }).ConfigureAwait(true);
        }
        catch (ObjectNotFoundException)
        {
            ScreenDesignScreenController.Instance.RemoveDocument(ScreenUniqueId);
            return false;
        }
        catch (Exception)
        {
            if (!IsStoreOpened())
            {
                return false;
            }

            throw;
        }

        // During initialization is already started, no need for second.
        if (screenModel == ScreenModel)
        {
            return true;
        }

        ScreenModel = screenModel;
        // RootContainer is derived from ScreenModel, so its change must be raised explicitly.
        OnPropertyChanged(nameof(RootContainer));

        // The current-screen event fires only when this view's canvas is the active one, so
        // background reloads do not switch listeners to another screen.
        if (ScreenCanvas is not null && ScreenDesignContext.Instance.GetActiveScreenCanvas() == ScreenCanvas)
        {
            ScreenDesignContext.Instance.RaiseCurrentScreenChanged();
        }

        if (_refreshLanguageTexts)
        {
            await UpdateLanguageBindingTextsAsync().ConfigureAwait(true);
        }

        return true;
    }

    /// <summary>
    /// Selection is pushed to the shared context only when this view has focus, so loading an
    /// unfocused document does not take over the property inspector.
    /// </summary>
    private async Task LoadScreenAsync()
    {
        var isInitialized = await InitializeScreenAsync().ConfigureAwait(true);
        if (!isInitialized)
        {
            return;
        }

        if (IsFocusedView)
        {
            UpdateSelection();
        }
    }

    public sealed override string? DisplayName => null;

    /// <summary>
    /// Order matters: the resource provider is set before the screen loads so resources resolve on
    /// first render, and ScreenService must exist before LoadScreenAsync uses it.
    /// </summary>
    protected override async void OnInitialize()
    {
        base.OnInitialize();

        ApplicableGlobalTools.Add(GlobalView.FixedResourcesExplorer);
        ApplicableGlobalTools.Add(GlobalView.ViewRenderController);

        // This is used to enable resources, otherwise they are shown as unresolved.
        DependencyProvider.SetResourceProvider(_resourceServiceFactory?.GetProvider(StoreInfo));

        ScreenService = _serviceClientFactory.GetInstance<IScreenService>(StoreInfo, ScreenUniqueId);
        await LoadScreenAsync().ConfigureAwait(true);
    }

    protected override void Dispose(bool disposing)
    {
        // Ends the cache-expiry subscription so expiry events stop reaching this instance.
        _eventToken?.Dispose();
        _eventToken = null;

        base.Dispose(disposing);
    }

    /// <summary>
    /// This is public and not meant for external use, there are some special cases like if this screen is not a current one
    /// but language change has been made. Best way to update texts is when this view is activated.
    /// </summary>
    public void UpdateLanguageBindingTexts()
    {
        _refreshLanguageTexts = true;
        // StoreInfo may not be initialized if we are in the loading screen.
        if (ScreenModel is null ||
            StoreInfo is null)
        {
            return;
        }

        if (_isLoaded)
        {
            UpdateLanguageBindingTextsAsync();
        }
    }

    /// <summary>
    /// Needs both the model and the canvas. The flag is cleared before the first await, so callers
    /// that check it do not start a second refresh while this one runs.
    /// </summary>
    private async Task UpdateLanguageBindingTextsAsync()
    {
        if (ScreenModel is null ||
            ScreenCanvas is null)
        {
            return;
        }

        _refreshLanguageTexts = false;

        // Index of every graphic object in the model by unique id; ToDictionary throws if two
        // objects share an id.
        var screenObjects = ScreenModel.EnumerateSelfAndAllChildren().OfType<GraphicObject>().ToDictionary(x => x.UniqueId);

        // Resolves a binding target id to the screen itself when the id matches it, and otherwise
        // to a canvas element or model object.
        Func<Guid, PropertyObject?> getTarget = targetId => ScreenModel.UniqueId == targetId
            ? ScreenModel
            : GetTargetFromCanvas(targetId);

        PropertyObject? GetTargetFromCanvas(Guid targetId)
        {
            // Uses the canvas lookup once the canvas has elements, so texts land on the live
            // models. An empty lookup falls back to the model index, as when the canvas is not yet
            // populated.
            if (ScreenCanvas.ElementLookup.Count != 0)
            {
                return ScreenCanvas.ElementLookup[targetId]?.Cast<GraphicVisualBase>().Model;
            }

            screenObjects.TryGetValue(targetId, out GraphicObject? screenObject);
            return screenObject;
        }
        
        // Only language bindings whose ScreenId equals this screen are updated.
        await LanguageBindingUpdateHelper.UpdateBindingLanguageTextsAsync(
            t => t.ScreenId == ScreenUniqueId,
            getTarget,
            _serviceClientFactory,
            StoreInfo).ConfigureAwait(true);

        // Update texts on content elements.
        await ScreenCanvas.ElementLookup.GetContentDisplays().Cast<ContentDisplayGraphicVisual>().ForEachAsync(
            contentDisplay => ContentElementLoader.UpdateLanguageBindingTextsAsync(
                contentDisplay,
                _serviceClientFactory,
                StoreInfo)).ConfigureAwait(true);
    }

    /// <summary>
    /// Called when view is loaded.
    /// </summary>
    internal void ViewLoaded()
    {
        _isLoaded = true;

        // Update language bindings in case language changed was made while screen was loading.
        if (_refreshLanguageTexts)
        {
            UpdateLanguageBindingTextsAsync();
        }

        ScreenCanvas.SelectionChanged -= OnSelectionChanged;
        ScreenCanvas.SelectionChanged += OnSelectionChanged;
        // The handler is registered with handledEventsToo set, so clicks that child controls
        // already handled still sync the selection.
        EditorControl.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnEditorMouseDown), true);
        AppContextProvider.CurrentContext.ReevaluateGlobalCommands();
    }

    /// <summary>
    /// Removes both handlers; the mouse handler is matched by its target method, so a new delegate
    /// instance is enough to remove it.
    /// </summary>
    internal void ViewUnLoaded()
    {
        _isLoaded = false;
        // If this is disposed and its UI elements are still in memory, remove the listener manually.
        ScreenCanvas.SelectionChanged -= OnSelectionChanged;
        EditorControl.RemoveHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(OnEditorMouseDown));
    }

    public override void OnUserActivatedNotification()
    {
        UpdateSelection();
    }

    private void OnEditorMouseDown(object sender, MouseButtonEventArgs e)
    {
        UpdateSelection();
    }

    /// <summary>
    /// The four sub-menu enablement properties depend on the canvas selection, so they are raised
    /// on every selection change.
    /// </summary>
    private void OnSelectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateSelection();

        OnPropertyChanged(nameof(IsAligningEnabled));
        OnPropertyChanged(nameof(IsOrderingEnabled));
        OnPropertyChanged(nameof(IsGroupingEnabled));
        OnPropertyChanged(nameof(IsRotationEnabled));
    }

    internal void ClearSelection()
    {
        ScreenCanvas!.SelectedItems.Clear();
    }

    /// <summary>
    /// Returns null when there is no canvas or nothing is selected. Only GraphicVisualBase items
    /// contribute, so the list can be shorter than the selection count.
    /// </summary>
    private IList<PropertyObject>? GetSelectedObjects()
    {
        if (ScreenCanvas is null || ScreenCanvas.SelectedItems.Count == 0)
        {
            return null;
        }

        // copies data to a new list so any change in canvas selection does not effect the returned selected objects
        var selectedObjects = new List<PropertyObject>(ScreenCanvas.SelectedItems.Count);
        selectedObjects.AddRange(ScreenCanvas.SelectedItems.OfType<GraphicVisualBase>().Select(x => x.Model));

        return selectedObjects;
    }

    /// <summary>
    /// Skipped while a SelectionMonitor scope is open, because closing the last scope calls this
    /// again. With no model, the shared selection is cleared.
    /// </summary>
    private void UpdateSelection(ViewNavigationTrigger? viewNavigationTrigger = null)
    {
        if (_selectionMonitor.IsBusy)
        {
            return;
        }

        if (ScreenModel is null)
        {
            AppContextProvider.SelectionContext.Clear();
            return;
        }

        // With nothing selected on the canvas, the screen model itself becomes the selection, so
        // its properties show in the inspector.
        var selectedObjects = GetSelectedObjects() ?? new[] { ScreenModel };

        // The shared context is updated only when it is empty, when the objects differ in content
        // or order (SequenceEqual is order-sensitive), or when the property to navigate to
        // changed; this avoids repeated reselection on every click.
        if (AppContextProvider.SelectionContext.SelectedObjects.Count == 0 ||
            !selectedObjects.SequenceEqual(AppContextProvider.SelectionContext.SelectedObjects) ||
            AppContextProvider.SelectionContext.PropertyFullNameToNavigate != _propertyNameToNavigate)
        {
            SetAsActiveViewModel();
            AppContextProvider.SelectionContext.Select(PrepareSelectedObjectArgs(selectedObjects, viewNavigationTrigger));
        }
    }

    /// <summary>
    /// Only a ScreenDesignContainerViewModel parent is told to become active; other parents are
    /// left alone.
    /// </summary>
    private void SetAsActiveViewModel()
    {
        if (ParentContainerViewModel is ScreenDesignContainerViewModel containerViewModel)
        {
            containerViewModel.SetAsActiveViewModel();
        }
    }

    /// <summary>
    /// Does nothing while the store is closed. InitializeScreenAsync reloads only when the model is
    /// missing or marked expired, and selection is pushed only for the focused view.
    /// </summary>
    protected override async void OnActivate()
    {
        base.OnActivate();
        if (!IsStoreOpened())
        {
            return;
        }

        var isInitialized = await InitializeScreenAsync().ConfigureAwait(true);
        if (!isInitialized)
        {
            return;
        }

        // If screenModel is already initialized, does not reinitialize, but check selection anyway.
        if (IsFocusedView)
        {
            UpdateSelection();
        }
    }

    /// <summary>
    /// On close, the screen is saved with EndEdit only while the store is open. Then the model,
    /// service, canvas contents and opened-screen registration are released. The base call runs
    /// whether or not the document closes.
    /// </summary>
    protected override async void OnDeactivate(bool close)
    {
        if (close)
        {
            if (IsStoreOpened())
            {
                await ScreenService.SaveAsync(new ScreenSaveOptions { EndEdit = true }).ConfigureAwait(true);
            }

            ScreenModel = null;
            ScreenService = null;
            EditorControl.ScreenCanvas.Children.Clear();
            ScreenDesignContext.Instance.RemoveOpenedScreen(ScreenUniqueId);
        }

        base.OnDeactivate(close);
    }

    /// <summary>
    /// Builds the arguments for the shared selection context. An empty or null list only gets the
    /// navigation trigger.
    /// </summary>
    private SelectedObjectArgs PrepareSelectedObjectArgs(
        IList<PropertyObject>? selectedObjects,
        ViewNavigationTrigger? viewNavigationTrigger = null)
    {
        var selectedObjectArgs = new SelectedObjectArgs { SelectedObjects = selectedObjects, ScreenId = ScreenUniqueId, PropertyFullNameToNavigate = _propertyNameToNavigate };

        // if no object has been selected
        if (selectedObjects is null || selectedObjects.Count <= 0)
        {
            SetTriggerToShowProperties(viewNavigationTrigger, selectedObjectArgs);

            return selectedObjectArgs;
        }

        // if root is not the selected element, we dont want to show NAME property in editable mode.
        // Name property of Group and Root should not be editable
        foreach (var propertyObject in selectedObjects.OfType<GraphicObject>())
        {
            // A single object with non-editable properties blanks the whole selection and returns
            // at once, without setting the navigation trigger.
            if (!propertyObject.ArePropertiesEditable)
            {
                selectedObjectArgs.SelectedObjects = null;
                return selectedObjectArgs;
            }

            // System objects and the root container keep their name read-only; one such object
            // makes the name read-only for the whole multi-selection.
            if (propertyObject.IsSystem || ReferenceEquals(propertyObject, RootContainer))
            {
                selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable = false;
            }

            // From the layer browser, selecting an invisible non-system object makes it visible
            // when its parent graphic object is visible, so the selected object can be seen.
            if (viewNavigationTrigger is ViewNavigationTrigger.LayerBrowser &&
                !propertyObject.IsSystem &&
                !propertyObject.IsVisible               // If child selected in layer browser is invisible we need to set its parent visible to make child visible
                && propertyObject.Parent is GraphicObject parentObject &&
                parentObject.IsVisible)
            {
                propertyObject.IsVisible = true;
            }

            // Once the name is read-only the loop stops, so objects after this one are not checked
            // for editability or visibility.
            if (selectedObjectArgs.PropertyDisplayOptions.IsNamePropertyEditable == false)
            {
                // Name property is already found, no need for more checks.
                break;
            }
        }

        SetTriggerToShowProperties(viewNavigationTrigger, selectedObjectArgs);

        return selectedObjectArgs;
    }

    /// <summary>
    /// With no trigger the args keep their default trigger.
    /// </summary>
    private static void SetTriggerToShowProperties(ViewNavigationTrigger? viewNavigationTrigger, SelectedObjectArgs selectedObjectArgs)
    {
        if (viewNavigationTrigger.HasValue)
        {
            selectedObjectArgs.TriggerToShowProperties = viewNavigationTrigger.Value;
        }
    }

    #region V3 Commands

    /// <summary>
    /// Delegates to the routed Delete command targeted at the editor control, so command bindings
    /// on the editor decide.
    /// </summary>
    public override bool CanDelete()
    {
        return ScreenEditorCommands.Delete.CanExecute(null, EditorControl);
    }

    /// <summary>
    /// The undoable action goes to the routed command as its parameter; the work is synchronous, so
    /// a completed task is returned.
    /// </summary>
    public override Task Delete(UndoableAction undoableAction, CancellationToken cancellationToken = default)
    {
        ScreenEditorCommands.Delete.Execute(undoableAction, EditorControl);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Copy needs a canvas, a non-empty selection, only movable graphic items, and no selection of
    /// the root element; for example, selecting the root together with a button returns false.
    /// </summary>
    public override bool CanCopy()
    {
        if (ScreenCanvas == null)
        {
            return false;
        }

        if (!ScreenCanvas.SelectedItems.Any())
        {
            return false;
        }

        if (ScreenCanvas.SelectedItems.OfType<GraphicVisualBase>().Any(static x => !x.IsMovable))
        {
            return false;
        }

        return ScreenCanvas.RootElement is null || !ScreenCanvas.GetIsSelected(ScreenCanvas.RootElement);
    }

    /// <summary>
    /// Records the ids of the selected items plus every local and global variable binding of the
    /// selected models and their descendants, skipping undefined bindings, so pasting can recreate
    /// the variables.
    /// </summary>
    public override async Task<BackupData?> Copy(UndoableAction undoableAction, CancellationToken cancellationToken = default)
    {
        var bkpData = new GraphicObjectBackupData(
            StoreInfo,
            ScreenUniqueId,
            ScreenCanvas.SelectedItems.Select(static x => x.Id).ToList());

        var localBindings = new List<BindingValue>();
        var globalBindings = new List<BindingValue>();
        IContainerElement? parentContainer = null;

        ScreenCanvas.SelectedItems.OfType<GraphicVisualBase>().ForEach(x =>
        {
            // The parent of the first selected graphic item, or the root when it has none, becomes
            // the source parent stored in metadata; the parents of later items are not consulted.
            parentContainer ??= x.GetParent() ?? ScreenCanvas.RootElement;

            var propertyToCopy = x.Model.EnumerateSelfAndAllChildren()
                .SelectMany(propObject => propObject.EnumerateAllBoundProperties().Select(y => y.BindingValue)).
                ToList();

            if (!propertyToCopy.Any())
            {
                //source is static object
                return;
            }

            localBindings.AddRange(propertyToCopy.Where(static y => y.BindingType == BindingType.LocalVariable && !y.IsUndefined));

            globalBindings.AddRange(propertyToCopy.Where(static y => y.BindingType == BindingType.Variable && !y.IsUndefined));
        });

        // Without a graphic source parent the copy produces no clipboard data.
        if (parentContainer is not GraphicVisualBase)
        {
            return null;
        }

        // Each copy gets a fresh CopiedDataId, so pasting the same copy repeatedly continues the
        // paste offsets while a new copy starts them over.
        bkpData.Metadata = new Dictionary<string, string>
        {
            { CopiedDataId, Guid.NewGuid().ToString() },
            { CopiedParentType, parentContainer.Type },
            { CopiedParentId, ((GraphicVisualBase)parentContainer).Model.UniqueId.ToString() }
        };

        var backUps = await CopyPasteWithBindingHelper.CreateManifoldBackupData(bkpData, localBindings, globalBindings, _variableService, _localVariableService, cancellationToken).
            ConfigureAwait(true);
        // Marks group copies so CanPaste can refuse them in containers without absolute
        // positioning.
        if (ScreenCanvas.SelectedItems.OfType<ContainerGraphicVisual>().Any(static x => x.IsGroupObject))
        {
            bkpData.Metadata["IsGroupObject"] = true.ToString();
        }

        return new ManifoldBackupData(bkpData, backUps);
    }

    /// <summary>
    /// Yields the element and then all its descendants depth-first in pre-order, for example A, B,
    /// C for A containing B containing C.
    /// </summary>
    public static IEnumerable<GraphicVisualBase> Flatten(GraphicVisualBase graphicObject)
    {
        yield return graphicObject;

        if (graphicObject is not ContainerGraphicVisual container)
        {
            yield break;
        }

        foreach (var childGraphicObject in container.Children.OfType<GraphicVisualBase>())
        {
            yield return childGraphicObject;

            // Skip(1) drops the child itself, which the recursive call yields first and which was
            // already yielded above.
            foreach (var subChildGraphicObject in Flatten(childGraphicObject).Skip(1))
            {
                yield return subChildGraphicObject;
            }
        }
    }

    /// <summary>
    /// Pasting needs graphic-object data and a target container, resolved from the current
    /// selection, that lets users add children. Group data is refused when the target lacks
    /// absolute positioning.
    /// </summary>
    public override bool CanPaste(ClipboardInfo? clipboardInfo)
    {
        if (clipboardInfo?.ClipboardData is null || clipboardInfo.ClipboardData.ObjectType != ObjectType.GraphicObject)
        {
            return false;
        }

        var container = GetContainerToPaste();
        if (container is null || !container.CanUserAddChildren)
        {
            return false;
        }

        // Prevent cut-paste operation for a group object since absolute positioning is not supported inside grid containers.
        if (clipboardInfo.ClipboardData.Metadata != null &&
            clipboardInfo.ClipboardData.Metadata.ContainsKey("IsGroupObject") &&
            !container.DoesSupportAbsolutionPositioning())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Always allows paste to proceed.
    /// </summary>
    public override bool BeforePaste(ClipboardInfo? clipboardInfo)
    {
        return true;
    }

    /// <summary>
    /// Reads the clipboard folder, deserializes the objects with new ids, names and positions, then
    /// reads the separate clipboard files for local variables, global variables and variable
    /// folders.
    /// </summary>
    public override async Task Paste(ClipboardInfo? clipboardInfo, CancellationToken cancellationToken = default)
    {
        if (clipboardInfo is null)
        {
            return;
        }

        // The resource file sits next to the clipboard file; a path without a directory part
        // throws.
        var clipboardFolderPath = Path.GetDirectoryName(clipboardInfo.ClipboardFilePath) ?? throw new InvalidOperationException();
        var resourceFilePath = Path.Combine(clipboardFolderPath, GraphicObjectBackupData.ResourceValueFilePath);

        var localVariablesInfo = new LocalVariableCopyPasteInfo();
        var variableCopyPasteInfo = new VariableCopyPasteInfo();
        var folderCopyPasteInfo = new FolderCopyPasteInfo();

        var graphicObjects = await DeserializeGraphicalObjectToPaste(
            clipboardInfo.ClipboardFilePath,
            resourceFilePath,
            clipboardFolderPath,
            clipboardInfo.ClipboardData.Metadata,
            cancellationToken).ConfigureAwait(true);

        foreach (var (key, value) in clipboardInfo.ManifoldClipboardFilePaths)
        {
            switch (key)
            {
                case ObjectType.LocalVariable:
                    localVariablesInfo = await CopyPasteWithBindingHelper.GetLocalVariableToCreate(value, _propertyObjectSerializer, _localVariableService, cancellationToken).ConfigureAwait(true);
                    break;

                case ObjectType.Variable:
                    variableCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableToCreate(value, _propertyObjectSerializer, _variableService, cancellationToken).ConfigureAwait(true);
                    break;

                case ObjectType.VariableFolder:
                    folderCopyPasteInfo = await CopyPasteWithBindingHelper.GetVariableFolderToCreate(value, _propertyObjectSerializer, _variableService, cancellationToken).ConfigureAwait(true);
                    break;
            }
        }

        var container = GetContainerToPaste();
        // Variables that live in folders are merged with folder data, and their names join the
        // other variable names listed in the dialog.
        var duplicateFolderVariables = CopyPasteWithBindingHelper.UpdateFolderAndVariableToCreate(variableCopyPasteInfo.VariablesWithFolder, folderCopyPasteInfo.NewFoldersToCreate, folderCopyPasteInfo.ExistingFolderMapping);
        variableCopyPasteInfo.Variables.AddRange(duplicateFolderVariables.FolderVariables);
        var variableNames = variableCopyPasteInfo.Names.Union(duplicateFolderVariables.VariablesNamesToAdd).Union(localVariablesInfo.Names);

        // The dialog appears only when there are local variables, global variables or new folders
        // to create; otherwise the objects are pasted straight away.
        var showDialog = localVariablesInfo.LocalVariables?.Any() == true ||
                         variableCopyPasteInfo.Variables?.Any() == true ||
                         folderCopyPasteInfo.NewFoldersToCreate.Any();

        if (showDialog)
        {
            var copyPasteBindingsDailogContext = new CopyPasteBindingsDialogManager().ShowDialog(variableNames) as CopyPasteBindingsDailogContext;

            // Closing or cancelling the dialog aborts the whole paste.
            if (copyPasteBindingsDailogContext is null ||
                copyPasteBindingsDailogContext.DialogResult != true)
            {
                return;
            }

            // With bindings chosen, references to renamed folders are rewritten in the objects and
            // variables. Objects and variables are then added in one DuplicateCommand, inside the
            // application-limit handling.
            if (copyPasteBindingsDailogContext.PasteWithBindings)
            {
                CopyPasteWithBindingHelper.UpdateBindings(folderCopyPasteInfo.RenamedFolderNames, graphicObjects);
                if (localVariablesInfo.LocalVariables?.Any() == true)
                {
                    CopyPasteWithBindingHelper.UpdateBindings(folderCopyPasteInfo.RenamedFolderNames, localVariablesInfo.LocalVariables);
                }

                if (variableCopyPasteInfo.Variables?.Any() == true)
                {
                    CopyPasteWithBindingHelper.UpdateBindings(folderCopyPasteInfo.RenamedFolderNames, variableCopyPasteInfo.Variables);
                }

                await LocalVariableHelper.HandleApplicationLimitAsync(async () =>
                {
                    return await AppContextProvider.CurrentContext.AddToUndoStack(CreateDuplicateCommand(graphicObjects, container, variableCopyPasteInfo.Variables, localVariablesInfo.LocalVariables, folderCopyPasteInfo.NewFoldersToCreate, UndoableAction.Paste)).ConfigureAwait(true);
                }).ConfigureAwait(true);
                return;
            }
        }

        // Reached without a dialog or when bindings were declined; only the graphic objects are
        // added, as one undoable paste.
        await AppContextProvider.CurrentContext.AddToUndoStack(new Commands.AddWithBackupCommand(ScreenUniqueId, container.Id, graphicObjects, UndoableAction.Paste, isBodyOnly: false)).ConfigureAwait(true);
    }

    /// <summary>
    /// Deserializes the pasted objects and restores their saved order from the clipboard index map.
    /// Ids missing from the map sort last (int.MaxValue), and OrderBy keeps their relative order.
    /// Resource values and paste placement are then applied.
    /// </summary>
    private async Task<IList<GraphicObject>> DeserializeGraphicalObjectToPaste(string graphicObjectFilePath, string resourceFilePath, string clipboardFolderPath, Dictionary<string, string>? metadata, CancellationToken cancellationToken)
    {
        Dictionary<Guid, List<PropertyFileNameMap>>? resourcesInfo = null;
        if (File.Exists(resourceFilePath))
        {
            resourcesInfo = Serializer.DeserializeFromFile<Dictionary<Guid, List<PropertyFileNameMap>>>(resourceFilePath);
        }

        var graphicObjects = await _propertyObjectSerializer.DeserializeAllNonBlockingAsync<GraphicObject>(graphicObjectFilePath).ToListAsync(cancellationToken).ConfigureAwait(true);
        var indexMapDictionary = UndoHelper.GetIndexValueFromFile(clipboardFolderPath);
        var orderedObjects = indexMapDictionary.Count == 0
            ? graphicObjects
            : graphicObjects.OrderBy(m => indexMapDictionary.TryGetValue(m.UniqueId, out var index) ? index : int.MaxValue).ToList();

        if (resourcesInfo is not null)
        {
            UpdateResourceValue(orderedObjects, resourcesInfo, clipboardFolderPath);
        }

        UpdateGraphicObjectForPasteAsync(orderedObjects, metadata);
        return orderedObjects;
    }

    /// <summary>
    /// For each object and descendant that has an entry, each listed property becomes a
    /// ResourceFileNameMap pointing into the clipboard's resource folder, keeping the previous
    /// display value.
    /// </summary>
    private static void UpdateResourceValue(IList<GraphicObject> graphicObjects, Dictionary<Guid, List<PropertyFileNameMap>> resourcesInfo, string clipboardFolderPath)
    {
        graphicObjects.SelectMany(graphicObject => graphicObject.EnumerateSelfAndAllChildren()).ForEach(propertyObject =>
        {
            if (!resourcesInfo.TryGetValue(propertyObject.UniqueId, out var fileNameMaps))
            {
                return;
            }

            foreach (var fileNameMap in fileNameMaps)
            {
                var resourceValue = (ResourceValue?)propertyObject.GetValue(fileNameMap.PropertyFullName);
                propertyObject.SetValue(fileNameMap.PropertyFullName, new ResourceFileNameMap(Path.Combine(clipboardFolderPath, GraphicObjectBackupData.ResourceValueFolder, fileNameMap.FileName), resourceValue?.DisplayValue));
            }
        });
    }

    /// <summary>
    /// Leaves the objects completely unchanged, including their ids and names, when the target
    /// cannot take children, metadata is missing, or any of the three metadata keys is absent or
    /// not a valid Guid.
    /// </summary>
    private void UpdateGraphicObjectForPasteAsync(IList<GraphicObject> graphicObjects, Dictionary<string, string>? metadata)
    {
        var container = GetContainerToPaste();
        if (container is null || !container.CanUserAddChildren)
        {
            return;
        }

        if (metadata == null)
        {
            return;
        }

        if (!metadata.TryGetValue(CopiedDataId, out var copiedDataId) ||
            copiedDataId.TryParseToGuidFromDbString(out var copiedDataGuid) is false)
        {
            return;
        }

        if (!metadata.TryGetValue(CopiedParentType, out var clipboardParentType))
        {
            return;
        }

        if (!metadata.TryGetValue(CopiedParentId, out var clipboardParentId) ||
            clipboardParentId.TryParseToGuidFromDbString(out var clipboardParentGuid) is false)
        {
            return;
        }

        // Source and target layouts are classified separately, because moving between grid and
        // canvas containers resets the coordinates of the other layout.
        var isSourceGridTypeParent = clipboardParentType.DoesSupportRowColumnPositioning();
        var isSourceCanvasTypeParent = clipboardParentType.DoesSupportAbsolutionPositioning();
        var isTargetGridTypeParent = container.DoesSupportRowColumnPositioning();
        var isTargetCanvasTypeParent = container.DoesSupportAbsolutionPositioning();

        var targetParentId = ((GraphicVisualBase)container).Model.UniqueId;
        // Must run before the anchor is chosen, because a new CopiedDataId clears
        // _minPositionObjectId.
        SetPasteLocationInfo(copiedDataGuid, targetParentId);

        var nameGenerator = GetNameGenerator(ScreenCanvas);
        var (rowCount, columnCount) = GetContainerRowAndColumns(container);

        // The anchor is computed once per clipboard data: the smallest grid cell for grid targets,
        // otherwise the smallest Top plus Left.
        _minPositionObjectId ??= isTargetGridTypeParent
                ? GetGraphicObjectIdWithMinimumGridPosition(graphicObjects)
                : GetGraphicObjectIdWithMinimumTopLeftPosition(graphicObjects);

        // On the first paste within the same screen, the original anchor's id is recorded under
        // its source parent. The original object then counts as occupying its slot when pasting
        // back into the same container.
        if (ShouldAddToSourceContainer(clipboardParentGuid))
        {
            AddToCopiedIds(clipboardParentGuid, _minPositionObjectId.Value);
        }

        var minGraphicObject = graphicObjects.First(x => x.UniqueId == _minPositionObjectId);
        // Runs before the loop so the counter can drop to the first free slot before positions are
        // assigned.
        UpdatePasteCounter(container.Model, minGraphicObject, isTargetGridTypeParent, rowCount);

        graphicObjects.ForEach(x =>
        {
            // Gives every pasted object and its descendants new ids. Names are reused when still
            // free.
            SetNewIdAndName(nameGenerator, x, reuseNames: true);

            if (isTargetGridTypeParent)
            {
                SetGridLocationProperties(x, isSourceGridTypeParent, rowCount, columnCount);
            }

            if (isTargetCanvasTypeParent)
            {
                SetCanvasLocationProperties(x, isSourceCanvasTypeParent, _pasteCounter * DefaultPastePositionOffset);
            }
        });

        // The anchor's new id, assigned by SetNewIdAndName, is recorded for the target so later
        // pastes treat this copy as occupying its slot.
        AddToCopiedIds(targetParentId, minGraphicObject.UniqueId);
    }

    /// <summary>
    /// True only when the source parent belongs to this screen and nothing has yet been recorded
    /// for it.
    /// </summary>
    private bool ShouldAddToSourceContainer(Guid sourceParentId)
    {
        return IsPasteInSameScreen(sourceParentId) && (!_copiedIds.TryGetValue(sourceParentId, out var hashSet) || hashSet.Count == 0);
    }

    /// <summary>
    /// Matches the root container and its direct children only, so deeper source parents count as
    /// another screen.
    /// </summary>
    private bool IsPasteInSameScreen(Guid sourceParentId)
    {
        return RootContainer!.UniqueId == sourceParentId || RootContainer.Children.Any(x => x.UniqueId == sourceParentId);
    }

    /// <summary>
    /// Example: new clipboard data clears state and gives counter 1. Pasting again into the same
    /// parent gives 2. Switching to a parent with three recorded ids gives 3. A parent with no
    /// record gives 1.
    /// </summary>
    private void SetPasteLocationInfo(Guid copiedDataId, Guid targetParentId)
    {
        if (copiedDataId != _lastPastCopiedDataId)
        {
            _lastPasteParentId = null;
            _minPositionObjectId = null;
            _copiedIds.Clear();
        }

        _lastPastCopiedDataId = copiedDataId;

        if (_lastPasteParentId is null)
        {
            _pasteCounter = 1;
        }
        else if (_lastPasteParentId is not null && _lastPasteParentId == targetParentId)
        {
            _pasteCounter++;
        }
        else
        {
            var found = _copiedIds.TryGetValue(targetParentId, out var hashSet);
            _pasteCounter = found ? hashSet!.Count : 1;
        }

        // Ensures the target has a set, so UpdatePasteCounter finds it on this paste.
        if (!_copiedIds.ContainsKey(targetParentId))
        {
            _copiedIds.Add(targetParentId, new HashSet<Guid>());
        }

        _lastPasteParentId = targetParentId;
    }

    private void AddToCopiedIds(Guid containerId, Guid graphicObjectId)
    {
        if (_copiedIds.TryGetValue(containerId, out var hashSet))
        {
            hashSet.Add(graphicObjectId);
        }
        else
        {
            _copiedIds.Add(containerId, new HashSet<Guid>
            {
                graphicObjectId
            });
        }
    }

    /// <summary>
    /// Expects at least one object, because index 0 is read unconditionally. Column is compared
    /// first and row breaks ties, so (row 3, column 0) beats (row 0, column 1).
    /// </summary>
    private static Guid GetGraphicObjectIdWithMinimumGridPosition(IList<GraphicObject> graphicObjects)
    {
        var minGraphicObject = graphicObjects[0];
        var minRowValue = GetValueOrBindingFallbackValue(minGraphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row)));
        var minColumnValue = GetValueOrBindingFallbackValue(minGraphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column)));

        for (var i = 1; i < graphicObjects.Count; i++)
        {
            var element = graphicObjects[i];
            var rowValue = GetValueOrBindingFallbackValue(element.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row)));
            var columnValue = GetValueOrBindingFallbackValue(element.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column)));

            if (columnValue < minColumnValue || (columnValue == minColumnValue && rowValue < minRowValue))
            {
                minGraphicObject = element;
                minRowValue = rowValue;
                minColumnValue = columnValue;
            }
        }

        return minGraphicObject.UniqueId;
    }

    /// <summary>
    /// Ranks by Top plus Left, and on ties keeps the earlier object. For example, (top 5, left 20)
    /// gives 25 and loses to (top 10, left 10), which gives 20.
    /// </summary>
    private static Guid GetGraphicObjectIdWithMinimumTopLeftPosition(IList<GraphicObject> graphicObjects)
    {
        var minGraphicObject = graphicObjects[0];
        var minTopLeftValue = GetValueOrBindingFallbackValue(minGraphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top))) + GetValueOrBindingFallbackValue(minGraphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left)));

        for (var i = 1; i < graphicObjects.Count; i++)
        {
            var element = graphicObjects[i];
            var minTopLeftValueForElement = GetValueOrBindingFallbackValue(element.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top))) + GetValueOrBindingFallbackValue(element.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left)));

            if (minTopLeftValueForElement < minTopLeftValue)
            {
                minTopLeftValue = minTopLeftValueForElement;
                minGraphicObject = element;
            }
        }

        return minGraphicObject.UniqueId;
    }

    /// <summary>
    /// Objects from a grid keep their own cell, moved forward by the counter. Others start from
    /// cell (0,0) moved by the counter, with spans reset to 1. Top and Left are zeroed in both
    /// cases.
    /// </summary>
    private void SetGridLocationProperties(GraphicObject graphicObject, bool isSourceGridTypeParent, int rowCount, int columnCount)
    {
        if (isSourceGridTypeParent)
        {
            (var targetRow, var targetColumn) = GetNextRowAndColumnForPaste(
                rowCount,
                columnCount,
                graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row)),
                graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column)),
                _pasteCounter);

            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row), targetRow);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column), targetColumn);
        }
        else
        {
            (var targetRow, var targetColumn) = GetNextRowAndColumnForPaste(rowCount, columnCount, 0, 0, _pasteCounter);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row), targetRow);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column), targetColumn);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.RowSpan), 1);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.ColumnSpan), 1);
        }

        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top), 0);
        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left), 0);
    }

    /// <summary>
    /// Objects from a canvas have the offset applied through UpdateLocationProperty; others get the
    /// offset set as an absolute Top and Left. Grid cell properties are reset to (0,0) with spans
    /// of 1.
    /// </summary>
    private static void SetCanvasLocationProperties(GraphicObject graphicObject, bool isSourceCanvasTypeParent, int newPosition)
    {
        if (isSourceCanvasTypeParent)
        {
            graphicObject.UpdateLocationProperty(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left), newPosition);
            graphicObject.UpdateLocationProperty(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top), newPosition);
        }
        else
        {
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top), newPosition);
            graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left), newPosition);
        }

        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row), 0);
        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column), 0);
        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.RowSpan), 1);
        graphicObject.SetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.ColumnSpan), 1);
    }

    /// <summary>
    /// Adjusts the counter only when ids have already been recorded for the target container.
    /// </summary>
    private void UpdatePasteCounter(PropertyObject container, GraphicObject graphicObject, bool isTargetGridTypeParent, int maxRow)
    {
        if (_copiedIds.TryGetValue(container.UniqueId, out var idsToCheck))
        {
            if (isTargetGridTypeParent)
            {
                UpdatePasteCounterForGrid(container, graphicObject, maxRow, idsToCheck);
            }
            else
            {
                UpdatePasteCounterForCanvas(container, graphicObject, idsToCheck);
            }
        }
    }

    /// <summary>
    /// Checks the anchor position shifted by 0, 10, 20 and so on, up to the counter. The first step
    /// with no recorded copy becomes the new counter. Example: counter 3, copies at steps 0 and 1
    /// but none at step 2, so the counter becomes 2. When every step is occupied, the counter is
    /// unchanged.
    /// </summary>
    private void UpdatePasteCounterForCanvas(PropertyObject container, GraphicObject graphicObject, HashSet<Guid> idsToCheck)
    {
        var topValue = GetValueOrBindingFallbackValue(graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top)));
        var leftValue = GetValueOrBindingFallbackValue(graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left)));

        for (var i = 0; i < _pasteCounter; i++)
        {
            var positionOffset = i * DefaultPastePositionOffset;
            if (!DoesCopyExistInNextPosition(
                    container.Children,
                    nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Top),
                    nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Left),
                    topValue + positionOffset,
                    leftValue + positionOffset,
                    idsToCheck))
            {
                UpdatePasteCounterAndCopiedIds(idsToCheck, container.UniqueId, i);
                break;
            }
        }
    }

    /// <summary>
    /// Walks cells from the anchor down the column and wraps to the next column at maxRow. With 3
    /// rows and the anchor at (2,0) occupied, the next cell tested is (0,1). The first free step
    /// becomes the counter.
    /// </summary>
    private void UpdatePasteCounterForGrid(PropertyObject container, GraphicObject graphicObject, int maxRow, HashSet<Guid> idsToCheck)
    {
        var rowValue = GetValueOrBindingFallbackValue(graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row)));
        var columnValue = GetValueOrBindingFallbackValue(graphicObject.GetValue(nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column)));

        for (var i = 0; i < _pasteCounter; i++)
        {
            if (DoesCopyExistInNextPosition(container.Children, nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Row), nameof(GraphicObject.Location) + '.' + nameof(PositionProperty.Column), rowValue, columnValue, idsToCheck))
            {
                rowValue++;
                if (rowValue >= maxRow)
                {
                    rowValue = 0;
                    columnValue++;
                }

                continue;
            }

            UpdatePasteCounterAndCopiedIds(idsToCheck, container.UniqueId, i);
            break;
        }
    }

    /// <summary>
    /// A child blocks a slot only when both coordinates match and its id was recorded by this
    /// view's pastes, so unrelated objects in that slot are ignored.
    /// </summary>
    private static bool DoesCopyExistInNextPosition(IList<PropertyObject> children, string firstPositionPropertyName, string secondPositionPropertyName, int firstPositionValue, int secondPositionValue, HashSet<Guid> ids)
    {
        return children.Any(x => GetValueOrBindingFallbackValue(x.GetValue(firstPositionPropertyName)) == firstPositionValue &&
                                 GetValueOrBindingFallbackValue(x.GetValue(secondPositionPropertyName)) == secondPositionValue &&
                                 ids.Contains(x.UniqueId));
    }

    /// <summary>
    /// Null becomes 0 and a binding yields its fallback value; the cast expects a boxed int and
    /// throws for any other value.
    /// </summary>
    private static int GetValueOrBindingFallbackValue(object? value)
    {
        if (value is null)
        {
            return 0;
        }

        return value is BindingValue bindingValue ? (int)bindingValue.FallbackValue! : (int)value;
    }

    /// <summary>
    /// Sets the counter to the first free step and keeps only count ids from the container's
    /// recorded set.
    /// </summary>
    private void UpdatePasteCounterAndCopiedIds(IEnumerable<Guid> idsToCheck, Guid containerId, int count)
    {
        _pasteCounter = count;
        _copiedIds[containerId] = idsToCheck.Take(count).ToHashSet();
    }

    /// <summary>
    /// Computes the target cell. A BindingValue keeps its binding with only its fallback changed in
    /// place, and a plain value is replaced by the new int.
    /// </summary>
    private static (object newRow, object newColumn) GetNextRowAndColumnForPaste(int maxRow, int maxColumn, object copiedRowValue, object copiedColumnValue, int pasteCount)
    {
        var copiedRow = GetValueOrBindingFallbackValue(copiedRowValue);
        var copiedColumn = GetValueOrBindingFallbackValue(copiedColumnValue);

        (var newRow, var newColumn) = GetRowAndColumnNumber(copiedRow, copiedColumn, maxRow, maxColumn, pasteCount);

        if (copiedRowValue is BindingValue bindingValueRow)
        {
            bindingValueRow.FallbackValue = newRow;
        }
        else
        {
            copiedRowValue = newRow;
        }

        if (copiedColumnValue is BindingValue bindingValueColumn)
        {
            bindingValueColumn.FallbackValue = newColumn;
        }
        else
        {
            copiedColumnValue = newColumn;
        }

        return (copiedRowValue, copiedColumnValue);
    }

    /// <summary>
    /// Cells are numbered column by column as column times maxRow plus row, then advanced by
    /// pasteCount and clamped to the last cell. With 3 rows and 2 columns, (row 1, column 0) with
    /// pasteCount 2 gives 3, which is cell (0,1). With pasteCount 10 it clamps to 5, which is
    /// (2,1).
    /// </summary>
    private static (int row, int column) GetRowAndColumnNumber(int currentRowValue, int currentColumnValue, int maxRow, int maxColumn, int pasteCount)
    {
        // A source cell outside the target grid maps straight to the last cell. A grid with zero
        // rows or columns always lands here and gives -1 coordinates.
        if (currentRowValue >= maxRow || currentColumnValue >= maxColumn)
        {
            return (maxRow - 1, maxColumn - 1);
        }

        var rowCount = currentRowValue % maxRow;
        var newPosition = (Math.Min(currentColumnValue, maxColumn - 1) * maxRow) + rowCount + pasteCount;
        var calculationMax = (maxColumn * maxRow) - 1;
        var position = Math.Min(newPosition, calculationMax);

        return (position % maxRow, position / maxRow);
    }

    /// <summary>
    /// Bundles objects, variables and folders into one DuplicateCommand, so undo removes all of
    /// them together.
    /// </summary>
    private DuplicateCommand CreateDuplicateCommand(
        IList<GraphicObject> graphicObjects,
        ContainerGraphicVisual container,
        IList<Variable>? newGlobalVariables,
        IList<LocalVariable>? newLocalVariables,
        IList<VariableFolder> variableFolders,
        UndoableAction actionType)
    {
        return new DuplicateCommand(StoreInfo, ScreenUniqueId, container.Id, graphicObjects, newGlobalVariables, newLocalVariables, variableFolders, actionType);
    }

    /// <summary>
    /// Selects the body objects with the specified collection, clears the previous selection if any.
    /// </summary>
    /// <param name="objectIds">The body object ids.</param>
    /// <exception cref="ArgumentNullException">items</exception>
    public void SelectObjects(ICollection<Guid> objectIds)
    {
        if (objectIds == null)
        {
            throw new ArgumentNullException(nameof(objectIds));
        }

        if (ScreenCanvas is null)
        {
            return;
        }

        var elements = objectIds.Select(id => ScreenCanvas.ElementLookup[id]).Where(e => e != null).ToList();

        ScreenCanvas.SelectedItems.SelectOnly(elements!);
    }

    private void SetSelectedItems(IList<IElement?> elements)
    {
        ScreenCanvas!.SelectedItems.SelectOnly(elements);
    }

    /// <summary>
    /// Counts the Rows and Columns list properties of the container model; containers without them
    /// give 0.
    /// </summary>
    private static (int row, int columns) GetContainerRowAndColumns(ContainerGraphicVisual container)
    {
        return (
                (((GraphicVisualBase)container).Model.GetValue(nameof(GridContainerObject.Rows)) as IListProperty)?.Count ?? 0,
                (((GraphicVisualBase)container).Model.GetValue(nameof(GridContainerObject.Columns)) as IListProperty)?.Count ?? 0);
    }

    /// <summary>
    /// A selected root or container becomes the paste target itself; any other selection pastes
    /// into its parent, or the root when it has none. Groups are climbed out of, so pastes never
    /// land directly inside a group.
    /// </summary>
    private ContainerGraphicVisual? GetContainerToPaste()
    {
        var selectedElement = ScreenCanvas!.SelectedItems.FirstOrDefault();

        IContainerElement? currentContainer = selectedElement switch
        {
            _ when selectedElement == ScreenCanvas.RootElement => ScreenCanvas.RootElement,
            ContainerGraphicVisual container => container,
            _ => selectedElement?.GetParent() ?? ScreenCanvas.RootElement
        };

        while (currentContainer is GroupGraphicVisual)
        {
            currentContainer = currentContainer.GetParent();
        }

        currentContainer ??= ScreenCanvas.RootElement;
        return currentContainer.As<ContainerGraphicVisual>();
    }

    /// <summary>
    /// Used as the duplicate target: the nearest non-group container above the first selected item,
    /// or else the first top-level container on the canvas.
    /// </summary>
    private ContainerGraphicVisual? GetParentContainer()
    {
        if (ScreenCanvas?.SelectedItems?.Count > 0 &&
            ScreenCanvas.SelectedItems[0] is GraphicVisualBase graphicVisualBase)
        {
            var parentContainer = graphicVisualBase.EnumerateAncestors().FirstOrDefault(x => x is ContainerGraphicVisual { IsGroupObject: false }) as ContainerGraphicVisual;
            if (parentContainer != null)
            {
                return parentContainer;
            }
        }

        return ScreenCanvas?.Children.OfType<ContainerGraphicVisual>().FirstOrDefault();
    }

    /// <summary>
    ///  Assigns a new id and name to a property object and all its nested descendants (if any).
    /// </summary>
    /// <param name="nameGenerator"></param>
    /// <param name="propertyObject"></param>
    /// <param name="reuseNames">
    ///  If a new name is needed this parameter id used to decide on the base to be used when a name is not present in the <paramref name="propertyObject"/>.
    /// If <see langword="true"/> we use the name of the incoming <paramref name="propertyObject"/> as the base. If <see langword="false"/> we use the prefix value.
    /// </param>
    internal static void SetNewIdAndName(UniqueNameGenerator nameGenerator, PropertyObject propertyObject, bool reuseNames = false)
    {
        // Every object gets a new id. A name is kept only when reuseNames is set, the name is
        // non-empty and it is not already used.
        propertyObject.UniqueId = Guid.NewGuid();

        if (!reuseNames || string.IsNullOrEmpty(propertyObject.Name) || nameGenerator.UsedNames.Contains(propertyObject.Name))
        {
            var namePrefix = GetPrefix(propertyObject);
            // Ordinary objects always get an indexed name. Clip art and UI elements whose name
            // equals the prefix exactly get the generator's plain next name, so their original
            // naming is kept.
            if (propertyObject.SubType != "ClipArt" &&
                propertyObject.Type != ObjectType.UserInterfaceElement)
            {
                propertyObject.Name = nameGenerator.GetNextName(propertyObject.Name, namePrefix, AddOperationOption.AlwaysAddIndex);
            }
            else
            {
                propertyObject.Name = propertyObject.Name!.Equals(namePrefix, StringComparison.Ordinal) ? nameGenerator.GetNextName(namePrefix) : nameGenerator.GetNextName(propertyObject.Name, namePrefix, AddOperationOption.AlwaysAddIndex);
            }
        }

        // Registering each name means later siblings in the same paste cannot take it.
        nameGenerator.AddUsedName(propertyObject.Name);

        //PropertyObect nested child items are removed form the provider as a descendant would be able to belong to two parents.
        //Must be re added further down the line for maintaining the parent child relationship
        var children = propertyObject.Children.ToList();
        propertyObject.Children.Clear();
        children.ForEach(x =>
        {
            SetNewIdAndName(nameGenerator, x, reuseNames);
            propertyObject.Children.Add(x);
        });
    }

    /// <summary>
    /// An empty name falls back to the subtype, or for clip art the image file name, with '-'
    /// replaced by '_'. Other objects use the text part of their name.
    /// </summary>
    private static string? GetPrefix(PropertyObject propertyObject)
    {
        var clipArtPreset = propertyObject.SubType == "ClipArt";
        var fallBackPrefix = clipArtPreset ? GetSubTypeForClipArt(propertyObject) : propertyObject.SubType;

        if (string.IsNullOrEmpty(propertyObject.Name))
        {
            return fallBackPrefix?.Replace('-', '_');
        }

        if (!clipArtPreset && propertyObject.Type != ObjectType.UserInterfaceElement)
        {
            return propertyObject.Name!.TextPart();
        }

        // Clip arts has dynamic names within a same view, and it is essential that they retain their original names.
        if (fallBackPrefix != null && propertyObject.Name!.StartsWith(fallBackPrefix, StringComparison.OrdinalIgnoreCase))
        {
            return propertyObject.Name.Length != fallBackPrefix.Length ? propertyObject.Name.TextPart(fallBackPrefix.Length) : fallBackPrefix;
        }

        return propertyObject.Name!.TextPart();
    }

    /// <summary>
    /// Reads the image path from a plain string, a file resource or a resource value, and takes its
    /// file name without extension, so "icons/arrow.svg" gives "arrow". With no path, the subtype
    /// is used.
    /// </summary>
    private static string? GetSubTypeForClipArt(PropertyObject propertyObject)
    {
        var imagePath = propertyObject.GetValue("ImagePath") switch
        {
            string asString => asString,
            ResourceFileNameMap asFileResource => asFileResource.UserFilePath,
            ResourceValue asResource => asResource.DisplayValue,
            _ => null
        };

        return !string.IsNullOrEmpty(imagePath) ? Path.GetFileNameWithoutExtension(imagePath) : propertyObject.SubType;
    }

    /// <summary>
    /// Seeds the generator with the names of the root model and all its descendants, so new names
    /// never clash with names already on the screen.
    /// </summary>
    internal static UniqueNameGenerator GetNameGenerator(ScreenCanvas screenCanvas)
    {
        if (screenCanvas is null)
        {
            throw new ArgumentNullException(nameof(screenCanvas));
        }

        var nameGenerator = new UniqueNameGenerator();

        if (screenCanvas.RootElement is GraphicVisualBase rootElement)
        {
            nameGenerator.SetUsedNames(rootElement.Model.EnumerateSelfAndAllChildren().Select(static x => x.Name).ToHashSet());
        }

        return nameGenerator;
    }

    #endregion V3 Commands

    #region V2 Commands

    /// <summary>
    /// Value patches become set-value commands; list count changes and list item removals use the
    /// undo factory. Any other patch type yields a null command.
    /// </summary>
    protected override Task<UndoCommand?> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams)
    {
        if (patchParams == null)
        {
            throw new ArgumentNullException(nameof(patchParams));
        }

        if (patchParams is ApplyPatchParams setValueParams)
        {
            return SetValueAsync(setValueParams);
        }

        UndoCommand? undoCommand = null;

        if (patchParams is ApplyListCountPatchParams listCountChangedParams)
        {
            undoCommand = _undoCommandFactory.ChangeCountCommand(listCountChangedParams);
        }
        else if (patchParams is RemoveListItemPatchParams removeListItemParams)
        {
            undoCommand = _undoCommandFactory.RemoveAtCommand(removeListItemParams);
        }

        return Task.FromResult(undoCommand);
    }

    /// <summary>
    /// The type of the first object decides the path. Graphic objects go through the undo factory.
    /// Anything else is handled as a screen-level value, using only the first object and its new
    /// value.
    /// </summary>
    private Task<UndoCommand?> SetValueAsync(ApplyPatchParams setValueParams)
    {
        if (setValueParams.Objects[0].Type == ObjectType.GraphicObject)
        {
            return _undoCommandFactory.SetValueCommandAsync(setValueParams);
        }

        var screenExplorerSetValueArgs = new ScreenExplorerSetValueArgs
        {
            PropertyObject = setValueParams.Objects[0],
            PropertyFullName = setValueParams.PropertyFullName,
            Value = setValueParams.UndoRedoValueSet.NewValues.GetValue(setValueParams.Objects[0].UniqueId),
            Service = _serviceClientFactory.GetInstance<IScreenDesignService>(),
            ServiceClientFactory = _serviceClientFactory,
            PatchFactory = PatchFactory,
            BindingService = _serviceClientFactory.GetInstance<IBindingService>(StoreInfo),
            ResourceProviderService = _serviceClientFactory.GetInstance<IResourceProviderFactory>().GetProvider(StoreInfo),
            StoreInfo = StoreInfo,
        };

        return Task.FromResult(ScreenDesignExplorerItemViewModel.SetScreenValue(screenExplorerSetValueArgs));
    }

    protected override Task<IList<PropertyObject>?> GetPropertyObjectsOverrideAsync([NotNull] IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
    {
        if (objectInfo == null)
        {
            throw new ArgumentNullException(nameof(objectInfo));
        }

        return GetPropertyObjectsCoreAsync(objectInfo, cancellationToken);
    }

    /// <summary>
    /// Groups requests by type. Graphic objects are fetched by id. Screen, content and master
    /// screen requests add the whole screen once per group. Other types are ignored.
    /// </summary>
    private async Task<IList<PropertyObject>?> GetPropertyObjectsCoreAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken)
    {
        var result = new List<PropertyObject>();

        foreach (var objectGroup in objectInfo.GroupBy(o => o.Type))
        {
            var uniqueIds = objectGroup.Select(g => g.UniqueId).ToList();

            switch (objectGroup.Key)
            {
                case ObjectType.GraphicObject:

                    result.AddRange((await ScreenService.GetPropertyObjectsAsync(uniqueIds, cancellationToken).ConfigureAwait(true)).Values);
                    break;

                case ObjectType.Screen:
                case ObjectType.Content:
                case ObjectType.MasterScreen:

                    result.Add(await ScreenService.GetScreenAsync(cancellationToken).ConfigureAwait(true));
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Counts model objects whose id is in the list and compares that with the list length, so
    /// repeated ids in the list make the result false. Non-graphic types always count as existing.
    /// </summary>
    protected override async Task<bool> DoesObjectsExistOverrideAsync(ObjectType objectType, IList<Guid> ids)
    {
        if (objectType == ObjectType.GraphicObject)
        {
            var screenObject = await ScreenService.GetScreenAsync(CancellationToken.None).ConfigureAwait(true);
            return (screenObject?.EnumerateSelfAndAllChildren().Count(x => ids.Contains(x.UniqueId)) ?? 0) == ids.Count;
        }

        return true;
    }

    public override IPropertyEditorProvider GetPropertyEditorProvider()
    {
        return PropertyEditorProvider.Default<ScreenDesignPropertyEditorProvider>();
    }

    #endregion V2 Commands

    #region Navigation

    /// <summary>
    /// Only graphic objects are navigated to, and the property name comes from the first one.
    /// Selection happens now if the canvas can resolve the ids; otherwise they stay pending.
    /// </summary>
    public Task InitializeViewAsync(ExplorerItemBase? selectedExplorerItem, [NotNull] NavigateToViewEventArgs arg, bool selectionRequired)
    {
        if (arg == null)
        {
            throw new ArgumentNullException(nameof(arg));
        }

        // There can only be screen object at a time, so ignore other objects if present.
        var objectIdentifier = arg.ObjectsToNavigate.FirstOrDefault(static x => x.ObjectType == ObjectType.GraphicObject);
        if (objectIdentifier is null)
        {
            return Task.CompletedTask;
        }

        _elementToSelect = arg.ObjectsToNavigate.Where(static x => x.ObjectType == ObjectType.GraphicObject).Select(static x => x.UniqueId).ToList();
        _propertyNameToNavigate = objectIdentifier.PropertyFullName;

        PerformPendingSelection();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Pending ids that resolve to no element are dropped. If none resolve, the pending state is
    /// kept for a later call.
    /// </summary>
    internal void PerformPendingSelection()
    {
        if (!_elementToSelect.Any() || ScreenCanvas is null)
        {
            return;
        }

        var elements = _elementToSelect.Select(e => ScreenCanvas.ElementLookup[e]).Where(e => e is not null).ToList();

        if (!elements.Any())
        {
            return;
        }

        // Select the elements
        SetSelectedItems(elements);
        // Runs before the navigate property is cleared, so the property inspector receives it in
        // the selection args.
        UpdateSelection();

        // Bring the first selected item into view
        BringSelectedObjectInToView();

        // Clean up
        _elementToSelect = Array.Empty<Guid>();
        _propertyNameToNavigate = null;
    }

    /// <summary>
    /// Aborts a still-pending earlier scroll. The selection is re-read when the queued work runs,
    /// because it may change before the application goes idle.
    /// </summary>
    private void BringSelectedObjectInToView()
    {
        var selectedItem = ScreenCanvas.SelectedItems.FirstOrDefault();
        if (selectedItem is null || selectedItem == ScreenCanvas.RootElement)
        {
            return;
        }
        if (_scrollOperation?.Status == DispatcherOperationStatus.Pending)
        {
            _scrollOperation?.Abort();
        }

        _scrollOperation = Application.Current.Dispatcher.InvokeAsync(() =>
        {
            // If not focused , return
            if (!IsFocusedView)
            {
                return;
            }

            selectedItem = ScreenCanvas.SelectedItems.FirstOrDefault();
            if (selectedItem is null || selectedItem == ScreenCanvas.RootElement)
            {
                return;
            }

            // Scroll into view - requires the zoom pan controller to be in view, so we queue at ApplicationIdle, to allow laying out to complete
            ScreenCanvas.ZoomPanController.ScrollIntoView(selectedItem);
        }, DispatcherPriority.ApplicationIdle);
    }

    #endregion Navigation

    #region IDuplicate implementation

    /// <summary>
    /// Returns true if the UI functionality to duplicatd an object should be shown for this module
    /// and can duplicate.
    /// </summary>
    /// <returns>
    /// True if the UI functionality to duplicate applies for this module. Otherwise false.
    /// </returns>
    public bool CanDuplicate()
    {
        return CanCopy() && !HasAnyGroupItemSelected();
    }

    private bool HasAnyGroupItemSelected()
    {
        return ScreenCanvas!.SelectedItems.OfType<GraphicVisualBase>().Any(x => x.Parent is IContainerElement { IsGroupObject: true });
    }

    /// <summary>
    /// Opens a duplication dialog for adding additional copies of the selected item.
    /// </summary>
    /// <param name="cancellationToken">The propagated notification that operations should be canceled.</param>
    /// <returns>
    /// The task object representing the asynchronous operation.
    /// </returns>
    public async Task Duplicate(CancellationToken cancellationToken = default)
    {
        if (!await CanContinueDuplicateAsync(cancellationToken).ConfigureAwait(true))
        {
            return;
        }

        await new DuplicateDialogManager().ShowDuplicateDialog(
            DuplicateHelper.GetDialogOption(),
            GetDuplicatePageViews(),
            () => CreateDuplicateContextAsync(cancellationToken),
            OnDuplicateOk).ConfigureAwait(true);
    }

    /// <summary>
    /// Nothing is added when the context holds no objects. Mouse-based spacing first asks for a
    /// placement, and cancelling that returns before the progress bar starts.
    /// </summary>
    private async Task OnDuplicateOk(VariableDuplicateContext context)
    {
        if (context.ObjectsToAdd is not { Count: > 0 })
        {
            return;
        }

        if (context.ObjectPositionInfo.SpacingSelectionType == BRASANO.MiviTia.Defines.SpacingSelection.ByMouse)
        {
            if (!await ShowDuplicateAdornerAsync(context).ConfigureAwait(true))
            {
                return;
            }
        }

        try
        {
            StartDuplicateProgressBar();
            var graphicObjects = new List<GraphicObject>();
            var variables = new List<Variable>();
            var localVariables = new List<LocalVariable>();
            // Splits the objects to add into graphic objects, local variables and global
            // variables; objects of any other type are dropped.
            context.ObjectsToAdd.ForEach(o =>
            {
                switch (o)
                {
                    case GraphicObject screenObject:
                        graphicObjects.Add(screenObject);
                        break;
                    case LocalVariable localVariable:
                        localVariables.Add(localVariable);
                        break;
                    case Variable globalVariable:
                        variables.Add(globalVariable);
                        break;
                }
            });
            var container = GetParentContainer();

            // Check for local and global variable limits
            if (!DuplicateBaseHelper.ValidateLimits(UiServiceProvider, context.Limits, localVariables, variables))
            {
                return;
            }

            // The scope closes at the end of the try block, before finally, so the selection is
            // committed once after the command instead of on each intermediate change.
            using var _ = BeginSelectionChange(); // Suppress selection updates until command completes.
            await AppContextProvider.CurrentContext.AddToUndoStack(new DuplicateCommand(StoreInfo, ScreenUniqueId, container!.Id, graphicObjects, variables, localVariables, null, UndoableAction.Duplicate)).ConfigureAwait(true);
        }
        catch (ApplicationLimitExceededException error)
        {
            SetMessageDialogForException(error);
            return;
        }
        finally
        {
            ApplicationService.ProgressService.EndProgress();
        }
    }

    /// <summary>
    /// The variable limit key uses the project module and keeps its own message key; any other key
    /// shows the local variable limit message.
    /// </summary>
    private void SetMessageDialogForException(ApplicationLimitExceededException ex)
    {
        var module = ex.Key == "APPLICATION_LIMIT_VARIABLE" ? "Bellero.Project.Localization" : "Bellero.Main.Localization";
        var key = ex.Key == "APPLICATION_LIMIT_VARIABLE" ? "APPLICATION_LIMIT_VARIABLE" : "MSG_LOCAL_VAR_LIMIT_EXCEEDED_MESSAGE";
        ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(_applicationService.MessageDialogService, key, ex.MaxCount, module);
    }

    private async Task<bool> CanContinueDuplicateAsync(CancellationToken cancellationToken)
    {
        if (DuplicateHelper.IsSelectedItemsExceedGraphicObjectDuplicateMaxLimit(ApplicationService, ScreenCanvas!.SelectedItems.Count))
        {
            return false;
        }

        return !await DuplicateHelper.IsSelectedItemsHasValidationErrorAsync(
                ApplicationService,
                _validationDataProvider,
                StoreInfo,
                ScreenCanvas.SelectedItems.Select(static x => x.Id).ToList(),
                cancellationToken).ConfigureAwait(true);
    }

    /// <summary>
    /// Converts the canvas-space selection to screen space by adding the screen offset and scaling
    /// by zoom; for example, X 100 with ScreenX 20 at zoom 2 gives 240.
    /// </summary>
    private Task<bool> ShowDuplicateAdornerAsync(VariableDuplicateContext context)
    {
        var task = new TaskCompletionSource<bool>();
        var objectRect = ScreenCanvas!.SelectedArea;
        var scale = ScreenCanvas.ZoomPanController.Zoom;
        var objectRectWithZoom = new Rect(
            (objectRect.X * scale) + (ScreenCanvas.ScreenX * scale),
            (objectRect.Y * scale) + (ScreenCanvas.ScreenY * scale),
            objectRect.Width * scale,
            objectRect.Height * scale);
        var duplicateAdorner = new RubberBandAdorner(ScreenCanvas);
        duplicateAdorner.PlacementCompleted += OnPlacementCompleted;
        duplicateAdorner.ShowAdorner(objectRectWithZoom, context.ObjectPositionInfo);
        return task.Task;

        // Unsubscribes itself, converts the chosen spacing back to canvas units (50 at zoom 2
        // gives 25), and completes the task with whether placement finished.
        void OnPlacementCompleted(object? sender, bool isCompleted)
        {
            duplicateAdorner.PlacementCompleted -= OnPlacementCompleted;
            if (isCompleted)
            {
                context.ObjectPositionInfo.XDirectionSpacing = (int)(context.ObjectPositionInfo.XDirectionSpacing / scale);
                context.ObjectPositionInfo.YDirectionSpacing = (int)(context.ObjectPositionInfo.YDirectionSpacing / scale);
                context.UpdateGraphicObjectPositions();
            }

            task.SetResult(isCompleted);
        }
    }

    /// <summary>
    /// The progress bar is indeterminate and can be closed by the user.
    /// </summary>
    private void StartDuplicateProgressBar()
    {
        var loadingMsg = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "TXT_DUPLICATE");
        var qualifier = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "TXT_DUPLICATE_PROGRESS");
        ApplicationService.ProgressService.StartProgress(loadingMsg, qualifier, indeterminate: true, canClose: true, showClose: true);
    }

    /// <summary>
    /// The dialog shows its pages in this order.
    /// </summary>
    private static IList<ViewCompositionKey> GetDuplicatePageViews()
    {
        return new List<ViewCompositionKey>
        {
            ScreenDesignScreenController.DuplicateGraphicObjectStartViewCompositionKey,
            ScreenDesignScreenController.DuplicateGraphicObjectBindingCompositionKey,
            ScreenDesignScreenController.GraphicObjectDuplicateErrorViewCompositionKey,
            ScreenDesignScreenController.GraphicObjectDuplicateDeviceAddressViewCompositionKey,
            ScreenDesignScreenController.GraphicObjectDuplicateSummaryViewCompositionKey,
        };
    }

    /// <summary>
    /// Limits are loaded before the context is created, and the context is initialized before the
    /// dialog uses it.
    /// </summary>
    private async Task<VariableDuplicateContext> CreateDuplicateContextAsync(CancellationToken cancellationToken = default)
    {
        var limits = await DuplicateBaseHelper.GetDuplicateLimits(_serviceClientFactory, StoreInfo, ScreenUniqueId, cancellationToken).ConfigureAwait(true);
        var context = new VariableDuplicateContext(StoreInfo, ScreenUniqueId, null, ScreenCanvas!, GetParentContainer()) { Limits = limits };
        await context.InitializeAsync(_serviceClientFactory).ConfigureAwait(true);
        return context;
    }

    #endregion IDuplicate implementation

    public override bool IsObjectHandled(PropertyObject currentObject)
    {
        return IsCurrentScreenObject(currentObject);
    }

    /// <summary>
    /// Walks up the parents. Returns true when an ancestor has the current model's id. Returns
    /// false at the first object that is not a screen-type object or at a parentless object with no
    /// match.
    /// </summary>
    private bool IsCurrentScreenObject(PropertyObject propertyObject)
    {
        while (true)
        {
            if (!(propertyObject is GraphicObject or Screen or Content or MasterScreen))
            {
                return false;
            }

            if (ScreenModel?.UniqueId == propertyObject.UniqueId)
            {
                return true;
            }

            if (propertyObject.Parent is null)
            {
                return false;
            }

            propertyObject = propertyObject.Parent;
        }
    }

    #region Sub menu commands

    ///<inheritdoc />
    public bool IsAligningEnabled
    {
        get
        {
            if (ScreenCanvas!.SelectedItems.Count < MinimumNoOfElementsForAlignment ||

                // Should not be enabled when any of the selected elements are immovable
                ScreenCanvas.SelectedItems.ImmovableObjectCount > 0)
            {
                return false;
            }

            // Sub menu commands should not support elements inside a grid panel.
            var parentElement = ScreenCanvas.SelectedItems[0].GetParent();
            return parentElement is null || parentElement!.IsElementPositioningAbsolute;
        }
    }

    /// <summary>
    /// Needs a container parent with more than one child and at least one child left unselected.
    /// For example, two of three children selected gives true, all three gives false.
    /// </summary>
    public bool IsOrderingEnabled
    {
        get
        {
            if (ScreenCanvas == null)
            {
                return false;
            }

            var selectedItems = ScreenCanvas.SelectedItems;

            if (selectedItems.Count == 0)
            {
                return false;
            }

            if (ScreenCanvas.SelectedItems[0].GetParent() is not ContainerGraphicVisual parent)
            {
                return false;
            }

            return selectedItems.Count >= 1 && parent.Children.Count > 1 && selectedItems.Count < parent.Children.Count &&
                   selectedItems.ImmovableObjectCount == 0;
        }
    }

    public bool IsGroupingEnabled => CanGroupSelectedItems() || CanUnGroupSelectedItems();

    /// <summary>
    /// Needs at least two items, no non-group container among them, and one shared parent. A
    /// container parent must support absolute positioning.
    /// </summary>
    private bool CanGroupSelectedItems()
    {
        var selectedItems = ScreenCanvas?.SelectedItems;
        if (selectedItems is null || selectedItems.Count < 2)
        {
            return false;
        }

        IContainerElement? parent = null;
        for (var i = 0; i < selectedItems.Count; i++)
        {
            if (selectedItems[i] is ContainerGraphicVisual and not GroupGraphicVisual)
            {
                return false;
            }

            if (parent == null)
            {
                parent = selectedItems[0].GetParent();
                if (parent is ContainerGraphicVisual parentContainer && !parentContainer.DoesSupportAbsolutionPositioning())
                {
                    return false;
                }
            }

            if (i != 0 && !Equals(parent, selectedItems[i].GetParent()))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Ungrouping is offered only when exactly one group is selected.
    /// </summary>
    private bool CanUnGroupSelectedItems()
    {
        return ScreenCanvas!.SelectedItems.Count == 1 && ScreenCanvas.SelectedItems[0] is IContainerElement { IsGroupObject: true };
    }

    /// <summary>
    /// Rotation needs a selection with no immovable items.
    /// </summary>
    public bool IsRotationEnabled
    {
        get
        {
            return ScreenCanvas!.SelectedItems.Count > 0 && ScreenCanvas.SelectedItems.ImmovableObjectCount <= 0;
        }
    }

    #endregion Sub menu commands

    #region Selection Monitor

    /// <summary>
    /// Counts nested scopes. The same instance is returned for every scope, so IsBusy stays true
    /// until every scope is disposed, and only the last disposal calls UpdateSelection.
    /// </summary>
    private sealed class SelectionMonitor : IDisposable
    {
        private readonly ScreenViewModel _viewModel;
        private int _selectionCount;

        public bool IsBusy => _selectionCount > 0;

        public SelectionMonitor(ScreenViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Enter() => _selectionCount++;

        public void Dispose()
        {
            _selectionCount--;
            if (_selectionCount is 0)
            {
                _viewModel.UpdateSelection(); // commit pending selection changes.
            }
        }
    }

    /// <summary>
    /// Each call must be paired with disposing the returned object; an unpaired call leaves
    /// selection updates suppressed.
    /// </summary>
    private IDisposable BeginSelectionChange()
    {
        _selectionMonitor.Enter();
        return _selectionMonitor;
    }

    #endregion Selection Monitor
}
