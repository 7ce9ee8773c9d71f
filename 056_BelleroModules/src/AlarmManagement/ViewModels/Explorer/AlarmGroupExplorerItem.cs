/*
 * Explorer tree node for one alarm group, labelled with the group's name and the number of alarms
 * in it. The constructor fixes the id, name and order, and adds a bool-alarm child and a
 * level-alarm child that share the same alarm service. UpdateDisplayNameAsync reloads the group
 * from the service, refreshes the name and alarm count, and then raises a DisplayName change so
 * bound views re-read the label.
 */
using Bellero.Core.ExplorerManagement;
using Bellero.Modules.AlarmManagement.Interfaces;
using Bellero.Shared;
using Domain.Core.AlarmManagement;
using System;
using System.Threading.Tasks;

namespace Bellero.Modules.AlarmManagement.ViewModels.Explorer
{
    internal sealed class AlarmGroupExplorerItem : ExplorerItemBase, IDynamicNameExplorerItem, IMutability,
        IAlarmExplorerItem
    {
        private readonly IAlarmService _alarmService;
        private int _allAlarmCount;

        public AlarmGroupExplorerItem(IAlarmService service, Guid alarmGroupId, string name,
            ExplorerItemViewModelBase root, ExplorerNode parent, long order) : base(root, parent)
        {
            // Both the service and the name are rejected when null, before any child node is
            // built.
            _alarmService = service ?? throw Exceptions.ArgumentNull(nameof(service));

            Id = alarmGroupId;
            Name = name ?? throw new ArgumentNullException(nameof(name));

            Children.Add(new BoolAlarmExplorerItem(_alarmService, root, this));
            Children.Add(new LevelAlarmExplorerItem(_alarmService, root, this));

            ParentName = null;

            Order = order;
        }

        public override string DisplayName => GetDisplayName();

        public long Order { get; }

        public override string IconName => "AlarmGroup";

        public async Task UpdateDisplayNameAsync()
        {
            var alarmGroup = await _alarmService.GetByIdAsync<AlarmGroup>(Id).ConfigureAwait(true);

            // If the group is not found, the name and count stay as they were and no notification
            // is raised.
            if (alarmGroup == null)
            {
                return;
            }

            Name = alarmGroup.Name;

            // Counts the alarms whose AlarmGroupId equals the loaded group's UniqueId, not the Id
            // used for the lookup.
            _allAlarmCount = await _alarmService.GetCountAsync<AlarmObject>(a => a.AlarmGroupId == alarmGroup.UniqueId).ConfigureAwait(true);

            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(DisplayName)));
        }

        /// <summary>
        /// A group named Pumps with 3 alarms gives "Pumps (3)". The count stays 0 until the first
        /// update.
        /// </summary>
        private string GetDisplayName() => string.Format("{0} ({1})", Name, _allAlarmCount);

        /// <summary>
        /// The node can be cut, deleted and copied, but nothing can be pasted into it.
        /// </summary>
        bool IMutability.CanCut { get; } = true;
        bool IMutability.CanDelete { get; } = true;
        bool IMutability.CanCopy => true;
        bool IMutability.CanPaste => false;
        public Guid ParentId { get; set; }
        public Guid Id { get; set; }
        public string ParentName { get; }
        public string Name { get; private set; }
    }
}
