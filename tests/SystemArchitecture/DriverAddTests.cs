/*
 * Starts a designer with an open project, takes the project's driver service from the client
 * factory and runs both add commands through an ApplicationContext whose current editor wraps that
 * project. Pushing a command onto the undo stack applies it, as the name check right after the two
 * pushes shows. Two undos take both adds back, and one redo brings only the driver back.
 */
namespace Bellero.Tests.SystemArchitecture
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Modules.SystemArchitecture.Undo;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.Common;
    using global::Domain.Core.SystemArchitecture;
    using Xunit;

    /// <summary>
    /// A driver is added to the target and an equipment below it, each as one undoable step of the system architecture
    /// module; the redo after an undo brings the driver back from its backup with its id.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class DriverAddTests
    {
        [Fact]
        public async Task ADriverAndAnEquipmentAreAddedAndTheDriverComesBackFromItsBackup()
        {
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IDriverService>(project);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var driver = new Driver { UniqueId = Guid.NewGuid(), Name = "Driver1" };
            var equipment = new Equipment { UniqueId = Guid.NewGuid(), Name = "PLC1", ParentId = driver.UniqueId };
            // Looks up both ids in one call with the backup get options; an id with no stored
            // object gives no entry, so the list length shows which of the two exist at each step.
            async Task<List<DriverEquipmentBase>> Objects() =>
                await service.GetByIdsAsync<DriverEquipmentBase>(new[] { driver.UniqueId, equipment.UniqueId }, GetOptions.Backup()).ToListAsync();

            await context.AddToUndoStack(new AddDriverWithBackupCommand("DriverExplorer", service, new List<Driver> { driver },
                new BaseBackupData<Driver, IDriverService>(service, new List<Driver> { driver }, ObjectType.Driver)));
            await context.AddToUndoStack(new AddEquipmentsWithBackupCommand("DriverEditor", service, new List<Equipment> { equipment },
                new BaseBackupData<Equipment, IDriverService>(service, new List<Equipment> { equipment }, ObjectType.Equipment)));
            // The names are sorted before the comparison, so the test does not depend on the order
            // the lookup returns.
            Assert.Equal(new[] { "Driver1", "PLC1" }, (await Objects()).Select(o => o.Name).OrderBy(n => n));

            await context.Undo();
            await context.Undo();
            Assert.Empty(await Objects());

            // The equipment add was undone first and the driver add last, so the one redo
            // re-applies the driver add.
            await context.Redo();
            Assert.Equal(driver.UniqueId, Assert.IsType<Driver>(Assert.Single(await Objects())).UniqueId);
        }
    }
}
