/*
 * Checks that a page requested past an alarm group's rows in the alarm binding selector comes back
 * empty. A group and one bool alarm in it are stored through the alarm service of a freshly opened
 * designer project. The row provider is then aimed at that group, and the page asked for by
 * PageRequest(2, 2, null, null) must hold no rows.
 */
namespace Bellero.Tests.Alarms
{
    using System;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Modules.AlarmManagement;
    using Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems;
    using Bellero.Tests.DomainLayer;
    using Bellero.UI.Shared.Common;
    using global::Domain.Core.AlarmManagement;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using Xunit;

    /// <summary>
    /// The rows that the alarm binding selector shows for an alarm group: the group's row, then its alarms.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class AlarmBindingSelectorTests
    {
        [Fact]
        public async Task APageAfterTheGroupsLastAlarmIsEmpty()
        {
            var group = new AlarmGroup { UniqueId = Guid.NewGuid(), Name = "Motors" };
            var alarm = new BoolAlarm { UniqueId = Guid.NewGuid(), Name = "Overheat", AlarmGroupId = group.UniqueId, AlarmGroupName = group.Name };
            // The project is opened from the provider that StartDesigner returns, and the alarm
            // service is resolved for that project. The designer must therefore be started first.
            var provider = DomainServicesTests.StartDesigner(new EventManagerImpl(new Prism.Events.EventAggregator()));
            var project = DomainServicesTests.OpenProject(provider);
            var services = provider.Resolve<IServiceClientFactory>();
            // The group and its alarm are added in one AddRangeAsync call. The alarm refers to the
            // group through both AlarmGroupId and AlarmGroupName.
            await services.GetInstance<IAlarmService>(project).AddRangeAsync(new PropertyObject[] { group, alarm }, null);
            var rows = new AlarmBindingItemSourceProvider(project, services, provider.Resolve<IAppEnvService>(), o => new AlarmBindingRowItem(o));
            // Ties the rows to this group's id, so the only rows to page through are the group's
            // row and its single alarm.
            rows.SetRequestedObjectType(ObjectType.AlarmGroup, group.UniqueId);

            var page = await rows.GetItemsAsync(new PageRequest(2, 2, null, null));

            Assert.Empty(page);
        }
    }
}
