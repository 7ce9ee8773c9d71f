using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.ScreenDesign;
using Bellero.Core.ViewManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Helpers;
using BelleRo.ScreenDesigner.Core.Contracts;
using BelleRo.ScreenDesigner.Core.Editor;
using BelleRo.ScreenDesigner.Core.Extensions;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Modules.ScreenDesign.ViewModels.Commands;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using Domain.Core.Scripting;
using Domain.Core.TargetManagement;
using BRASANO.Core.Contracts;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	public class ScreenDesignContext : BindableBase, IScreenDesignContext
	{
		/// <summary>
		/// The singleton instance.
		/// </summary>
		public static ScreenDesignContext Instance { get; } = new ScreenDesignContext();

		/// <inheritdoc />
		public event EventHandler CurrentScreenChanged;

		/// <inheritdoc />
		public event EventHandler CurrentViewChanged;

		private ScreenDesignComponent _currentView;

		/// <summary>
		/// Gets the current view.
		/// </summary>
		public ScreenDesignComponent CurrentView
		{
			get => _currentView;
			private set
			{
				// Nothing further is raised when the value is unchanged. That keeps
				// UpdateCurrentView, which runs on every active-content change, from flooding
				// listeners.
				if (!SetProperty(ref _currentView, value))
				{
					return;
				}

				CurrentViewChanged?.Invoke(this, EventArgs.Empty);
				OnPropertyChanged(nameof(IsScreenView));
				OnPropertyChanged(nameof(ScriptEditorType));
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current view is in the Screen mode.
		/// </summary>
		public bool IsScreenView => _currentView == ScreenDesignComponent.Screen;

		private ScriptEditorType _scriptEditorType;

		/// <summary>
		/// Gets the type of the active script editor.
		/// </summary>
		public ScriptEditorType ScriptEditorType
		{
			get => _scriptEditorType;
			private set
			{
				// This uses a manual comparison rather than SetProperty, so no PropertyChanged is
				// raised for ScriptEditorType here. Only CurrentViewChanged signals the switch.
				if (Equals(_scriptEditorType, value))
				{
					return;
				}

				_scriptEditorType = value;
				CurrentViewChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private bool _initialized;
		private ContentElementLoader _contentLoader;

		private readonly IAppEnvService _appEnvService;
		private readonly IViewManager _viewManager;

		private readonly Dictionary<Guid, ScreenEditorControl> _screenEditors = new Dictionary<Guid, ScreenEditorControl>();
		private readonly ConcurrentDictionary<Guid, TaskCompletionSource<ScreenEditorControl>> _loadScreenTasks = new ConcurrentDictionary<Guid, TaskCompletionSource<ScreenEditorControl>>();
		private readonly ConcurrentDictionary<Guid, TaskCompletionSource<BlockEditorContext>> _loadBlockEditorTasks = new ConcurrentDictionary<Guid, TaskCompletionSource<BlockEditorContext>>();
		private readonly object _lock = new object();
		/// <summary>
		/// Invalidations and theme resets are coalesced through this invoker, which runs them at
		/// ContextIdle priority after a delay of 100. A burst of change events therefore triggers
		/// only a single repaint.
		/// </summary>
		private readonly DelayedMethodInvoker _invalidateInvoker = new DelayedMethodInvoker(100, DispatcherPriority.ContextIdle);
		private ScreenEditorControl _activeScreenEditor;

		private ScreenDesignContext()
		{
			_appEnvService = UIServiceProvider.Instance.GetDomainService<IAppEnvService>();
			UIServiceProvider.Instance.Resolve<IEventManager>().Subscribe<ActiveContentChangedEventArgs>(UpdateCurrentView);
			_viewManager = UIServiceProvider.Instance.Resolve<IViewManager>();
		}

		private void UpdateCurrentView(ActiveContentChangedEventArgs e)
		{
			UpdateCurrentView();
		}

		/// <summary>
		/// Updates the current view based on the ActiveContent.
		/// </summary>
		public void UpdateCurrentView()
		{
			if (_viewManager.Documents is null)
			{
				return;
			}

			var documents = _viewManager.Documents;
			var currentView = ScreenDesignComponent.None;
			var hasActiveView = false;
			ScreenViewModel activeScreenViewModel = null;
			ScreenViewModel firstScreenViewModel = null;

			// Only the first active container decides the result. Without an active one, the loop
			// leaves the values from the last container visited, so currentView and
			// firstScreenViewModel come from that last container.
			foreach (var vm in documents.Select(v => v.ViewModel).OfType<ScreenDesignContainerViewModel>())
			{
				currentView = vm.SelectedComponent;
				firstScreenViewModel = vm.ViewInfos.Select(viewInfo => viewInfo.ViewModel).OfType<ScreenViewModel>().FirstOrDefault();
				if (vm.IsActive)
				{
					hasActiveView = true;
					activeScreenViewModel = firstScreenViewModel;
					break;
				}
			}

			if (activeScreenViewModel is not null)
			{
				SetActiveScreenEditor(activeScreenViewModel.EditorControl);
			}
			else if (firstScreenViewModel is not null && _activeScreenEditor is null)
			{
				SetActiveScreenEditor(firstScreenViewModel.EditorControl);
			}
			else if (firstScreenViewModel is null)
			{
				SetActiveScreenEditor(null);
			}

			// CurrentView is overwritten only when a screen container is active, when nothing is
			// set yet, or when the new value is None. Otherwise a background container's component
			// does not replace the view the user last worked in.
			if (hasActiveView || CurrentView == ScreenDesignComponent.None || currentView == ScreenDesignComponent.None)
			{
				CurrentView = currentView;
			}
		}

		private void SetActiveScreenEditor(ScreenEditorControl editorControl)
		{
			// Only editors whose DataContext is a ScreenViewModel count as active. Any other
			// editor is treated as null, so GetActiveScreenEditor never returns one.
			if (editorControl?.DataContext is not ScreenViewModel)
			{
				editorControl = null;
			}

			if (ReferenceEquals(_activeScreenEditor, editorControl))
			{
				return;
			}

			_activeScreenEditor = editorControl;
			CurrentScreenChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises the <see cref="CurrentScreenChanged"/> event.
		/// </summary>
		public void RaiseCurrentScreenChanged()
		{
			CurrentScreenChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the current block editor context. May return null.
		/// </summary>
		public BlockEditorContext CurrentBlockEditorContext { get; private set; }

		/// <summary>
		/// Gets the current textscript editor context. May return null.
		/// </summary>
		public TextScriptEditorContext CurrentTextScriptEditorContext { get; private set; }

		/// <summary>
		/// Gets the current factory for creating property objects.
		/// </summary>
		public IPropertyObjectFactory PropertyObjectFactory { get; private set; }

		/// <summary>
		/// Gets the current service client factory.
		/// </summary>
		public IServiceClientFactory ServiceClientFactory { get; private set; }

		/// <summary>
		/// Gets the screen design service.
		/// </summary>
		public IScreenDesignService ScreenDesignService { get; private set; }

		/// <summary>
		/// Gets the target service.
		/// </summary>
		public ITargetService TargetService { get; private set; }

		/// <summary>
		/// Gets the event manager.
		/// </summary>
		public IEventManager EventManager { get; private set; }

		/// <summary>
		/// Gets the (X, Y) resolution of the current target.
		/// </summary>
		public (int ResolutionX, int ResolutionY) CurrentTargetResolution { get; private set; }

		/// <summary>
		/// Initializes the context.
		/// </summary>
		public void Initialize([NotNull] IUIServiceProvider uiServiceProvider)
		{
			if (uiServiceProvider is null)
			{
				throw new ArgumentNullException(nameof(uiServiceProvider));
			}

			// Initialize is idempotent. A second call, even with a different provider, is ignored
			// and the services from the first call stay in place.
			if (_initialized)
			{
				return;
			}

			_initialized = true;

			ServiceClientFactory = uiServiceProvider.Resolve<IServiceClientFactory>();

			var domainProvider = uiServiceProvider.Resolve<IDomainServiceProvider>();

			ScreenDesignService = domainProvider.GetService<IScreenDesignService>();
			PropertyObjectFactory = domainProvider.GetService<IPropertyObjectFactory>();
			TargetService = domainProvider.GetService<ITargetService>();
			_contentLoader = domainProvider.CreateInstance<ContentElementLoader>(ServiceClientFactory);

			EditorCommands.CommandTargetProvider = new CommandTargetProvider();

			DependencyProvider.SetBrushConverter(domainProvider.GetService<IBrushValueConverter>());
			DependencyProvider.SetThemeService(domainProvider.GetService<IThemeService>());
			DependencyProvider.SetContentElementLoader(_contentLoader);

			EventManager = domainProvider.GetService<IEventManager>();
			EventManager.Subscribe<ThemeChangedEventArgs>(OnThemeChanged);
			EventManager.Subscribe<ColorSetChangedEventArgs>(OnColorSetChanged);
			EventManager.Subscribe<ObjectModifiedEventArgs>(OnObjectsModified);
			EventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreated);

			// The handler is detached before being attached, so DependencyProvider never holds it
			// twice and one request causes one invalidation.
			DependencyProvider.RequestInvalidate -= OnRequestInvalidate;
			DependencyProvider.RequestInvalidate += OnRequestInvalidate;

			EventManager.Subscribe<SelectedLanguageChangedArgs>(OnLanguageTableChanged);
		}

		/// <summary>
		/// This is async void because it is an event handler, so an exception here is not returned
		/// to the publisher. The resolution is read before the font type.
		/// </summary>
		private async void OnProjectCreated(object obj)
		{
			await UpdateCurrentResolutionAsync();
			await UpdateFontTypeAsync();
		}

		private async Task UpdateFontTypeAsync()
		{
			var langService = ServiceClientFactory.GetInstance<ILanguageService>(GetStoreInfo());
			var defaultTableId = await langService.GetDefaultTableIdAsync();

			// A default table id of zero or less means there is none, and the font falls back to
			// FontType.Default.
			if (defaultTableId <= 0)
			{
				DependencyProvider.FontType = FontType.Default;
				return;
			}

			var languageTable = await langService.GetByFilterAsync<LanguageTable>(t => t.Id == defaultTableId).FirstOrDefaultAsync();
			DependencyProvider.FontType = languageTable?.FontType ?? FontType.Default;
		}

		private StoreInfo GetStoreInfo()
		{
			// Language lookups are scoped to the current project. If no project is open,
			// GetStoreInfo throws instead of querying an undefined store.
			if (_appEnvService?.CurrentProjectId == null)
			{
				throw new InvalidOperationException("project not initialized");
			}

			return new StoreInfo { StoreId = _appEnvService.CurrentProjectId.Value, StoreType = StoreType.Project };
		}

		private async void OnObjectsModified(ObjectModifiedEventArgs e)
		{
			await CheckForLanguageTypeChangeAsync(e);

			CheckAndUpdateLanguageTexts(e);

			// The resolution is fetched first, and then every open editor is resized on the UI
			// thread under the lock. This keeps the editor set from changing during the update.
			if (IsTargetResolutionChanged(e))
			{
				await UpdateCurrentResolutionAsync();
				Application.Current.Dispatcher.Invoke(
					() =>
					{
						lock (_lock)
						{
							_screenEditors.Values.DoForAll(SetOpenedScreenResolution);
							_contentLoader?.InvalidateAllContentDisplays();
						}
					});
			}

			// A change that touches only bitmaps needs no screen refresh, so processing stops
			// here. This happens after the resolution and language steps above have already run.
			if (e.ObjectTypes.All(o => o == ObjectType.Image))
			{
				return;
			}

			if (e.ScreenUniqueId != null)
			{
				_contentLoader?.NotifyChanges(e);

				// A screen's view model is refreshed only if nothing in the change was deleted.
				// This avoids notifying a screen whose model may be gone.
				if (e.ObjectTypes.Contains(ObjectType.Screen) && e.ChangeInfo.All(x => x.ChangeType != ChangeType.Delete))
				{
					Application.Current.Dispatcher.InvokeAsync(
						() =>
						{
							if (GetScreenCanvas(e.ScreenUniqueId.Value)?.DataContext is ScreenViewModel screenViewModel
								&& screenViewModel.ScreenModel?.Type == ObjectType.Screen)
							{
								screenViewModel.NotifyChanges();
							}
						}, DispatcherPriority.ContextIdle);
				}
			}

			if (e.ObjectTypes.Contains(ObjectType.ContentDisplay))
			{
				Application.Current.Dispatcher.InvokeAsync(
					() =>
					{
						GetAllOpenedScreens().Select(s => s.DataContext)
							.OfType<ScreenViewModel>()
							.Where(vm => vm.ScreenModel?.Type == ObjectType.Screen)
							.ForEach(vm => vm.NotifyChanges());
					},
					DispatcherPriority.ContextIdle);
			}
		}

		private Task CheckForLanguageTypeChangeAsync(ObjectModifiedEventArgs e)
		{
			return e.ObjectTypes.Contains(ObjectType.LanguageTable) ? UpdateFontTypeAsync() : Task.CompletedTask;
		}

		private void CheckAndUpdateLanguageTexts(ObjectModifiedEventArgs e)
		{
			if (e.ObjectTypes.Contains(ObjectType.ModuleInfo))
			{
				Application.Current.Dispatcher.InvokeAsync(UpdateLanguageBindingTexts);
			}
		}

		private static bool IsTargetResolutionChanged(ObjectModifiedEventArgs e)
		{
			if (e.ObjectTypes.Contains(ObjectType.Target))
			{
				var changes = e.ChangeInfo.GetChanges(ChangeType.Update);
				if (changes == null)
				{
					return false;
				}

				// Only an update to the property path "TargetInfo.Resolution" on a device target
				// counts as a resolution change.
				return changes.Any(p => p.PropertyFullNames.Contains("TargetInfo.Resolution"));
			}

			return false;
		}

		private async Task UpdateCurrentResolutionAsync()
		{
			var target = await TargetService.GetCurrentTargetAsync();
			var resolution = target.TargetDeviceInfo.Resolution;
			CurrentTargetResolution = (resolution.ResolutionX, resolution.ResolutionY);
		}

		private void SetOpenedScreenResolution(ScreenEditorControl screenEditor)
		{
			var graphicObject = (screenEditor.ScreenCanvas.RootElement as GraphicVisualBase)?.Model;
			if (graphicObject is not null)
			{
				// The root element's size follows the target only while Width or Height is still
				// at its default. An explicitly set size is kept as it is.
				if (graphicObject.GetProperty("Width")?.IsDefault() ?? false)
				{
					screenEditor.ScreenCanvas.RootElement["ActualWidth"] = CurrentTargetResolution.ResolutionX;
				}

				if (graphicObject.GetProperty("Height")?.IsDefault() ?? false)
				{
					screenEditor.ScreenCanvas.RootElement["ActualHeight"] = CurrentTargetResolution.ResolutionY;
				}
			}

			// The canvas screen size always follows the target resolution, even when the root
			// element keeps its own size.
			screenEditor.ScreenCanvas.ScreenWidth = CurrentTargetResolution.ResolutionX;
			screenEditor.ScreenCanvas.ScreenHeight = CurrentTargetResolution.ResolutionY;
		}

		private async void OnLanguageTableChanged(SelectedLanguageChangedArgs e)
		{
			// The font update and the binding-text refresh run together on the UI thread, in that
			// order, so the texts are rebuilt with the new font type.
			await Application.Current.Dispatcher.InvokeAsync(async () =>
				{
					await UpdateFontTypeAsync();
					UpdateLanguageBindingTexts();
				});
		}

		private void UpdateLanguageBindingTexts()
		{
			lock (_lock)
			{
				// The cast assumes that every registered editor's DataContext is a
				// ScreenViewModel. Any other DataContext throws here.
				_screenEditors.Values.DoForAll(editor => ((ScreenViewModel)editor.DataContext).UpdateLanguageBindingTexts());
			}
		}

		/// <summary>
		/// Creates a <see cref="ScreenEditorContext"/> for the specified screen id.
		/// The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		public ScreenEditorContext GetScreenEditorContext(Guid screenId)
		{
			var screenEditor = GetScreenEditor(screenId);
			return screenEditor is null ? null : new ScreenEditorContext(screenEditor, screenEditor.DataContext.Cast<ScreenViewModel>());
		}

		/// <summary>
		/// Adds a new <see cref="ScreenEditorControl"/> when it's loaded. The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenEditorControl">The screen editor control.</param>
		/// <param name="screenId">The id of the screen object.</param>
		public void AddOpenedScreen([NotNull] ScreenEditorControl screenEditorControl, Guid screenId)
		{
			if (screenEditorControl is null)
			{
				throw new ArgumentNullException(nameof(screenEditorControl));
			}

			lock (_lock)
			{
				// A screen id that is already registered keeps its first editor, and a second
				// registration is ignored.
				if (_screenEditors.ContainsKey(screenId))
				{
					return;
				}

				_screenEditors[screenId] = screenEditorControl;
				// A new editor is sized to the target before any waiters are released, so an
				// awaiting caller receives a canvas that is already sized.
				SetOpenedScreenResolution(screenEditorControl);

				if (_loadScreenTasks.TryRemove(screenId, out var tcs))
				{
					tcs.SetResult(screenEditorControl);
				}

				UpdateCurrentView();
			}
		}

		/// <summary>
		/// Removes an existing <see cref="ScreenEditorControl"/> when it's being disposed.
		/// The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		public void RemoveOpenedScreen(Guid screenId)
		{
			lock (_lock)
			{
				if (!_screenEditors.TryGetValue(screenId, out var editor))
				{
					return;
				}

				_ = _screenEditors.Remove(screenId);
				// The active-editor reference is cleared first, so UpdateCurrentView can pick
				// another open screen through its fallback branch.
				if (editor == _activeScreenEditor)
				{
					SetActiveScreenEditor(null);
				}

				UpdateCurrentView();
			}
		}

		/// <summary>
		/// Gets all opened screens. The method must be invoked on the UI thread.
		/// </summary>
		/// <returns>All opened screens.</returns>
		public IList<ScreenCanvas> GetAllOpenedScreens()
		{
			lock (_lock)
			{
				// This returns a copy, so callers can iterate over it without holding the lock
				// while editors are added or removed.
				var canvases = new List<ScreenCanvas>(_screenEditors.Count);
				canvases.AddRange(_screenEditors.Select(s => s.Value.ScreenCanvas));
				return canvases;
			}
		}

		/// <summary>
		/// Gets the active screen editor. The method must be invoked on the UI thread.
		/// </summary>
		/// <returns>The active <see cref="ScreenEditorControl"/> if any.</returns>
		public ScreenEditorControl GetActiveScreenEditor()
		{
			return _activeScreenEditor;
		}

		/// <summary>
		/// Gets the active screen canvas. The method must be invoked on the UI thread.
		/// </summary>
		/// <returns>The active <see cref="ScreenCanvas"/> if any.</returns>
		public ScreenCanvas GetActiveScreenCanvas()
		{
			return _activeScreenEditor?.ScreenCanvas;
		}

		/// <summary>
		/// Gets the screen canvas for an opened screen. The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="ScreenCanvas"/> for the screen or null.</returns>
		public ScreenCanvas GetScreenCanvas(Guid screenId)
		{
			return GetScreenEditor(screenId)?.ScreenCanvas;
		}

		/// <summary>
		/// Gets the corresponding view model. The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="ScreenViewModel"/> for the screen ids or null.</returns>
		public ScreenViewModel GetScreenEditorViewModel(Guid screenId)
		{
			return GetScreenEditor(screenId)?.DataContext as ScreenViewModel;
		}

		/// <summary>
		/// Gets the screen editor. The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="ScreenEditorControl"/> for the screen ids or null.</returns>
		public ScreenEditorControl GetScreenEditor(Guid screenId)
		{
			lock (_lock)
			{
				return _screenEditors.TryGetValue(screenId, out var editor) ? editor : null;
			}
		}

		/// <summary>
		/// Gets the block editor view model. The method must be invoked on the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="BlockEditorViewModelBase"/> for the screen ids or null.</returns>
		public BlockEditorViewModelBase GetBlockEditorViewModel(Guid screenId)
		{
			return GetScreenContainerViewModelChildren()
				.OfType<BlockEditorViewModelBase>()
				.FirstOrDefault(vm => vm.ScreenUniqueId == screenId);
		}

		private IEnumerable<object> GetScreenContainerViewModelChildren()
		{
			return _viewManager.Documents.Select(v => v.ViewModel)
				.OfType<ScreenDesignContainerViewModel>()
				.SelectMany(vm => vm.ViewInfos)
				.Select(viewInfo => viewInfo.ViewModel);
		}

		/// <summary>
		/// Sets the current block editor context. This method is used when the active block editor changes.
		/// </summary>
		/// <param name="blockEditorContext">The new <see cref="BlockEditorContext"/>.</param>
		public void SetCurrentBlockEditor(BlockEditorContext blockEditorContext)
		{
			lock (_lock)
			{
				CurrentBlockEditorContext = blockEditorContext;

				// Waiters for this screen are released before ScriptEditorType changes, so they see
				// the new CurrentBlockEditorContext already assigned.
				if (blockEditorContext is not null && _loadBlockEditorTasks.TryRemove(blockEditorContext.ScreenId, out var tcs))
				{
					tcs.SetResult(blockEditorContext);
				}
			}

			if (blockEditorContext is null)
			{
				ScriptEditorType = ScriptEditorType.None;
			}
			else
			{
				// The current view is refreshed before ScriptEditorType is set, so
				// CurrentViewChanged subscribers see the updated CurrentView first.
				UpdateCurrentView();
				ScriptEditorType = blockEditorContext.ViewModel.IsGlobalScriptView
					? ScriptEditorType.GlobalScriptEditor
					: ScriptEditorType.BlockEditor;
			}
		}

		/// <summary>
		/// Sets the current textscript editor context. This method is used when the active textscript editor changes.
		/// </summary>
		/// <param name="textScriptEditorContext">The new <see cref="TextScriptEditorContext"/>.</param>
		public void SetCurrentTextScriptEditor(TextScriptEditorContext textScriptEditorContext)
		{
			CurrentTextScriptEditorContext = textScriptEditorContext;

			if (textScriptEditorContext == null)
			{
				ScriptEditorType = ScriptEditorType.None;
			}
			else
			{
				UpdateCurrentView();
				ScriptEditorType = CurrentTextScriptEditorContext.ViewModel.IsGlobalTextScriptEditor
					? ScriptEditorType.GlobalScriptEditor
					: ScriptEditorType.BlockEditor;
			}
		}

		/// <summary>
		/// Gets the context for the specified screen.
		/// This method can be invoked outside the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="ScreenEditorContext"/> for the screen id.</returns>
		public async Task<ScreenEditorContext> GetScreenEditorContextAsync(Guid screenId, CancellationToken cancellationToken = default)
		{
			var screenEditor = await OpenScreenEditorAsync(screenId);
			// The direct cast assumes the editor's DataContext is a ScreenViewModel.
			return new ScreenEditorContext(screenEditor, (ScreenViewModel)screenEditor.DataContext);
		}

		/// <summary>
		/// Requests to open the screen for the specified screen id.
		/// This method can be invoked outside the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>An existing <see cref="ScreenCanvas"/> for the screen id.</returns>
		public async Task<ScreenCanvas> OpenScreenAsync(Guid screenId, CancellationToken cancellationToken = default)
		{
			return (await OpenScreenEditorAsync(screenId)).ScreenCanvas;
		}

		/// <summary>
		/// Requests to open the screen for the specified screen id.
		/// This method can be invoked outside the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>The <see cref="IScreenService"/> of the screen.</returns>
		public async Task<IScreenService> GetScreenService(Guid screenId, CancellationToken cancellationToken = default)
		{
			var screenEditor = await OpenScreenEditorAsync(screenId);
			return ((ScreenViewModel)screenEditor.DataContext).ScreenService;
		}

		private Task<ScreenEditorControl> OpenScreenEditorAsync(Guid screenId)
		{
			lock (_lock)
			{
				if (_screenEditors.TryGetValue(screenId, out var screenEditor))
				{
					return Task.FromResult(screenEditor);
				}

				// GetOrAdd makes every caller that asks for the same unopened screen share one pending
				// task, which AddOpenedScreen completes when the editor registers. The screen-editor
				// check and this add run under the same lock as AddOpenedScreen, so registration
				// cannot happen in between. The cancellation token is not passed here,
				// so a waiting caller stays pending until the screen opens.
				return _loadScreenTasks.GetOrAdd(screenId, _ => new TaskCompletionSource<ScreenEditorControl>()).Task;
			}
		}

		/// <summary>
		/// Requests to open the block editor for the specified screen id.
		/// This method can be invoked outside the UI thread.
		/// </summary>
		/// <param name="screenId">The id of the screen object.</param>
		/// <returns>The <see cref="BlockEditorContext"/> for the screen id.</returns>
		public Task<BlockEditorContext> OpenBlockEditorAsync(Guid screenId, CancellationToken cancellationToken = default)
		{
			lock (_lock)
			{
				var blockEditorContext = CurrentBlockEditorContext;
				if (blockEditorContext?.ScreenId == screenId)
				{
					return Task.FromResult(blockEditorContext);
				}

				// The current block editor is checked and the pending task is added under the
				// lock. SetCurrentBlockEditor removes and completes that task only when a context
				// with the same ScreenId becomes current.
				return _loadBlockEditorTasks.GetOrAdd(screenId, _ => new TaskCompletionSource<BlockEditorContext>()).Task;
			}
		}

		/// <summary>
		/// Colour-set events may arrive off the UI thread, so the invalidation is posted to the
		/// dispatcher rather than run inline.
		/// </summary>
		private void OnColorSetChanged(ColorSetChangedEventArgs e)
		{
			Application.Current.Dispatcher.InvokeAsync(InvalidateScreens);
		}

		private void OnRequestInvalidate(object sender, EventArgs e)
		{
			InvalidateScreens();
		}

		private void InvalidateScreens()
		{
			lock (_lock)
			{
				// The lambda runs later, outside this lock. It reads the editor collection at the
				// moment it actually executes.
				_invalidateInvoker.InvokeDelayed(() => _screenEditors.Values.Select(s => s.ScreenCanvas).DoForAll(InvalidateScreenCanvas));
			}
		}

		private static void InvalidateScreenCanvas(ScreenCanvas canvas)
		{
			canvas.Invalidate(true);
		}

		private void OnThemeChanged(ThemeChangedEventArgs e)
		{
			Application.Current.Dispatcher.InvokeAsync(() =>
				{
					lock (_lock)
					{
						_invalidateInvoker.InvokeDelayed(() => _screenEditors.Values.Select(s => s.ScreenCanvas.RootElement).OfType<GraphicVisualBase>()
							.DoForAll(rootElement => rootElement.ResetTheme()));
					}

					// The selection is refreshed right away rather than after the delayed theme
					// reset.
					AppContextProvider.SelectionContext.RefreshSelection();
				});
		}

		/// <summary>
		/// Commits any pending change which was triggered by arrow key pressed/released.
		/// </summary>
		public void CommitChanges()
		{
			// The list is a snapshot taken under the lock. Each canvas is committed after the lock
			// has been released.
			GetAllOpenedScreens().ForEach(s => s.CommitArrowKeyChanges());
		}
	}
}
