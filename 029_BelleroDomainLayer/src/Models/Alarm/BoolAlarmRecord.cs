/*
 * Pairs an alarm id with an integer trigger condition.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using Bellero.DomainLayer.Interface.Models.Alarm;

    public class BoolAlarmRecord : IBoolAlarmRecord
    {
        public int alarm_id { get; set; }

        public int condition { get; set; }
    }
}
