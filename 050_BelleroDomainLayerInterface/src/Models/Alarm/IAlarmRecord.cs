/*
 * Flat alarm record shape with snake_case members; msg_index and parameter are nullable, so either
 * can be absent.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IAlarmRecord
    {
        int alarm_id { get; set; }

        string equ_name { get; set; }

        int group_id { get; set; }

        string msg { get; set; }

        int? msg_index { get; set; }

        int? parameter { get; set; }

        int severity { get; set; }

        int type_id { get; set; }

        string variable { get; set; }

        int variable_id { get; set; }
    }
}
