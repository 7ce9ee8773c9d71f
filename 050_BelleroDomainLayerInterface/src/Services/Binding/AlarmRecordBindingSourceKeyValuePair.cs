/*
 * Binding-source entry for an alarm record, adding alarm group, alarm type and variable details to
 * the inherited Id and Name.
 */
namespace Bellero.DomainLayer.Interface.Services.Binding
{
    public class AlarmRecordBindingSourceKeyValuePair : BindingSourceKeyValuePair
    {
        public AlarmRecordBindingSourceKeyValuePair()
        {
        }

        public int AlarmGroupId { get; set; }

        public string AlarmGroupName { get; set; }

        public string AlarmType { get; set; }

        public int VariableId { get; set; }

        public string VariableName { get; set; }

        /// <summary>
        /// Copies the five properties declared here into a new instance; the inherited Id and Name
        /// are not copied and keep their defaults.
        /// </summary>
        public AlarmRecordBindingSourceKeyValuePair Clone()
        {
            return new AlarmRecordBindingSourceKeyValuePair
            {
                AlarmGroupId = this.AlarmGroupId,
                AlarmGroupName = this.AlarmGroupName,
                VariableId = this.VariableId,
                VariableName = this.VariableName,
                AlarmType = this.AlarmType
            };
        }
    }
}
