/*
 * Flat record tying an alarm_id to an integer condition value.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IBoolAlarmRecord
    {
        int alarm_id { get; set; }

        int condition { get; set; }
    }
}
