/*
 * IAlarm extended with one flag, IsOnTrigger, for boolean alarms.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IBoolAlarm : IAlarm
    {
        bool IsOnTrigger { get; set; }
    }
}
