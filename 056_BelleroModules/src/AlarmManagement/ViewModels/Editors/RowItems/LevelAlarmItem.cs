/*
 * Row for a level alarm, adding Deadband and a Value whose editing depends on the alarm's variable
 * type.
 */
using Domain.Core.AlarmManagement;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.AlarmManagement.ViewModels.Editors.RowItems
{
    internal class LevelAlarmItem : AlarmItemBase
    {
        internal LevelAlarmItem(AlarmObject alarm) : base(alarm)
        {
        }

        public int Deadband
        {
            get => GetValueOrDefault(0);
            set => SetValue(value);
        }

        public string Value
        {
            // Never returns null: unset values give an empty string, and so does a stored null.
            get => GetValueOrDefault(string.Empty) ?? string.Empty;
            set => SetValue(value);
        }

        /// <summary>
        /// Value can be edited only when the variable type maps to a non-string primitive type.
        /// Every other property stays editable.
        /// </summary>
        protected override bool CanEditProperty(string propertyName)
        {
            return propertyName == nameof(Value)
                ? PropertyTypeMapper.ConvertVariableTypeToPrimitiveType(Model.VariableType) != PrimitiveType.String
                : true;
        }
    }
}
