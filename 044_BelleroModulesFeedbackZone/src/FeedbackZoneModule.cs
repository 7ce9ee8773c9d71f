/*
 * Builds the feedback zone module: when dependencies are initialized it resolves
 * FeedbackZoneScreenController from the UI service provider and exposes it as the module's screen
 * controller. It names FeedbackZoneTypeRegister as its configuration file map setting.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.FeedbackZone
{
    public class FeedbackZoneModule : ModuleBase
    {
        private ScreenControllerBase screenController;

        public FeedbackZoneModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
        }

        /// <summary>
        /// This stays null until InitializeDependencies has run.
        /// </summary>
        protected override ScreenControllerBase ScreenController => screenController;

        protected override string ConfigurationFileMapSettingName()
        {
            return "FeedbackZoneTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            screenController = UiServiceProvider.Resolve<FeedbackZoneScreenController>();
        }
    }
}
