/*
 * Alarm extended with a level string and an integer deadband.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface ILevelAlarm : IAlarm
    {
        int Deadband { get; set; }

        string Level { get; set; }
    }
}
