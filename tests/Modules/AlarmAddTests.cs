/*
 * Adds one bool alarm to a group through the alarm undo command with a backup, using the
 * designer's domain services on an opened project. It then checks the store after the add, the
 * undo and the redo. The group is stored directly through the service and not as an undo step, so
 * the alarm add is the only step on the undo stack. The same event manager goes to the designer
 * start and to the context.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.AlarmManagement;
    using Bellero.Modules.AlarmManagement.Navigation;
    using Bellero.Modules.AlarmManagement.Undo;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// An alarm on a variable is added to its group as an undoable step; the undo deletes it and the redo brings it back
    /// from the backup with its trigger variable.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AlarmAddTests
    {
        [Fact]
        public async Task AnAddedAlarmIsDeletedByTheUndoAndComesBackWithItsVariable()
        {
            var group = new AlarmGroup { UniqueId = Guid.NewGuid(), Name = "Motors" };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IAlarmService>(project);
            await service.AddRangeAsync(new PropertyObject[] { group }, null);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            // No UniqueId is set here; the test takes the id from the stored alarm after the add
            // and uses it to check the redo.
            var alarm = new BoolAlarm
            {
                Name = "Overheat", AlarmGroupId = group.UniqueId, AlarmGroupName = group.Name,
                VariableName = new BindingValue { BindingText = "Motor1.Hot" }, MessageString = "Motor hot"
            };

            // The backup starts with null ids and the BoolAlarm object type.
            await context.AddToUndoStack(new AddAlarmUndoCommandByBackup(service, new List<AlarmObject> { alarm }, new AlarmDataBackup(service, null, ObjectType.BoolAlarm), AlarmChangeOwnerView.BoolAlarm));
            var added = Assert.Single(await service.GetByFilterAsync<AlarmObject>(a => a.AlarmGroupId == group.UniqueId).ToListAsync());

            await context.Undo();
            // After the undo, an unfiltered query returns no alarm at all.
            Assert.Empty(await service.GetByFilterAsync<AlarmObject>().ToListAsync());
            await context.Redo();

            // The redo has to restore the same id, the concrete BoolAlarm type and its binding
            // text, not a new alarm.
            var restored = Assert.IsType<BoolAlarm>(Assert.Single(await service.GetByFilterAsync<AlarmObject>().ToListAsync()));
            Assert.Equal(added.UniqueId, restored.UniqueId);
            Assert.Equal("Motor1.Hot", Assert.IsType<BindingValue>(restored.VariableName).BindingText);
        }
    }
}
