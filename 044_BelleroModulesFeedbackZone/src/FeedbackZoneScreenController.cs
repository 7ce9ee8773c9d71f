/*
 * Controls the feedback zone tool window. When a project is created, it shows the project views
 * and registers a global navigation entry whose command opens the first project-load view. When a
 * project is closed, it removes that view again. The overrides map no object type or view key to a
 * view, offer no explorer view and complete navigation requests at once, so this controller does
 * not open its views through object navigation.
 */
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Prism.Commands;

namespace Bellero.Modules.FeedbackZone
{
    public class FeedbackZoneScreenController : ToolScreenControllerBase
    {
        /// <summary>
        /// Resolved on the first registration and reused by later ones.
        /// </summary>
        private IGlobalViewNavigationService _globalViewNavigationService;
        /// <summary>
        /// Replaced with a new instance on every registration, which happens each time a project is
        /// created.
        /// </summary>
        private GlobalViewNavigationInfo _feedbackZoneViewNavigationInfo;

        public FeedbackZoneScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager) 
            : base(uiServiceProvider, viewManager)
        {
        }

        public DelegateCommand<object> ShowFeedbackZoneViewCommand { get; private set; }

        private void ShowFeedbackZoneView(object commandObject)
        {
            // The command parameter is ignored; FirstOrDefault yields null when there are no
            // project-load keys.
            ShowView(ProjectLoadViewCompositionKeys.FirstOrDefault(), true);
        }

        public override void StoreViewCompositionKeysForSharing()
        {
            //No-Op, currently we dont have any Sharable Tool Window in Bellero app
        }

        protected override void InitializeCommands()
        {
            ShowFeedbackZoneViewCommand = new DelegateCommand<object>(ShowFeedbackZoneView);
        }

        protected override void SubscribeEvents()
        {
            EventManager.Subscribe<ProjectClosedEventArgs>(_ =>
            {
                // First needs at least one project-load key, otherwise it throws
                // InvalidOperationException.
                RemoveDocument(ProjectLoadViewCompositionKeys.First(), false);
            });

            EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
            {
                // The views are shown before the navigation entry is registered.
                ShowProjectViews();
                RegisterGlobalNavigationViews();
            });
        }

        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            return null;
        }

        protected override bool IsViewKeySupported(string viewKey)
        {
            return false;
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            return null;
        }

        protected override Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            return Task.CompletedTask;
        }

        protected override void RegisterGlobalNavigationViews()
        {
            if (_globalViewNavigationService == null)
            {
                _globalViewNavigationService = UiServiceProvider.Resolve<IGlobalViewNavigationService>();
            }

            // The info wraps ShowFeedbackZoneViewCommand as it is, so InitializeCommands must
            // already have created it. The label is the same localized resource the view model
            // uses for its DisplayName.
            _feedbackZoneViewNavigationInfo = new GlobalViewNavigationInfo(ShowFeedbackZoneViewCommand,
                                                                           GlobalView.FeedbackZone, 
                                                                           "Bellero.FeedbackZone.Localization",
                                                                           "TAB_FEEDBACKZONE_ERROR_LABEL");
            _globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.FeedbackZone, _feedbackZoneViewNavigationInfo);
        }
    }
}
