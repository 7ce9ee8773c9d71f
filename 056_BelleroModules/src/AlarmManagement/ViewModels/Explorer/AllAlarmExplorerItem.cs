/*
 * Explorer node that shows a localized all-alarms caption with the total alarm count.
 * UpdateDisplayNameAsync asks the service to count every alarm object, stores the number and
 * raises a DisplayName change so the label refreshes. The node accepts mediator messages but
 * ignores them, and it allows no cut, delete, copy or paste.
 */
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.AlarmManagement.Interfaces;
using Bellero.Shared;
using Domain.Core.AlarmManagement;
using System;
using System.Threading.Tasks;

namespace Bellero.Modules.AlarmManagement.ViewModels.Explorer
{
    internal sealed class AllAlarmExplorerItem : ExplorerItemBase, IAlarmViewMediatorComponent,
        IDynamicNameExplorerItem, IMutability
    {
        private readonly IAlarmService _alarmService;
        private int _allAlarmCount;

        internal AllAlarmExplorerItem(IAlarmService service, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
        {
            _alarmService = service ?? throw Exceptions.ArgumentNull(nameof(service));
        }

        public override string DisplayName => GetDisplayName();

        public override string IconName => "Folder";

        public void MessageFromMediator(AlarmMediatorMessage message)
        {
        }

        public async Task UpdateDisplayNameAsync()
        {
            // The always-true predicate makes the count cover all alarm objects, whatever their
            // group.
            var allAlarmCount = await _alarmService.GetCountAsync<AlarmObject>(t => true).ConfigureAwait(true);
            _allAlarmCount = allAlarmCount;
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(DisplayName)));
        }

        /// <summary>
        /// The caption comes from the Bellero.Alarm.Localization resource. With 12 alarms the label
        /// is the caption followed by "(12)", and it shows 0 until the first update.
        /// </summary>
        private string GetDisplayName() => FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Alarm.Localization", "TXT_ALARM_ALLALARMS")} ({_allAlarmCount})");
        bool IMutability.CanCut => false;
        bool IMutability.CanDelete => false;
        bool IMutability.CanCopy => false;
        bool IMutability.CanPaste => false;
    }
}
