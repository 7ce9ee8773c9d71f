/*
 * Read-only description of a system error: id, code, level, type, short and detailed messages, and
 * a solution text.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface ISystemError
    {
        string DetailMessage { get; }

        string ErrorCode { get; }

        int Id { get; }

        SystemErrorLevel Level { get; }

        string SimpleMessage { get; }

        string Solution { get; }

        SystemErrorType SystemErrorType { get; }
    }
}
