/*
 * Connects the screen design module to the host's view management.
 * StoreViewCompositionKeysForSharing looks up view composition keys from configuration, publishes
 * them as static properties for the rest of the module, and registers the graphic-object binding
 * selector. On each ProjectCreated event, the two explorer item view models are resolved and added
 * to the project explorer, the variable and expression binding selectors are registered, and the
 * tool chest, object list and events tabs are registered for global navigation.
 * NavigateToViewAsync reads both the static keys and the explorer view models, so it depends on
 * both setup steps having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Bellero.Core;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Modules.ScreenDesign.Views;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Prism.Commands;

namespace Bellero.Modules.ScreenDesign
{
	class ScreenDesignScreenController : ToolScreenControllerWithNavigationProviderSupport
	{
		internal static ViewCompositionKey ScreenDesignExplorerToolBarCompositionKey { get; private set; }
		internal static ViewCompositionKey GridSettingsToolBarCompositionKey { get; private set; }
		internal static ViewCompositionKey ScreenDesignStatesToolBarCompositionKey { get; private set; }

		IGlobalViewNavigationService _globalViewNavigationService;
		GlobalViewNavigationInfo _objectListViewNavigationInfo;
		GlobalViewNavigationInfo _toolChestViewNavigationInfo;
		GlobalViewNavigationInfo _eventsViewNavigationInfo;
		ViewCompositionKey _graphicObjectBindingSelectorViewKey;
		/// <summary>
		/// Resolved once in the constructor and reused when StoreViewCompositionKeysForSharing
		/// registers the graphic-object selector.
		/// </summary>
		readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
		/// <summary>
		/// Both explorer view models stay null until the ProjectCreated handler assigns them, and
		/// NavigateToViewAsync dereferences them without a check.
		/// </summary>
		ScreenDesignExplorerItemViewModel _screenDesignExplorerItemViewModel;
		AllScriptExplorerItemViewModel _allScriptExplorerItemViewModel;

		public ScreenDesignScreenController( IUIServiceProvider uiServiceProvider, IViewManager viewManager )
			: base( uiServiceProvider, viewManager )
		{
			_bindingSelectorDialogManager = UiServiceProvider.Resolve<IBindingSelectorDialogManager>();

			// Every construction overwrites the static Instance, so it refers to the most recently
			// created controller.
			Instance = this;
		}

		internal static ScreenDesignScreenController Instance { get; private set; }

		internal static DynamicViewCompositionKey ScreenDesignContainerDynamicViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey LocalVariableDynamicViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey ScreenDynamicViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey BlocksDynamicViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey TextScriptDynamicViewCompositionKey { get; private set; }
		/// <summary>
		/// Unlike its neighbours, this key has an internal setter. GetExplorerViewKey returns
		/// whatever value it holds, which is null if nothing stored one.
		/// </summary>
		internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }
		internal static DynamicViewCompositionKey DuplicateLocalVariableStartViewCompositionKey { get; set; }
		internal static DynamicViewCompositionKey DuplicateLocalVariableBindingCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey DuplicateGraphicObjectBindingCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey GraphicObjectDuplicateErrorViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey GraphicObjectDuplicateSummaryViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey DuplicateGraphicObjectStartViewCompositionKey { get; private set; }
		internal static DynamicViewCompositionKey GraphicObjectDuplicateDeviceAddressViewCompositionKey { get; private set; }

		public DelegateCommand<object> ShowToolChestViewCommand { get; private set; }
		public DelegateCommand<object> ShowObjectListViewCommand { get; private set; }
		public DelegateCommand<object> ShowEventsViewCommand { get; private set; }

		public override void StoreViewCompositionKeysForSharing()
		{
			// First throws InvalidOperationException with no hint when a key is missing, whereas
			// the three toolbar lookups below use FirstOrDefault so they can throw a format error
			// naming the missing TypeRegister.config entry.
			ScreenDesignContainerDynamicViewCompositionKey = DynamicLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.ScreenDesignContainerView);
			LocalVariableDynamicViewCompositionKey = DynamicLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.LocalVariableView);
			ScreenDynamicViewCompositionKey = DynamicLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.ScreenView);
			BlocksDynamicViewCompositionKey = DynamicLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.BlockEditorView);
			TextScriptDynamicViewCompositionKey = DynamicLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.TextScriptEditorView);

			ScreenDesignExplorerToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.ScreenDesignExplorerToolBarViewModel);
			if (ScreenDesignExplorerToolBarCompositionKey == null)
			{
				throw Exceptions.InvalidFormat(@"ScreenDesignExplorerToolBarViewModel is not found in TypeRegister.config ");
			}
			GridSettingsToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.ScreenSettingsMenuViewModel);

			if (GridSettingsToolBarCompositionKey == null)
			{
				throw Exceptions.InvalidFormat(@"GridSettingsViewModel is not found in TypeRegister.config ");
			}

			ScreenDesignStatesToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == ViewModelKeys.ScreenDesignStatesToolBarViewModel);

			if (ScreenDesignStatesToolBarCompositionKey == null)
			{
				throw Exceptions.InvalidFormat(@"ScreenDesignStatesToolBarViewModel is not found in TypeRegister.config ");
			}

			// Only the graphic-object selector is registered here; the variable and expression
			// selectors are registered later, on project creation.
			_graphicObjectBindingSelectorViewKey = OnDemandLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectBindingSelectorView );
			_bindingSelectorDialogManager.RegisterBindingSelector( BindingType.GraphicObject, _graphicObjectBindingSelectorViewKey );

			DuplicateLocalVariableStartViewCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.LocalVariableDuplicateStartView );
			DuplicateLocalVariableBindingCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.LocalVariableBindingDataGrid );
			DuplicateGraphicObjectBindingCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectDuplicateBindingConfiguration );
			GraphicObjectDuplicateErrorViewCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectDuplicateErrorView );
			GraphicObjectDuplicateSummaryViewCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectDuplicateSummaryView );
			DuplicateGraphicObjectStartViewCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectDuplicateStartView );
			GraphicObjectDuplicateDeviceAddressViewCompositionKey = DynamicLoadViewCompositionKeys.First( x => x.ViewKey == ViewKeys.GraphicObjectDuplicateDeviceAddressView );
		}

		protected override void InitializeCommands()
		{
			// RegisterGlobalNavigationViews hands these commands to the navigation service, so
			// they must exist before it runs or null commands would be registered.
			ShowToolChestViewCommand = new DelegateCommand<object>(ShowToolChestView);
			ShowObjectListViewCommand = new DelegateCommand<object>(ShowObjectListView);
			ShowEventsViewCommand = new DelegateCommand<object>( ShowEventsView );
		}

		protected override void SubscribeEvents()
		{
			// Runs again for every created project: both explorer items are resolved by string
			// key, attached to the explorer collapsed, and the navigation tabs are registered
			// afresh.
			EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
			{
				_screenDesignExplorerItemViewModel = (ScreenDesignExplorerItemViewModel)UiServiceProvider.Resolve<object>("ScreenDesignExplorerItemViewModel");
				_allScriptExplorerItemViewModel = (AllScriptExplorerItemViewModel)UiServiceProvider.Resolve<object>("AllScriptExplorerItemViewModel");

				UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_allScriptExplorerItemViewModel);
				_allScriptExplorerItemViewModel.IsExpanded = false;
				_screenDesignExplorerItemViewModel.IsExpanded = false;
				UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_screenDesignExplorerItemViewModel);
				var localVariableBindingSelectorViewKey = OnDemandLoadViewCompositionKeys.First(v => v.ViewKey == ViewKeys.LocalVariableBindingSelectorView);

				// Variables and expressions share the same selector view key.
				UiServiceProvider.Resolve<IBindingSelectorDialogManager>().RegisterBindingSelector(BindingType.Variable, localVariableBindingSelectorViewKey);
				UiServiceProvider.Resolve<IBindingSelectorDialogManager>().RegisterBindingSelector(BindingType.Expression, localVariableBindingSelectorViewKey);

				ShowProjectViews();
				RegisterGlobalNavigationViews();
			});
		}

		protected override bool IsViewKeySupported(string viewKey)
		{
			return ViewKeys.IsSupported(viewKey);
		}

		protected override ViewCompositionKey GetExplorerViewKey()
		{
			return ExplorerViewCompositionKey;
		}

		protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
		{
			// ConfigureAwait(true) keeps the continuations on the captured context, because the
			// code after each await shows views and toolbars.
			var explorerIdsToSelect = await _screenDesignExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);

			if (!explorerIdsToSelect.Any())
			{
				// The all-scripts tree is searched only when the screen design tree produced no
				// match, so a hit in the screen tree takes priority.
				explorerIdsToSelect.AddRange(await _allScriptExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true));
			}
			var isEditor = ViewKeys.IsEditor(arg.ViewKey);

			// With no matching explorer item, the method returns before any toolbar is shown.
			if (explorerIdsToSelect.Count == 0)
			{
				return;
			}

			ShowView(ScreenDesignExplorerToolBarCompositionKey);
			ShowView(ScreenDesignStatesToolBarCompositionKey);
			ShowView(GridSettingsToolBarCompositionKey);

			ViewInfo viewInfoToShow = null;
			ScreenDesignContainerViewModel screenDesignContainerViewModelToShow = null;
			ScreenDesignComponent componentToShow = ScreenDesignComponent.None;

			// Only view keys listed in ViewsByComponent lead to a screen container. For any other
			// key, viewInfoToShow stays null and no container is initialised.
			if (ViewsByComponent.TryGetValue(arg.ViewKey, out componentToShow))
			{
				// Without a screen id there is no container to open, and ShowViews receives a null
				// view info.
				if (arg.ScreenUniqueId != null)
				{
					// The container key carries the screen id, so each screen gets its own
					// container view. RemoveDocument builds the same key to close it.
					viewInfoToShow = PrepareViewInfo(new DynamicViewCompositionKey(ScreenDesignContainerDynamicViewCompositionKey.ViewKey, ScreenDesignContainerDynamicViewCompositionKey.ViewModelKey, arg.ScreenUniqueId.Value));
					screenDesignContainerViewModelToShow = (ScreenDesignContainerViewModel)viewInfoToShow.ViewModel;

					// IMPORTANT: When navigating to the editor (usually from the error list which may be a parameter, pre condition, launch time filter or a block from the source code)
					// then respect this specific mode, otherwise the Navigate call that's not from the editor (usually from the error list) would reset the mode to Blocks which would be
					// immediately fixed by navigating now to the editor but then the screen area scrolls around when clicking on an error (where loosing the focus is contraproductive)
					if (!isEditor)
					{
						// Non-editor navigation keeps the container's current component. For
						// example, navigating to ScreenView (which maps to Screen) while the
						// container shows Blocks stays on Blocks.
						if (screenDesignContainerViewModelToShow.SelectedComponent != ScreenDesignComponent.None)
						{
							componentToShow = screenDesignContainerViewModelToShow.SelectedComponent;
						}
					}

					// Blocks is translated per script mode. In the example above, text script mode
					// turns the kept Blocks into Script.
					if (componentToShow == ScreenDesignComponent.Blocks)
					{
						componentToShow = ScriptModeConfiguration.IsTextScriptMode ? ScreenDesignComponent.Script : ScreenDesignComponent.Blocks;
					}
				}
			}

			// ShowViews runs before the container is initialised, and viewInfoToShow may be null
			// here.
			ShowViews(explorerIdsToSelect, viewInfoToShow, isEditor, arg);

			if (screenDesignContainerViewModelToShow != null)
			{
				// Only the last matched explorer id is passed to the container.
				await screenDesignContainerViewModelToShow.InitializeViewAsync(componentToShow, explorerIdsToSelect.LastOrDefault(), arg, isEditor).ConfigureAwait(true);
			}
		}

		/// <summary>
		/// Maps an object type to the view key used for navigation. Source and Argument depend on
		/// the current script mode, and unknown types return null.
		/// </summary>
		protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
		{
			switch (type)
			{
				case ObjectType.Screens:
					return ViewKeys.ScreensRootFolder;

				case ObjectType.Screen:
					return ViewKeys.ScreenView;
							
				case ObjectType.LocalVariable:
					return ViewKeys.LocalVariableView;

				case ObjectType.Source:
					return ScriptModeConfiguration.IsTextScriptMode ? ViewKeys.TextScriptEditorView : ViewKeys.BlockEditorView;

				case ObjectType.Argument:
					return ScriptModeConfiguration.IsTextScriptMode ? ViewKeys.TextScriptEditorView : ViewKeys.BlockEditorView;

				case ObjectType.ScreenFolder:
					return ViewKeys.ScreenExplorer;

				case ObjectType.ContentTreeFolder:
					return ViewKeys.ContentExplorer;

				case ObjectType.ContentFolder:
					return ViewKeys.ContentFolder;

				// WorkSpace shares the screen explorer view with ScreenFolder.
				case ObjectType.WorkSpace:
					return ViewKeys.ScreenExplorer;

				case ObjectType.Folder:
					return ViewKeys.Folder;

				case ObjectType.Numpad:
					return ViewKeys.NumericKeyPadExplorer;

				case ObjectType.Stringpad:
					return ViewKeys.StringKeyPadExplorer;

				default:
					return null;
			}
		}

		/// <summary>
		/// The service is resolved lazily on the first call and cached. The navigation info objects
		/// are rebuilt on every call.
		/// </summary>
		protected override void RegisterGlobalNavigationViews()
		{
			if (_globalViewNavigationService == null)
			{
				_globalViewNavigationService = UiServiceProvider.Resolve<IGlobalViewNavigationService>();
			}

			// Each tab pairs its show command with a localization resource name and the key of its
			// title.
			_toolChestViewNavigationInfo = new GlobalViewNavigationInfo( ShowToolChestViewCommand, GlobalView.ToolChestView, "Bellero.ScreenDesign.Localization", "TAB_TOOLCHEST_TITLE" );
			_objectListViewNavigationInfo = new GlobalViewNavigationInfo( ShowObjectListViewCommand, GlobalView.ObjectListView, "Bellero.ScreenDesign.Localization", "TAB_OBJECTLIST_TITLE" );
			_eventsViewNavigationInfo = new GlobalViewNavigationInfo(ShowEventsViewCommand, GlobalView.EventsView, "Bellero.ScreenDesign.Localization", "TAB_EVENTS_TITLE");

			_globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.ToolChestView, _toolChestViewNavigationInfo);
			_globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.ObjectListView, _objectListViewNavigationInfo);
			_globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.EventsView, _eventsViewNavigationInfo);
		}

		/// <summary>
		/// Builds the same screen-id-based key that NavigateToViewAsync uses to open a container,
		/// so the matching container document is removed.
		/// </summary>
		internal void RemoveDocument(Guid documentId)
		{
			var screenDesignContainerViewCompositionKey = new DynamicViewCompositionKey(ScreenDesignContainerDynamicViewCompositionKey.ViewKey, ScreenDesignContainerDynamicViewCompositionKey.ViewModelKey, documentId);

			RemoveDocument(screenDesignContainerViewCompositionKey, true);
		}

		private void ShowToolChestView(object commandObject)
		{
			// The three show methods pick project-load keys by fixed position: index 0 is the tool
			// chest, 1 the object list and 2 the events view. Reordering the configured keys would
			// open the wrong view.
			ShowView(ProjectLoadViewCompositionKeys[0], true);
		}

		private void ShowObjectListView(object commandObject)
		{
			ShowView(ProjectLoadViewCompositionKeys[1], true);
		}

		private void ShowEventsView( object commandObject )
		{
			ShowView( ProjectLoadViewCompositionKeys[2], true );
		}

		/// <summary>
		/// Block editor and global script explorer map to Blocks, which NavigateToViewAsync turns
		/// into Script in text mode. Keys must be unique, since a repeated ViewKeys value makes the
		/// initializer's Add throw when the type initialises.
		/// </summary>
		static readonly Dictionary<string, ScreenDesignComponent> ViewsByComponent = new Dictionary<string, ScreenDesignComponent>
		{
			{ ViewKeys.ScreenView, ScreenDesignComponent.Screen },
			{ ViewKeys.ScreenExplorer, ScreenDesignComponent.Screen },
			{ ViewKeys.ContentExplorer, ScreenDesignComponent.Screen },

			{ ViewKeys.GlobalScriptExplorer, ScreenDesignComponent.Blocks },
			{ ViewKeys.BlockEditorView, ScreenDesignComponent.Blocks },
			{ ViewKeys.TextScriptEditorView, ScreenDesignComponent.Script },
			{ ViewKeys.LocalVariableView, ScreenDesignComponent.LocalVariable }
		};
	}
}
