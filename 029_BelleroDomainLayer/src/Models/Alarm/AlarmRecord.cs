/*
 * A flat record of one alarm's identifiers, message, index, parameter, severity and variable,
 * using snake_case property names.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using Bellero.DomainLayer.Interface.Models.Alarm;

    public class AlarmRecord : IAlarmRecord
    {
        public int alarm_id { get; set; }

        public string equ_name { get; set; }

        public int group_id { get; set; }

        public string msg { get; set; }

        /// <summary>
        /// The message index and parameter are nullable, so either can be absent.
        /// </summary>
        public int? msg_index { get; set; }

        public int? parameter { get; set; }

        public int severity { get; set; }

        public int type_id { get; set; }

        public string variable { get; set; }

        public int variable_id { get; set; }
    }
}
