/*
 * Registers the screen-design module. It names the configuration setting that maps its types and,
 * during dependency setup, resolves its screen controller and registers and initializes the shared
 * ScreenDesignContext instance.
 */
using Bellero.Core.ScreenDesign;
using Bellero.Core.ViewManagement;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.ScreenDesign
{
    public class ScreenDesignModule : ModuleBase
    {
        private readonly IUIServiceProvider _uiServiceProvider;
        /// <summary>
        /// Null until InitializeDependencies runs, so ScreenController returns null before then.
        /// </summary>
        private ScreenDesignScreenController _screenController;

        protected override ScreenControllerBase ScreenController => _screenController;

        public ScreenDesignModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider;
        }

        protected override string ConfigurationFileMapSettingName()
        {
            return "ScreenDesignTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            _screenController = _uiServiceProvider.Resolve<ScreenDesignScreenController>();
            // The singleton context is registered with the provider first and only then
            // initialized with that same provider.
            _uiServiceProvider.RegisterInstance<IScreenDesignContext>(ScreenDesignContext.Instance);
            ScreenDesignContext.Instance.Initialize(_uiServiceProvider);
        }
    }
}
