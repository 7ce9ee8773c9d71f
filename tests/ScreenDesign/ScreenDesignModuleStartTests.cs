namespace Bellero.Tests.ScreenDesign
{
    using System.Linq;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.ScreenDesign;
    using Bellero.Modules.ScreenDesign.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using Unity;
    using Unity.Lifetime;
    using Xunit;

    /// <summary>
    /// The screen-design module's type register as 058 ships it, read as the module start reads it (the module itself
    /// needs WPF for its screen-design context): the screen controller finds every view key it looks up, hands the graphic-object binding
    /// selector to the binding dialogs, and the explorer branches it resolves by name are registered once each.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ScreenDesignModuleStartTests
    {
        [Fact]
        public void TheScreenControllerTakesItsKeysFromTheShippedTypeRegister()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var selectors = new Selectors();
            provider.RegisterInstance<IViewManager>(new Views());
            provider.RegisterInstance<IBindingSelectorDialogManager>(selectors);
            var module = new ModuleWithoutContext(provider);
            using (ShippedTypeRegister.InCurrentDirectory("ScreenDesign", "ScreenDesignTypeRegister.config"))
            {
                module.OnInitialized(null);
            }

            var controller = module.Controller;
            Assert.Equal("GraphicObjectBindingSelectorViewModel", selectors.Registered[BindingType.GraphicObject].ViewModelKey);
            Assert.Equal("ScreenSettingsMenuView", ScreenDesignScreenController.GridSettingsToolBarCompositionKey.ViewKey);
            Assert.Equal("DuplicateGraphicObjectViewModel", ScreenDesignScreenController.DuplicateGraphicObjectStartViewCompositionKey.ViewModelKey);
            Assert.Equal(new[] { "ToolChestView", "ObjectListView", "EventsView" }, controller.ProjectLoadViewCompositionKeys.Select(k => k.ViewKey));
            // The explorer commands resolve the screen branch by name again: it must be the one the project explorer holds.
            var registrations = UnityOf(provider).Registrations.Where(r => r.RegisteredType == typeof(object)).ToList();
            Assert.Equal(typeof(ScreenDesignExplorerItemViewModel), registrations.Single(r => r.Name == "ScreenDesignExplorerItemViewModel").MappedToType);
            Assert.IsType<ContainerControlledLifetimeManager>(registrations.Single(r => r.Name == "ScreenDesignExplorerItemViewModel").LifetimeManager);
            Assert.Equal(typeof(AllScriptExplorerItemViewModel), registrations.Single(r => r.Name == "AllScriptExplorerItemViewModel").MappedToType);
        }

        /// <summary>The module as it starts, but for the screen-design context, which needs WPF.</summary>
        private sealed class ModuleWithoutContext : ScreenDesignModule
        {
            private readonly IUIServiceProvider _provider;

            public ModuleWithoutContext(IUIServiceProvider provider) : base(provider)
            {
                _provider = provider;
            }

            public ScreenDesignScreenController Controller { get; private set; }

            protected override ScreenControllerBase ScreenController => Controller;

            protected override void InitializeDependencies() => Controller = _provider.Resolve<ScreenDesignScreenController>();
        }

        private static IUnityContainer UnityOf(IUIServiceProvider provider) => provider.Resolve<IUnityContainer>();
    }
}
