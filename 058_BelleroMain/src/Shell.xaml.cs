using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.TextScripting;
using Bellero.Main.DockingLayoutSaveLoad;
using Bellero.Main.ViewModels;
using Bellero.Shared;
using Bellero.Shared.Helpers;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Defines;
using Bellero.UI.Shared.Events;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Domain.Core.TextScripting;
using Prism.Regions;
using JaldeMex.BrandIdentity.Controls.Extensions;
using DragEventHandler = System.Windows.DragEventHandler;
using WindowPlacement = Bellero.Main.WindowPlacement;

namespace Bellero.Main
{
	public partial class Shell : IShell
	{
		#region Fields

		[NotNull]
		private readonly IUIServiceProvider _uiServiceProvider;

		private readonly IEventManager _eventManager;

		private readonly IApplicationService _appServices;

		private bool _isDockLayoutInitialized;

		private readonly KeyBinding _cutKeyBinding;
		private readonly KeyBinding _copyKeyBinding;
		private readonly KeyBinding _pasteKeyBinding;
		private readonly KeyBinding _undoKeyBinding;
		private readonly KeyBinding _redoKeyBinding;
		private readonly KeyBinding _deleteKeyBinding;

		private bool _isKeyAdded;

		private readonly IScriptViewManager _scriptViewManager;

		private const int WM_NCL_BUTTON_DBLCLK = 0xA3;

		#endregion

		#region Constructor

		/// <summary>
		/// Requires a non-null service provider, view model and event manager; each missing one
		/// throws ArgumentNullException before any UI is built.
		/// </summary>
		public Shell([NotNull] IUIServiceProvider uiServiceProvider, [NotNull] ShellViewModel viewModel, [NotNull] IEventManager eventManager)
		{
			_uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
			if (viewModel is null)
			{
				throw new ArgumentNullException(nameof(viewModel));
			}

			if (eventManager is null)
			{
				throw new ArgumentNullException(nameof(eventManager));
			}

			InitializeComponent();

			// Resolved before the window can render, because the placement restore in
			// OnSourceInitialized and the settings save on closing both read it.
			_appServices = uiServiceProvider.Resolve<IApplicationService>();
			ContentRendered += Shell_ContentRendered;

			_eventManager = eventManager;

			// set tool tip visibility property default vlaue to max. value (this will avoid showing tool tip automatically, consequently it will be consistent with VDK)
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));

			DataContext = viewModel;
			Closing += Shell_Closing;
			if (UndoButton != null && RedoButton != null)
			{
				UndoButton.PreviewKeyDown += viewModel.UndoRedoButton_PreviewKeyDown;
				RedoButton.PreviewKeyDown += viewModel.UndoRedoButton_PreviewKeyDown;
			}

			// Handle global mouse key bindings
			PreviewKeyDown += OnPreviewKeyDown;
			PreviewMouseDown += OnPreviewMouseDown;

			InitializeRegions(uiServiceProvider.Resolve<IRegionManager>());
			InitializeEvents();

			// The shortcut bindings are created once and kept in fields so the same instances can
			// be added to and removed from InputBindings as focus moves.
			_cutKeyBinding = new KeyBinding(viewModel.CutCommand, Key.X, ModifierKeys.Control);
			_copyKeyBinding = new KeyBinding(viewModel.CopyCommand, Key.C, ModifierKeys.Control);
			_pasteKeyBinding = new KeyBinding(viewModel.PasteCommand, Key.V, ModifierKeys.Control);
			_undoKeyBinding = new KeyBinding(viewModel.UndoCommand, Key.Z, ModifierKeys.Control);
			_redoKeyBinding = new KeyBinding(viewModel.RedoCommand, Key.Y, ModifierKeys.Control);
			_deleteKeyBinding = new KeyBinding(viewModel.DeleteCommand, Key.Delete, ModifierKeys.None);

			_scriptViewManager = uiServiceProvider.Resolve<IScriptViewManager>();
			// Runs last so the script view manager gets a window whose regions, events and
			// shortcuts are already set up.
			_scriptViewManager.ConfigureMainWindow(this);
		}

		#endregion

		#region Methods

		private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e is null)
			{
				return;
			}

			// Every mouse press or key press re-evaluates whether the shell shortcuts should be
			// active for the element that got the input.
			ModifyGlobalKeyBindings(e?.OriginalSource);
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e is null)
			{
				return;
			}

			ModifyGlobalKeyBindings(e?.OriginalSource);
		}

		/// <summary>
		/// Called by the script editor host when its focus changes; adding or removing is
		/// idempotent through the _isKeyAdded flag.
		/// </summary>
		public void ModifyInputBindingsOnTextScriptEditorFocusChanged(bool isEditorFocused)
		{
			// When Text script editor (Monaco editor) was focused, all key mappings which are attached to the shell should be removed
			// to prevent WebView2 handled key events propagating to the shell
			if (isEditorFocused)
			{
				RemoveKeyBinding();
				return;
			}

			AddKeyBinding();
		}

		/// <summary>
		/// Removes the shortcuts only when the input comes from a WebView2 whose DataContext is a
		/// focused text script editor; any other source restores them.
		/// </summary>
		private void ModifyGlobalKeyBindings(object source)
		{
			// If source is WV2, check if text script editor is focused
			// If so remove the keys and return
			if (source is Microsoft.Web.WebView2.Wpf.WebView2 webView2)
			{
				if (webView2.DataContext is ITextScriptEditor textScriptEditor)
				{
					if (textScriptEditor.IsEditorFocused())
					{
						RemoveKeyBinding();

						return;
					}
				}
			}

			// Add keys to the shell key bindings and
			// if this function execution changed key collection from empty -> not empty (keyBinding added)
			// send a message "ApplicationGotFocusFromEditor" to all the open script editors
			// so that the VSC can stop its listeners for CUT and PASTE messages
			if (AddKeyBinding())
			{
				var scriptMessageManager = _uiServiceProvider.Resolve<IScriptMessageManager>();
				scriptMessageManager.PostMessageToAllOpenCommunicationManagersAsync("ApplicationGotFocusFromEditor", null);
			}
		}

		/// <summary>
		/// Returns true only when the bindings were actually added; a second call while they are
		/// present does nothing and returns false.
		/// </summary>
		private bool AddKeyBinding()
		{
			var anyChange = false;
			if (!_isKeyAdded)
			{
				InputBindings.Add(_cutKeyBinding);
				InputBindings.Add(_copyKeyBinding);
				InputBindings.Add(_pasteKeyBinding);
				InputBindings.Add(_undoKeyBinding);
				InputBindings.Add(_redoKeyBinding);
				InputBindings.Add(_deleteKeyBinding);
				_isKeyAdded = true;
				anyChange = true;
			}

			return anyChange;
		}

		/// <summary>
		/// Guarded by _isKeyAdded so the bindings are never removed twice.
		/// </summary>
		private void RemoveKeyBinding()
		{
			if (_isKeyAdded)
			{
				InputBindings.Remove(_cutKeyBinding);
				InputBindings.Remove(_copyKeyBinding);
				InputBindings.Remove(_pasteKeyBinding);
				InputBindings.Remove(_undoKeyBinding);
				InputBindings.Remove(_redoKeyBinding);
				InputBindings.Remove(_deleteKeyBinding);
				_isKeyAdded = false;
			}
		}

		[CoverageExclude]
		private void InitializeEvents()
		{
			// Note: Initializing  logic  trigger here when saving (free the memory storage) and restoring (Workaround) for AvalonDock problem is not work on  vijeo project  and XD project
			_eventManager.Subscribe<ShowCompoundObjectExplorerEventArgs>(_ =>
			{
				// The first compound object explorer event loads the saved layout once; later
				// events are ignored until the flag is reset, which this code never does.
				if (_isDockLayoutInitialized)
				{
					return;
				}

				DockingLayoutHelper.LoadDockingLayout(DockView.DockingManager);
				_isDockLayoutInitialized = true;
			});
			// Creating a project always reloads the layout and closing one always saves it,
			// independent of the one-time flag above.
			_eventManager.Subscribe<ProjectCreatingEventArgs>(_ => DockingLayoutHelper.LoadDockingLayout(DockView.DockingManager));
			_eventManager.Subscribe<ProjectClosingEventArgs>(_ => DockingLayoutHelper.SaveDockingLayout(DockView.DockingManager));
		}

		[CoverageExclude("Can be checked only when view is active")]
		private void InitializeRegions(IRegionManager regionManager)
		{
			RegionManager.SetRegionName(AppToolBar, "AppToolBarRegion");
			RegionManager.SetRegionManager(AppToolBar, regionManager);

			RegionManager.SetRegionName(Simulation, "SimulationRegion");
			RegionManager.SetRegionManager(Simulation, regionManager);

			RegionManager.SetRegionName(Download, "DownloadRegion");
			RegionManager.SetRegionManager(Download, regionManager);

			RegionManager.SetRegionName(MultiLanguage, "MultilanguageRegion");
			RegionManager.SetRegionManager(MultiLanguage, regionManager);

			RegionManager.SetRegionName(LanguageSelection, "LanguageSelectionRegion");
			RegionManager.SetRegionManager(LanguageSelection, regionManager);

			RegionManager.SetRegionName(MainToolBar, "MainToolBarRegion");
			RegionManager.SetRegionManager(MainToolBar, regionManager);

			RegionManager.SetRegionName(ScreenDesignToolBar, "GridSettingsToolBarRegion");
			RegionManager.SetRegionManager(ScreenDesignToolBar, regionManager);
		}

		private async void Shell_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is refused outright while a text script is being processed.
			if (TextScriptProcessingStatus.IsProcessingScript)
			{
				e.Cancel = true;
				return;
			}

			// Makes tool tip invisible before the closing window.
			AppToolBar.Focus();

			var shellClosingArgs = new ShellClosingEventArgs();
			_eventManager.Publish(shellClosingArgs);
			// Closing is cancelled first because the async veto cannot be awaited before the event
			// returns; the window is closed again later if allowed.
			e.Cancel = true;
			// A subscriber may attach a task; a false result keeps the window open, and with no
			// task the close proceeds.
			if (shellClosingArgs.CanCloseAsync is not null && !(await shellClosingArgs.CanCloseAsync))
			{
				return;
			}

			// Unhooked before the later Close call so the second close passes straight through
			// instead of cancelling itself again.
			this.Closing -= this.Shell_Closing;

			var windowPlacement = WindowPlacement.GetPlacement(this);
			_appServices.AppSettings.SetValue("WindowPlacement", windowPlacement);
			_appServices.AppSettings.Save();

			_scriptViewManager.Dispose();

			//IF the simulator is closed,it tries to close the shell window.To ensure it only close after khmi is closed, this has been handled.
			await this.Dispatcher.InvokeAsync(() => Close(), System.Windows.Threading.DispatcherPriority.Background);
		}

		private void Shell_ContentRendered(object sender, EventArgs e)
		{
			ValidateLicense();

			// The project named on the command line opens once the shell is shown and the licence is checked.
			if (!string.IsNullOrEmpty(PathConstants.ProjectFilePathOpenedWithApplication))
				_eventManager.Publish(new ProjectOpenedOnApplicationStartArgs(PathConstants.ProjectFilePathOpenedWithApplication));
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			var hWndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
			// The hook is added once the native handle exists, which is the earliest point
			// HwndSource can return it.
			hWndSource?.AddHook(WndProc);

			var windowPlacement = _appServices.AppSettings.GetValue<WindowPlacement>("WindowPlacement");
			// A placement with no State means nothing was saved yet, so the default window
			// position is kept.
			if (windowPlacement.State != null)
			{
				windowPlacement.SetPlacement(this);
			}

			PropertyChangeCommitHelper.HookGlobalMouseDown();
		}

		private IntPtr WndProc(IntPtr handle, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// For XD project, block native title bar double click to maximize .
			if (msg == WM_NCL_BUTTON_DBLCLK && this.GetEnableBlur())
			{
				handled = true;
			}

			// Returning zero with handled false lets every other message reach the default window
			// procedure.
			return IntPtr.Zero;
		}

		[CoverageExclude]
		private void ValidateLicense()
		{
			//Prevent user interaction until license validation has been completed.
			this.IsEnabled = false;

			// If no service provider instance or license manager is available, validation is
			// skipped and the window is re-enabled.
			var licenseManager = UIServiceProvider.Instance?.Resolve<LicenseManager>();
			(licenseManager as ILicenseManager)?.HandleVijeoXDLicense();

			this.IsEnabled = true;
		}

		void IShell.Activate() => this.Activate();

		/// <summary>
		/// Handles the Click routed event for the Minimize button in the AppToolbar.
		/// </summary>
		private void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
		{
			if ((sender as ContentControl)?.TemplatedParent is Window parentWindow)
			{
				parentWindow.WindowState = WindowState.Minimized;
			}
		}

		/// <summary>
		/// Handles the Click routed event for the Restore button in the AppToolbar.
		/// </summary>
		private void OnRestoreButtonClick(object sender, RoutedEventArgs e)
		{
			if ((sender as ContentControl)?.TemplatedParent is Window parentWindow)
			{
				// Toggles between Normal and Maximized; a minimised window goes to Normal.
				parentWindow.WindowState = parentWindow.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
			}
		}

		/// <summary>
		/// Handles the Click routed event for the Close button in the AppToolbar.
		/// </summary>
		private void OnCloseButtonClick(object sender, RoutedEventArgs e)
		{
			if ((sender as ContentControl)?.TemplatedParent is Window parentWindow)
			{
				parentWindow.Close();
			}
		}

		bool IShell.IsLoaded => this.IsLoaded;

		void IShell.Show() => this.Show();

		#endregion
	}
}
