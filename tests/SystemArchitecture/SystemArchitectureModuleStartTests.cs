namespace Bellero.Tests.SystemArchitecture
{
    using System.Collections.Generic;
    using Bellero.Core.BindingManagement;
    using Bellero.Core.Events;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.SystemArchitecture;
    using Bellero.Modules.SystemArchitecture.ViewModels;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Modules;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.BindingSystem;
    using Xunit;

    /// <summary>
    /// The system architecture module as the designer's start creates it, from the type register that ships with 058:
    /// its screen controller finds every view key it needs, hands the target and equipment binding selectors to the
    /// binding dialogs, and the container of the driver and target editors comes from its key.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class SystemArchitectureModuleStartTests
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
            SystemArchitectureStart.StartModule(provider);

            Assert.Equal("TargetBindingSelectorViewModel", selectors.Registered[BindingType.Target].ViewModelKey);
            Assert.Equal("EquipmentBindingSelectorViewModel", selectors.Registered[BindingType.Equipment].ViewModelKey);
            Assert.Equal("SystemArchitectureToolBarViewModel", SystemArchitectureScreenController.SystemArchitectureToolBarCompositionKey.ViewModelKey);
            Assert.IsType<SystemArchitectureContainerViewModel>(provider.Resolve<object>(SystemArchitectureScreenController.SystemArchitectureViewCompositionKey.ViewModelKey));
        }
    }
}
