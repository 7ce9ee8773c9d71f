/*
 * Patches one alarm's message through the update-by-patch undo command and records every
 * NavigateToViewEventArgs published on the event manager, so the undo's navigation can be checked.
 * The group and the alarm are both stored before the context is created. One events instance is
 * shared by the designer start, the subscription and the context, which is how the context's
 * navigation reaches the list.
 */
namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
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
    /// An edit of an alarm on a variable is undoable, and its undo opens the editor the edit was made in at that alarm of
    /// its group.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AlarmModuleTests
    {
        [Fact]
        public async Task AnAlarmEditIsUndoneAndTheUndoOpensTheAlarmInItsGroup()
        {
            var group = new AlarmGroup { UniqueId = Guid.NewGuid(), Name = "Motors" };
            var alarm = new BoolAlarm
            {
                UniqueId = Guid.NewGuid(), Name = "Overheat", AlarmGroupId = group.UniqueId, AlarmGroupName = group.Name,
                VariableName = new BindingValue { BindingText = "Motor1.Hot" }, MessageString = "Motor hot"
            };
            var events = new EventManagerImpl(new Prism.Events.EventAggregator());
            var provider = DomainServicesTests.StartDesigner(events);
            var project = DomainServicesTests.OpenProject(provider);
            var service = provider.Resolve<IServiceClientFactory>().GetInstance<IAlarmService>(project);
            await service.AddRangeAsync(new PropertyObject[] { group, alarm }, null);
            var navigations = new List<NavigateToViewEventArgs>();
            // The subscription is made before the command is pushed, so navigations from both the
            // do step and the undo are collected.
            events.Subscribe<NavigateToViewEventArgs>(navigations.Add);
            var context = new ApplicationContext(events);
            context.SetCurrentEditor(new CurrentEditorTests.Editor(project));
            var patches = new List<PatchInfo> { PatchInfo.Create(alarm, nameof(AlarmObject.MessageString), "Motor 1 hot") };

            // The check that follows reads the local alarm object, so the do step is seen on the
            // object passed to the command, not only in the store.
            await context.AddToUndoStack(new AlarmUpdateByPatchUndoCommand(service, alarm, patches, nameof(AlarmObject.MessageString), new PatchFactory(), AlarmChangeOwnerView.BoolAlarm));
            Assert.Equal("Motor 1 hot", alarm.MessageString);

            await context.Undo();

            Assert.Equal("Motor hot", alarm.MessageString);
            // The undo is the last step taken, so the last recorded navigation is the undo's.
            var navigation = navigations.Last();
            Assert.Equal("BoolAlarmEditor", navigation.ViewKey);
            var target = Assert.Single(navigation.ObjectsToNavigate);
            // The target carries the alarm's id, its group's id as the single parent, and the name
            // of the patched property.
            Assert.Equal(new object[] { alarm.UniqueId, group.UniqueId, nameof(AlarmObject.MessageString) }, new object[] { target.UniqueId, target.ParentIds.Single(), target.PropertyFullName });
        }
    }
}
