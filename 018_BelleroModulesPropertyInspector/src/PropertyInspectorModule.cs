/*
 * Hooks the property inspector into the module framework: it names the configuration setting its
 * type register is read from and, when dependencies are initialized, resolves its screen
 * controller from the UI service provider.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.PropertyInspector
{
    /// <summary>
    ///     PropertyInspector Module that displays an editable set of the selected
    ///     objects' properties.
    /// </summary>
    public class PropertyInspectorModule : ModuleBase
    {
        private ScreenControllerBase _screenController;

        public PropertyInspectorModule(IUIServiceProvider uiServiceProvider)
            : base(uiServiceProvider)
        {
        }

        /// <summary>
        /// Null until InitializeDependencies has run.
        /// </summary>
        protected override ScreenControllerBase ScreenController => _screenController;

        protected override string ConfigurationFileMapSettingName()
        {
            return "PropertyInspectorTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            _screenController = UiServiceProvider.Resolve<PropertyInspectorScreenController>();
        }
    }
}
