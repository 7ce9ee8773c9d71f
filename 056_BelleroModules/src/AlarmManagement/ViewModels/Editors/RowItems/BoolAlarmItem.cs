/*
 * Row for a boolean alarm, adding the IsOnTrigger flag, which reads false when unset.
 */
using Domain.Core.AlarmManagement;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems
{
    internal class BoolAlarmItem : AlarmItemBase
    {

        internal BoolAlarmItem(AlarmObject alarm) : base(alarm) { }

        public bool IsOnTrigger
        {
            get => GetValueOrDefault(false);
            set => SetValue(value);
        }
    }
}
