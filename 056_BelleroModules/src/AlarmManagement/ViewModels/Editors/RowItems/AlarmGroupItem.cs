/*
 * Grid row for one alarm in a group that exposes IsOnTrigger, Deadband and Value over the wrapped
 * AlarmObject and decides which of them are shown and editable. IsBoolAlarm is taken from the
 * record type at construction, and shown and editable always agree because CanShowProperty defers
 * to CanEditProperty.
 */
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems
{
    internal class AlarmGroupItem : AlarmItemBase
    {
        internal AlarmGroupItem(AlarmObject alarmBase) : base(alarmBase)
        {
            // Set once from the record type, so the IsOnTrigger column stays tied to what the
            // alarm was when the row was built unless IsBoolAlarm is set later.
            IsBoolAlarm = alarmBase.AlarmRecordType == AlarmRecordType.BoolAlarm;
        }

        public bool IsBoolAlarm { get; set; }

        public bool IsOnTrigger
        {
            get => GetValueOrDefault(false, "IsOnTrigger");
            set => SetValue(value, "IsOnTrigger");
        }

        public int Deadband
        {
            get => GetValueOrDefault(0, "Deadband");
            set => SetValue(value, "Deadband");
        }

        public string Value
        {
            get => GetValueOrDefault(string.Empty, "Value");
            set => SetValue(value, "Value");
        }

        protected override bool CanShowProperty(string propertyName)
        {
            // A property is shown exactly when it may be edited, so hiding one also blocks its
            // editing.
            return CanEditProperty(propertyName);
        }

        protected override bool CanEditProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IsOnTrigger):
                    // IsOnTrigger applies only to bool alarms.
                    return IsBoolAlarm;
                case nameof(Value):
                    // Value is hidden and locked when the variable type maps to a string
                    // primitive; every other property name falls through to true.
                    return PropertyTypeMapper.ConvertVariableTypeToPrimitiveType(Model.VariableType) !=
                           PrimitiveType.String;
                default:
                    return true;
            }
        }
    }
}
