/*
 * Registers the recipe screens as a module: it names the type-register setting to read and hands
 * the base class the resolved RecipeScreenController.
 */
using Bellero.Core.ViewManagement;
using Bellero.UI.Shared.Common;

namespace Bellero.Modules.RecipeManagement
{
    internal sealed class RecipeModule : ModuleBase
    {
        private RecipeScreenController _screenController;
        public RecipeModule(IUIServiceProvider uiServiceProvider) : base(uiServiceProvider)
        {
        }

        protected override ScreenControllerBase ScreenController => this._screenController;
        protected override string ConfigurationFileMapSettingName() => "RecipeTypeRegister";


        protected override void InitializeDependencies()
        {
            // ScreenController returns null until this runs.
            this._screenController = UiServiceProvider.Resolve<RecipeScreenController>();
        }
    }
}
