namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.SystemArchitecture.Helpers;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using global::Domain.Core.TargetManagement;
    using Xunit;

    /// <summary>
    /// A driver's ports are the panel's ports of the kinds that the shipped PLC catalogue (DeviceInfo in the data folder)
    /// gives its models' module, the Ethernet ports as one.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverFolderTests
    {
        [Fact]
        public async Task TheDriversPortsAreThePanelsPortsOfItsModelsKind()
        {
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var targets = provider.Resolve<IServiceClientFactory>().GetInstance<ITargetService>(project);
            await ((IServiceBase)targets).AddRangeAsync(new List<Target> { new Target { TargetDeviceInfo = new TargetDeviceInfo { Ports = { "COM1", "Ethernet1", "Ethernet2", "USB1" } } } }, new AddOperationOptions());
            var driver = new Driver { UniqueId = Guid.NewGuid(), InternalName = "ModbusTCP" };

            Assert.Equal(new[] { "Ethernet" }, await DriverHelper.GetSupportedPorts(driver, targets, provider.GetDomainService<IDeviceInfo>()));
        }
    }
}
