/*
 * Stores a driver in a fresh project, builds a DriverUpdateByPatchCommand from a port patch, and
 * adds a second patch for the maker through UpdatePatchesInfo before pushing the command onto the
 * ApplicationContext's undo stack. The assertions read the same driver instance that was stored,
 * so the command changes that object in place. Undo and redo are each checked on the pair of
 * values together.
 */
namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.SystemArchitecture.Undo;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using Xunit;

    /// <summary>
    /// A driver edit that changes more than its own property (its port and, with it, its maker) is undone as a whole:
    /// undo gives every value before the edit back, redo the new ones.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverUndoTests
    {
        [Fact]
        public async Task UndoOfADriverEditRestoresWhatTheEditChangedBesidesItsProperty()
        {
            var driver = new Driver { UniqueId = Guid.NewGuid(), Name = "Driver1", PortName = "COM1", Manufacturer = "Maker A" };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IDriverService>(project);
            await service.AddRangeAsync(new List<Driver> { driver }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            // The patch is made from the driver as stored, while it still holds COM1, which is the
            // value that undo is expected to bring back.
            var patch = PatchInfo.Create(driver, nameof(Driver.PortName), "Ethernet1");
            var command = new DriverUpdateByPatchCommand("DriverEditor", driver.Name, driver.UniqueId, nameof(Driver.PortName), service, new PatchFactory(), new List<PatchInfo> { patch });
            // This patch is attached before the push, so the maker change is already part of the
            // command when it is first applied; the check after the push expects both new values.
            command.UpdatePatchesInfo(new List<PatchPropertyInfo> { PatchPropertyInfo.Create(driver, nameof(Driver.Manufacturer), "Maker B") });

            await context.AddToUndoStack(command);
            Assert.Equal(("Ethernet1", "Maker B"), (driver.PortName, driver.Manufacturer));

            await context.Undo();
            Assert.Equal(("COM1", "Maker A"), (driver.PortName, driver.Manufacturer));

            await context.Redo();
            Assert.Equal(("Ethernet1", "Maker B"), (driver.PortName, driver.Manufacturer));
        }
    }
}
