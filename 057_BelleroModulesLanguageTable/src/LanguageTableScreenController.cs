/*
 * Drives the language table screen by mapping language and language-table objects to the editor
 * view key and picking the view composition keys it needs out of the loaded lists. It also
 * registers the language binding selector with the dialog manager. On each project-created event,
 * a fresh explorer item view model is resolved and attached to the project explorer. Navigation
 * asks that item for matching nodes, shows the views and initializes the table view model with the
 * last node. NavigateToViewAsync relies on a prior project-created event and on
 * StoreViewCompositionKeysForSharing having filled LanguageTableViewKey.
 */
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.BindingManagement;
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.Modules.LanguageTable.ViewModels;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.BindingSystem;
using Domain.Core.Common;

namespace Bellero.Modules.LanguageTable;

public sealed class LanguageTableScreenController : ScreenControllerWithNavigationProviderSupport
{
	private readonly IBindingSelectorDialogManager _bindingSelectorDialogManager;
	private LanguageExplorerItemViewModel _languageExplorerItemViewModel;

	internal ViewCompositionKey LanguageToolBarViewCompositionKey { get; private set; }

	/// <summary>
	/// Assigned in every constructor call, so it refers to the most recently constructed
	/// controller.
	/// </summary>
	internal static LanguageTableScreenController Instance { get; private set; }

	// view composition keys.
	public ViewCompositionKey RemoveConfirmDialogViewKey { get; private set; }

	// view composition key for the text.
	internal ViewCompositionKey LanguageTableViewKey;

	public ViewCompositionKey LanguageBindingSelector { get; private set; }

	/// <summary>
	/// GetExplorerViewKey returns whatever has been assigned here.
	/// </summary>
	internal static ViewCompositionKey ExplorerViewCompositionKey { get; set; }

	public LanguageTableScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
		: base(uiServiceProvider, viewManager)
	{
		// The handler resolves a new explorer item each time the event is raised, replacing the
		// one used by navigation.
		EventManager.Subscribe<ProjectCreatedEventArgs>(OnProjectCreated);
		_bindingSelectorDialogManager = UiServiceProvider.Resolve<IBindingSelectorDialogManager>();

		Instance = this;
	}

	private void OnProjectCreated(object obj)
	{
		_languageExplorerItemViewModel = UiServiceProvider.Resolve<LanguageExplorerItemViewModel>();
		UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey).AddChildViewModel(_languageExplorerItemViewModel);

		// The item is added to the explorer first and then set to start collapsed.
		_languageExplorerItemViewModel.IsExpanded = false;
	}

	protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
	{
		// Both object types open the same editor key; any other type yields null.
		string viewKey = type switch
		{
			ObjectType.Language => ViewKeys.LanguageTableEditor,
			ObjectType.LanguageTable => ViewKeys.LanguageTableEditor,
			_ => null,
		};

		return viewKey;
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
		var containerView = PrepareViewInfo(LanguageTableViewKey);

		// ConfigureAwait(true) resumes on the captured synchronization context, so ShowViews and
		// the view-model setup below run there.
		var explorerNodeModels = await _languageExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);
		if (explorerNodeModels.Count == 0)
		{
			// Once the view points to sibling node, we can return the Explorer node and no need to display the view.
			return;
		}

		// IsEditor decides whether the editor or the explorer form of the view is shown.
		ShowViews(explorerNodeModels, containerView, ViewKeys.IsEditor(arg.ViewKey), arg);

		if (containerView?.ViewModel is LanguageTableViewModel languageTableViewModel)
		{
			// Count is at least one here, so Last() always has a node to pass.
			await languageTableViewModel.InitializeViewAsync(explorerNodeModels.Last(), arg, true).ConfigureAwait(true);
		}
	}

	public override void StoreViewCompositionKeysForSharing()
	{
		// FirstOrDefault leaves this null when no toolbar region key exists, while the First calls
		// below throw InvalidOperationException if their view key is missing.
		LanguageToolBarViewCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.RegionName == "ProjectExplorerToolbarHostRegion");

		LanguageTableViewKey = OnDemandLoadViewCompositionKeys.First(x => x.ViewKey == "LanguageTableView");

		// LanguageText Delete view key. 
		RemoveConfirmDialogViewKey = OnDemandLoadViewCompositionKeys.First(x => x.ViewKey == "RemoveConfirmDialogView");

		//Language binding selector
		LanguageBindingSelector = OnDemandLoadViewCompositionKeys.First(x => x.ViewKey == "LanguageBindingSelectorView");
		// Must follow the lookup above, since it registers the key just found for language
		// bindings.
		_bindingSelectorDialogManager.RegisterBindingSelector(BindingType.Language, LanguageBindingSelector);
	}

	public override void ShowApplicationViews()
	{
		base.ShowApplicationViews();
		// Shows the first region-load key, so an empty list makes First throw.
		ShowView(RegionLoadViewCompositionKeys.First(), false);
	}

}
