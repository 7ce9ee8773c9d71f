/*
 * Grid rows for alarms. AlarmItemBase wraps an AlarmObject and reads and writes its properties
 * through the GridViewItem helpers. AllAlarmItem adds the alarm's group name, copied once when the
 * row is built.
 */
using Bellero.Core.TabManagement;
using Domain.Core.AlarmManagement;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems
{
    internal abstract class AlarmItemBase : GridViewItem<AlarmObject>
    {
        protected AlarmItemBase(AlarmObject alarm)
            : base(alarm)
        {
            // A non-empty MessageString is copied into the Message binding value, but only when
            // that property already holds a BindingValue.
            if (string.IsNullOrEmpty(alarm.MessageString) == false)
            {
                if (PropertyObject.GetValue(nameof(Message)) is BindingValue messageBv)
                {
                    messageBv.BindingText = alarm.MessageString;
                }
            }
        }

        public AlarmGroup AlarmGroup { get; set; }

        public AlarmType AlarmType
        {
            // An unset value reads as Level. The setter stores the enum as an int.
            get => GetValueOrDefault(AlarmType.Level);
            set => SetValue((int)value);
        }

        public object Message
        {
            get
            {
                // Order of precedence: a non-empty MessageString, then the text of a BindingValue,
                // then the raw stored value.
                var value = GetValue(nameof(Message));
                var alarmObject = (AlarmObject)PropertyObject;
                if (!string.IsNullOrEmpty(alarmObject.MessageString))
                {
                    return alarmObject.MessageString;
                }
                if (value is BindingValue bv)
                    return bv.BindingText;
                return value;
            }
            set => SetValue(value);
        }

        public int Parameter
        {
            get => GetValueOrDefault(0);
            set => SetValue(value);
        }

        public int Severity
        {
            get => GetValueOrDefault(0);
            set => SetValue(value);
        }

        public object VariableName
        {
            get => GetValue(nameof(VariableName));
            set => SetValue(value);
        }
    }

    internal class AllAlarmItem : AlarmGroupItem
    {
        internal AllAlarmItem(AlarmObject alarmBase) : base(alarmBase)
        {
            AlarmGroupName = alarmBase.AlarmGroupName;
        }

        public string AlarmGroupName { get; }
    }
}
