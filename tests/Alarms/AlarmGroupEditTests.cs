/*
 * Stores an alarm group holding one bool alarm bound to a variable, then renames the group through
 * an undo command pushed onto an ApplicationContext, and undoes it. The test subscribes to
 * NavigateToViewEventArgs on the same event manager that started the designer, so it can record
 * the navigation the undo publishes. A current editor for the project is set before the undo stack
 * is used. The test then checks the stored name before and after the undo, and checks that the
 * last navigation points at the group's Name in the alarm group explorer.
 */
namespace Bellero.Tests.Alarms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Modules.AlarmManagement.Undo;
    using Bellero.Tests.DomainLayer;
    using Bellero.Tests.Start;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// A rename of an alarm group that holds an alarm on a variable is an undoable step; its undo gives the group its old
    /// name and opens the alarm explorer at the group's name.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AlarmGroupEditTests
    {
        [Fact]
        public async Task AGroupRenameIsUndoneAndTheUndoOpensTheExplorerAtTheGroup()
        {
            var group = new AlarmGroup { UniqueId = Guid.NewGuid(), Name = "Motors" };
            var alarm = new BoolAlarm
            {
                UniqueId = Guid.NewGuid(), Name = "Overheat", AlarmGroupId = group.UniqueId, AlarmGroupName = group.Name,
                VariableName = new BindingValue { BindingText = "Motor1.Hot" }, MessageString = "Motor hot"
            };
            // One event manager is shared by the designer, the subscription below and the
            // ApplicationContext, so navigation published through it lands in the list.
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IAlarmService>(project);
            await service.AddRangeAsync(new PropertyObject[] { group, alarm }, null);
            var navigations = new List<NavigateToViewEventArgs>();
            // The subscription is made before any edit, so every navigation raised during the
            // rename and its undo is collected.
            events.Subscribe<NavigateToViewEventArgs>(navigations.Add);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));

            // Pushing the command also applies it: the next assertion reads the new name "Pumps"
            // back from the service before any undo.
            await context.AddToUndoStack(new AlarmGroupUpdateByPatchUndoCommand(group, service, nameof(AlarmGroup.Name),
                new List<PatchInfo> { PatchInfo.Create(group, nameof(AlarmGroup.Name), "Pumps") }, new PatchFactory()));
            Assert.Equal("Pumps", (await service.GetByIdAsync<AlarmGroup>(group.UniqueId)).Name);

            await context.Undo();

            Assert.Equal("Motors", (await service.GetByIdAsync<AlarmGroup>(group.UniqueId)).Name);
            // Last() takes the most recent navigation, which is the one the undo published, even
            // if others were recorded earlier.
            var navigation = navigations.Last();
            Assert.Equal("AlarmGroupExplorer", navigation.ViewKey);
            var target = Assert.Single(navigation.ObjectsToNavigate);
            // The single target must be the group itself: its UniqueId with the property path
            // "Name" that the rename changed.
            Assert.Equal(new object[] { group.UniqueId, nameof(AlarmGroup.Name) }, new object[] { target.UniqueId, target.PropertyFullName });
        }
    }
}
