/*
 * Shows, under an alarm group node in the explorer, a label counting the level alarms in that
 * group. UpdateDisplayNameAsync asks the alarm service to count the AlarmObjects whose
 * AlarmGroupId equals the parent's Id and whose record type is LevelAlarm. It stores the result
 * and raises PropertyChanged, so bound views read DisplayName again. Cut, copy, paste and delete
 * are all disabled through explicit IMutability members.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.Modules.AlarmManagement.Interfaces;
using Bellero.Shared;
using Domain.Core.AlarmManagement;

namespace Bellero.Modules.AlarmManagement.ViewModels.Explorer
{
    internal sealed class LevelAlarmExplorerItem : ExplorerItemBase, IDynamicNameExplorerItem, IMutability, IAlarmExplorerItem
    {
        private readonly IAlarmService _alarmService;
        /// <summary>
        /// Last fetched count; it is 0 until the first UpdateDisplayNameAsync call finishes, so the
        /// label shows zero before then.
        /// </summary>
        private int _alarmCount;

        public LevelAlarmExplorerItem(IAlarmService service,
                                      ExplorerItemViewModelBase root,
                                      AlarmGroupExplorerItem parent)
            : base(root, parent)
        {
            _alarmService = service ?? throw Exceptions.ArgumentNull(nameof(service));

            if (parent == null)
            {
                throw Exceptions.ArgumentNull(nameof(parent));
            }
            // ParentId scopes the count query to the owning group; the node has an empty Id and
            // Name of its own.
            ParentId = parent.Id;
            ParentName = parent.ParentName;
            Id = Guid.Empty;
            Name = string.Empty;
        }

        public override string DisplayName => GetDisplayName();

        public override string IconName => "LevelAlarm";

        public Guid ParentId { get; }

        public Guid Id { get; }

        public string ParentName { get; }

        public string Name { get; }

        /// <inheritdoc />
        public async Task UpdateDisplayNameAsync()
        {
            var count = await _alarmService.GetCountAsync<AlarmObject>(
                                                                       a => a.AlarmGroupId == ParentId && a.AlarmRecordType == AlarmRecordType.LevelAlarm).ConfigureAwait(true);

            _alarmCount = count;
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(DisplayName)));
        }

        /// <summary>
        /// Formats the localized template with the cached count under invariant culture; for
        /// example, 12 level alarms are inserted as the digits 12 whatever the UI culture is.
        /// </summary>
        private string GetDisplayName() => string.Format(CultureInfo.InvariantCulture,
                                                          LocalizationTextProvider.Default.GetLocalizedText(
                                                                                                            "Bellero.Alarm.Localization","TXT_ALARMGROUPS_LEVELLALARM"),
                                                          _alarmCount);

        #region Implementation of IMutability

        /// <inheritdoc />
        bool IMutability.CanCut => false;

        /// <inheritdoc />
        bool IMutability.CanDelete => false;

        /// <inheritdoc />
        bool IMutability.CanCopy => false;

        /// <inheritdoc />
        bool IMutability.CanPaste => false;

        #endregion
    }
}
