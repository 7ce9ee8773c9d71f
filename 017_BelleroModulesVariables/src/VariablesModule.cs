/*
 * Registers the variables module's services and creates its screen controller. The base class uses
 * the setting name "VariableTypeRegister" to find the module's configuration. VariableTypeProvider
 * is registered as a singleton, so the refresh started by the controller's ProjectCreated handler
 * fills the same instance that other resolvers receive.
 */
using Bellero.Core.PropertyInspector;
using Bellero.Core.ViewManagement;
using Bellero.Modules.Variables.PropertyEditors;
using Bellero.Modules.Variables.Shared;
using Bellero.Modules.Variables.ViewModels;
using Bellero.UI.Shared.Common;
using Bellero.UI.Shared.Interfaces;

using Domain.Core.Common;

using Prism.Regions;


namespace Bellero.Modules.Variables
{
    public class VariablesModule : ModuleBase
    {
        public VariablesModule(IUIServiceProvider uiServiceProvider,
                               IRegionManager regionManager,
                               IEventManager eventManager)
            : base(uiServiceProvider)
        {
        }

        /// <summary>
        /// This stays null until InitializeDependencies has resolved the controller.
        /// </summary>
        protected override ScreenControllerBase ScreenController => _screenController;

        protected override string ConfigurationFileMapSettingName()
        {
            return "VariableTypeRegister";
        }

        protected override void InitializeDependencies()
        {
            UiServiceProvider.RegisterSingleton<VariableTypeProvider, VariableTypeProvider>();
            UiServiceProvider.RegisterSingleton<IVariableAddAction, VariableAddAction>();

            // This uses plain Register with a provider delegate rather than a singleton
            // registration.
            UiServiceProvider.Register<IVariablePropertyEditorProvider>(PropertyEditorProvider.Default<VariablePropertyEditorInfoProvider>);
            // Resolving the controller runs its constructor, which resolves the binding selector
            // dialog manager and sets VariableScreenController.Instance.
            _screenController = UiServiceProvider.Resolve<VariableScreenController>();
        }

        #region Fields

        VariableScreenController _screenController;

        #endregion
    }
}
