using System;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.Core.Events;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.TabManagement;
using Bellero.Core.ViewManagement;
using Bellero.Modules.Project.ViewModels;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;
using Domain.Core.Common;
using Prism.Commands;

namespace Bellero.Modules.Project
{
    /// <summary>
    /// Handles management of all the views and view models associated with
    /// the project properties explorer
    /// </summary>
    /// <seealso cref="Bellero.Core.ViewManagement.ToolScreenControllerWithNavigationProviderSupport" />
    public class ProjectScreenController : ToolScreenControllerWithNavigationProviderSupport
    {
        #region [Fields]
        private readonly IViewManager _viewManager;
        private ProjectExplorerViewModel _projectExplorerViewModel;
        private readonly IGlobalViewNavigationService _globalViewNavigationService;
        private GlobalViewNavigationInfo _projectExplorerViewNavigationInfo;
        private ProjectSettingExplorerItemViewModel _projectSettingExplorerItemViewModel;
        #endregion

        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectScreenController" /> class.
        /// </summary>
        /// <param name="uiServiceProvider">The UI service provider.</param>
        /// <param name="viewManager">The view manager.</param>
        /// <exception cref="ArgumentNullException">
        /// viewManager;viewManager cannot be null
        /// </exception>
        public ProjectScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
            // Kept separately from the base class so that closing a project can clear the views.
            _viewManager = viewManager ?? throw new ArgumentNullException(nameof(viewManager));
            // Stored for registering the left side menu entry and for clearing the navbar entries
            // on close.
            _globalViewNavigationService = uiServiceProvider.Resolve<IGlobalViewNavigationService>();
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// Gets the <see cref="ViewCompositionKey" /> for the project explorer view.
        /// </summary>
        /// <value>
        /// The project explorer view key.
        /// </value>
        internal static ViewCompositionKey ProjectExplorerViewCompositionKey { get; private set; }

        /// <summary>
        /// Gets the <see cref="ViewCompositionKey"/> for the empty tool bar view.
        /// </summary>
        /// <value>
        /// The empty tool bar view key.
        /// </value>
        internal static ViewCompositionKey EmptyToolBarCompositionKey { get; private set; }

        /// <summary>
        /// Gets the show project explorer view command.
        /// </summary>
        /// <value>
        /// The show project explorer view command.
        /// </value>
        public DelegateCommand<object> ShowProjectExplorerViewCommand { get; private set; }

        /// <summary>
        /// Gets the <see cref="ViewCompositionKey"/> for the application limit view.
        /// </summary>
        /// <value>
        /// The application limit view key.
        /// </value>
        internal static ViewCompositionKey ApplicationLimitViewCompositionKey { get; private set; }
        #endregion

        #region [Methods]
        /// <summary>
        /// Shows all the application views.
        /// </summary>
        public override void ShowApplicationViews()
        {
            base.ShowApplicationViews(); // Always invoke the base class.
            // Calling 'First' on region load views, as there is only one for the current module.
            ShowView(RegionLoadViewCompositionKeys.First(), false);
        }

        /// <summary>
        /// Keeps <see cref="ViewCompositionKey"/> instances for sharing across the various methods
        /// of the <see cref="ProjectScreenController"/> class.
        /// </summary>
        public override void StoreViewCompositionKeysForSharing()
        {
            // Index 0 throws if there are no project load keys. These keys are static, so the last
            // controller to store them sets them for all users of the class.
            ProjectExplorerViewCompositionKey = ProjectLoadViewCompositionKeys[0];
            // FirstOrDefault leaves these keys null when no entry matches.
            EmptyToolBarCompositionKey = RegionLoadViewCompositionKeys.FirstOrDefault(x => x.ViewModelKey == "-NA-");
            ApplicationLimitViewCompositionKey = OnDemandLoadViewCompositionKeys.FirstOrDefault(x =>
                x.ViewModelKey == "ApplicationLimitViewModel");
        }

        /// <summary>
        /// Initializes the view commands.
        /// </summary>
        protected override void InitializeCommands()
        {
            ShowProjectExplorerViewCommand = new DelegateCommand<object>(ShowProjectExplorerView);
        }

        /// <summary>
        /// Subscribes the view events.
        /// </summary>
        protected override void SubscribeEvents()
        {
            // Called when a project is created.
            EventManager.Subscribe<ProjectCreatingEventArgs>(d =>
            {
                // The start page is hidden before the explorer view model is resolved, so it is
                // gone even when the resolve below throws.
                RemoveStartPage();
                // Resolving by key must give a ProjectExplorerViewModel; any other result throws,
                // with the key as the message.
                _projectExplorerViewModel = UiServiceProvider.Resolve<IProjectExplorerViewModelManager>(ProjectExplorerConstants.ProjectExplorerManagerKey)
                    as ProjectExplorerViewModel ?? throw new ArgumentException(ProjectExplorerConstants.ProjectExplorerManagerKey);
                // The instance is registered again under the same key, so later resolves by that
                // key get this same view model.
                UiServiceProvider.RegisterInstance<object>(ProjectExplorerConstants.ProjectExplorerManagerKey, _projectExplorerViewModel);
            });
            // Called when a project is established.
            EventManager.Subscribe<ProjectCreatedEventArgs>(d =>
            {
                // The views are shown before the navigation entry is registered and the settings
                // node is added.
                this.ShowProjectViews();
                RegisterGlobalNavigationViews();
                if (_projectExplorerViewModel != null)
                {
                    _projectExplorerViewModel.IsActive = true;
                }
                // A settings node is resolved each time a project is created; NavigateToViewAsync
                // uses it, so navigating before the first project is created finds it null.
                _projectSettingExplorerItemViewModel = UiServiceProvider.Resolve<ProjectSettingExplorerItemViewModel>();
                // The node is added only if a project was being created first; it is collapsed
                // either way.
                _projectExplorerViewModel?.AddChildViewModel(_projectSettingExplorerItemViewModel);
                _projectSettingExplorerItemViewModel.IsExpanded = false;
            });
            // This shall be called when the project is closing.
            EventManager.Subscribe<ProjectClosingEventArgs>(d => { _projectExplorerViewNavigationInfo = null; });
            // This shall be called after the project is closed.
            EventManager.Subscribe<ProjectClosedEventArgs>(d =>
            {
                // Throws if a project is closed without a project being created first, because the
                // view model is still null.
                _projectExplorerViewModel.RemoveAllChild();
                _viewManager.ClearViews();
                // Only navbar entries are removed, even though the explorer entry was registered
                // on the left side menu.
                _globalViewNavigationService.RemoveAllGlobalViewNavigation(GlobalView.Navbar);
            });
        }

        /// <summary>
        /// Returns a view key that corresponds to the provided view model type or custom sub-type.
        /// </summary>
        /// <param name="type">The enum type of the supported view model type.</param>
        /// <param name="subType">Used together with <see cref="T:ObjectType" /> when
        /// more specificity is needed in assigning a view.</param>
        /// <returns>Return a view key to identify the view models the project may need, or <see langword="null" /> for unknown explorer view model type.</returns>
        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            // Only the settings explorer item type maps to a view; every other type and subtype
            // gives null.
            if (type != ObjectType.ProjectSettingsExplorerItems) // Additional object type and subtype shall be caught here.
                return null;
            return ViewKeys.ProjectSettingsExplorer;
        }

        /// <summary>
        /// Identifies if the provided view key is supported.
        /// </summary>
        /// <param name="viewKey">The view key.</param>
        /// <returns>
        ///   <c>true</c> if the specified resource key is supported; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsViewKeySupported(string viewKey)
        {
            return ViewKeys.IsSupported(viewKey);
        }

        /// <summary>
        /// Returns the explorer view key.
        /// </summary>
        /// <returns>An instance of the <see cref="ViewCompositionKey" />.</returns>
        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return ProjectExplorerViewCompositionKey;
        }

        /// <summary>
        /// This method allows module to deal with the the need for a particular view.
        /// </summary>
        /// <param name="arg">The <see cref="NavigateToViewEventArgs" /> instance containing the event data.</param>
        /// <returns>
        /// <see cref="Task" />
        /// </returns>
        protected override async Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // ConfigureAwait(true) keeps the continuation on the UI thread, which ShowViews needs.
            var items = await _projectSettingExplorerItemViewModel.GetMatchingExplorerItems(arg).ConfigureAwait(true);
            ShowViews(items, null, false, arg);
        }
        #endregion

        #region [Helpers]
        private void RemoveStartPage()
        {
            // Does nothing if no start page manager is resolved.
            UiServiceProvider.Resolve<IStartPageManager>()?.HideStartPage();
        }

        /// <summary>
        /// Registers the global navigation views.
        /// </summary>
        protected override void RegisterGlobalNavigationViews()
        {
            // The entry runs ShowProjectExplorerViewCommand, so InitializeCommands must have run
            // before this.
            _projectExplorerViewNavigationInfo =
                new GlobalViewNavigationInfo(ShowProjectExplorerViewCommand, GlobalView.LeftSideMenu,
                    LocalizationHelper.LocalizationAssembly, LocalizationKeys.ProjectExplorer);
            _globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.LeftSideMenu,
                _projectExplorerViewNavigationInfo);
        }

        /// <summary>
        /// Shows the project explorer view.
        /// </summary>
        /// <param name="commandObject">The command object.</param>
        private void ShowProjectExplorerView(object commandObject)
        {
            // The command argument is ignored; the first project load view is always shown with
            // its flag set.
            ShowView(ProjectLoadViewCompositionKeys.First(), true);
        }
        #endregion
    }
}
