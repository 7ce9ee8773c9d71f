/*
 * Screen controller for the property inspector tool, which opts out of object-type view switching,
 * view keys, an explorer view and incoming navigation requests. Its one job is to offer the
 * inspector as a global navigation entry: when a project is created it shows the project views and
 * registers a navigation info whose command opens the first project-load view composition.
 * InitializeCommands must have run before a project is created, since registration captures
 * ShowPropertyInspectorViewCommand as it stands at that moment.
 */
using Bellero.Core.Events;
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Prism.Commands;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Bellero.Modules.PropertyInspector
{
    public class PropertyInspectorScreenController : ToolScreenControllerBase
    {
        private IGlobalViewNavigationService _globalViewNavigationService;
        private GlobalViewNavigationInfo _propertyInspectorViewNavigationInfo;

        public PropertyInspectorScreenController(IUIServiceProvider uiServiceProvider, IViewManager viewManager)
            : base(uiServiceProvider, viewManager)
        {
        }

        /// <summary>
        /// Invoked through the registered global navigation entry; its argument is ignored.
        /// </summary>
        private DelegateCommand<object> ShowPropertyInspectorViewCommand { get; set; }

        private void ShowPropertyInspectorView(object commandObject)
        {
            // Takes the first project-load composition key, or null when there are none.
            ViewCompositionKey targetComposition = ProjectLoadViewCompositionKeys.FirstOrDefault();
            ShowView(targetComposition, true);
        }

        public override void StoreViewCompositionKeysForSharing()
        {
            // Nothing to be shared.
        }

        protected override void InitializeCommands()
        {
            ShowPropertyInspectorViewCommand = new DelegateCommand<object>(ShowPropertyInspectorView);
        }

        protected override void SubscribeEvents()
        {
            // Every project creation shows the views again and registers a fresh navigation info
            // under GlobalView.PropertyInspector, replacing the field's earlier value.
            EventManager.Subscribe<ProjectCreatedEventArgs>(_ =>
            {
                ShowProjectViews();
                RegisterGlobalNavigationViews();
            });
        }

        protected override string GetViewKeyFromObjectType(ObjectType type, string subType)
        {
            // The property inspector does not switch any views based on object types.
            return null;
        }

        protected override bool IsViewKeySupported(string viewKey)
        {
            // Property Inspector does not support the application of view keys.
            return false;
        }

        protected override ViewCompositionKey GetExplorerViewKey()
        {
            // Property Inspector does not have an explorer view.
            return null;
        }

        protected override Task NavigateToViewAsync(NavigateToViewEventArgs arg)
        {
            // Property Inspector does not support global navigation.
            return Task.CompletedTask;
        }

        protected override void RegisterGlobalNavigationViews()
        {
            // The navigation service is resolved on the first registration and reused for later
            // projects.
            if (_globalViewNavigationService == null)
            {
                _globalViewNavigationService = UiServiceProvider.Resolve<IGlobalViewNavigationService>();
            }

            _propertyInspectorViewNavigationInfo = new GlobalViewNavigationInfo(ShowPropertyInspectorViewCommand,
                GlobalView.PropertyInspector, "Bellero.PropertyInspector.Localization", "TAB_PROPERTYINSPECTOR_TITLE");
            _globalViewNavigationService.RegisterGlobalNavigationView(GlobalView.PropertyInspector, _propertyInspectorViewNavigationInfo);
        }
    }
}
