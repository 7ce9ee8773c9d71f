/*
 * Flat record linking an alarm_id to its deadband and level string.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface ILevelAlarmRecord
    {
        int alarm_id { get; set; }

        int deadband { get; set; }

        string level { get; set; }
    }
}
