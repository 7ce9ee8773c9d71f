/*
 * Holds an alarm id together with its deadband and its level, which is stored as text.
 */
namespace Bellero.DomainLayer.Models.Alarm
{
    using Bellero.DomainLayer.Interface.Models.Alarm;

    public class LevelAlarmRecord : ILevelAlarmRecord
    {
        public int alarm_id { get; set; }

        public int deadband { get; set; }

        public string level { get; set; }
    }
}
