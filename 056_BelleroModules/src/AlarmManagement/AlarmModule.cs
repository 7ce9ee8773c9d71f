/*
 * Wires the alarm module into the host: InitializeDependencies resolves AlarmScreenController,
 * which then backs ScreenController, and the configuration map is read from the
 * "AlarmTypeRegister" setting.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.AlarmManagement
{
    public class AlarmModule : ModuleBase
    {
        private ScreenControllerBase _screenController;

        public AlarmModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
        }

        protected override ScreenControllerBase ScreenController => _screenController;
        protected override string ConfigurationFileMapSettingName()
        {
            return "AlarmTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            _screenController = UiServiceProvider.Resolve<AlarmScreenController>();
        }
    }
}
