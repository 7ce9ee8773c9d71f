namespace Bellero.Tests.Recipes
{
    using System.Collections.Generic;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.RecipeManagement;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using Xunit;

    /// <summary>
    /// The recipe module as the designer's start creates it, from the type register that ships with 058: its screen
    /// controller finds every view key it needs, hands the recipe binding selector to the binding dialogs, and the
    /// recipe tab's view model comes from its key.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class RecipeModuleStartTests
    {
        [Fact]
        public void TheModuleStartsFromItsShippedTypeRegister()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var selectors = new Selectors();
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IGlobalViewNavigationService>(new Menu());
            provider.RegisterInstance<IBindingSelectorDialogManager>(selectors);
            using (ShippedTypeRegister.InCurrentDirectory("Recipe", "RecipeTypeRegister.config"))
            {
                new RecipeModule(provider).OnInitialized(null);
            }

            Assert.Equal("RecipeBindingSelectorViewModel", selectors.Registered[BindingType.Recipe].ViewModelKey);
            Assert.Equal("ToolBarViewModel", RecipeScreenController.RecipeToolBarCompositionKey.ViewModelKey);
            Assert.IsType<RecipeContainerViewModel>(provider.Resolve<object>(RecipeScreenController.RecipeContainerExplorerKey.ViewModelKey));
        }
    }
}
