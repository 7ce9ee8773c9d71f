/*
 * Module entry for this area. The UI service provider goes to ModuleBase, and the type-register
 * setting name comes from ConfigurationFileMapSettingName. InitializeDependencies resolves the
 * screen controller that ScreenController returns, so ScreenController is null before that call.
 */
namespace Bellero.Modules.SystemArchitecture
{
    using Bellero.Core;
    using Bellero.Core.ViewManagement;
    using Bellero.UI.Shared.Common;

    using Domain.Core.Common;

    public sealed class SystemArchitectureModule : ModuleBase
    {
        private readonly IUIServiceProvider _uiServiceProvider;

        private SystemArchitectureScreenController _screenController;

        public SystemArchitectureModule(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider;
        }

        protected override ScreenControllerBase ScreenController
        {
            get { return _screenController; }
        }

        protected override string ConfigurationFileMapSettingName()
        {
            return "SystemArchitectureTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            _screenController = _uiServiceProvider.Resolve<SystemArchitectureScreenController>();
        }
    }
}
