/*
 * Adds the system-error group's enabled flag and name to a service reader.
 */
namespace Bellero.LanreLix.Interfaces.V24
{
    internal interface IAlarmServiceReader : IServiceReader
    {
        bool IsSystemErrorGroupEnabled { get; }
        string SystemErrorGroupName { get; }
    }
}
