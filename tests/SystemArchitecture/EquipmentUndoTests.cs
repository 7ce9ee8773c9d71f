/*
 * Stores a driver and then an equipment whose ParentId is that driver's id. It then pushes an
 * EquipmentUpdateByPatchCommand that carries one InternalName patch onto an ApplicationContext
 * whose current editor is the project. The command changes the equipment instance itself, so the
 * test reads that object's field after the push, the undo and the redo, without fetching it from
 * the service.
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
    /// A property edit of an equipment below a driver is undoable: undo gives the value before the edit back, redo the new one.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class EquipmentUndoTests
    {
        [Fact]
        public async Task UndoAndRedoOfAnEquipmentEditSetTheOldAndTheNewValue()
        {
            var driver = new Driver { UniqueId = Guid.NewGuid(), Name = "Driver1" };
            var equipment = new Equipment { UniqueId = Guid.NewGuid(), Name = "PLC1", ParentId = driver.UniqueId, InternalName = "old" };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IDriverService>(project);
            await service.AddRangeAsync(new List<Driver> { driver }, new AddOperationOptions());
            await service.AddRangeAsync(new List<Equipment> { equipment }, new AddOperationOptions());
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            // The patch names the property with nameof and carries only the new value; the
            // equipment itself still holds "old", which is the value undo puts back.
            var patches = new List<PatchInfo> { PatchInfo.Create(equipment, nameof(Equipment.InternalName), "new") };

            // Unlike the driver command, this command is given the equipment object itself and not
            // only its id and name.
            await context.AddToUndoStack(new EquipmentUpdateByPatchCommand("DriverEditor", equipment, nameof(Equipment.InternalName), service, new PatchFactory(), patches));
            Assert.Equal("new", equipment.InternalName);

            await context.Undo();
            Assert.Equal("old", equipment.InternalName);

            await context.Redo();
            Assert.Equal("new", equipment.InternalName);
        }
    }
}
