/*
 * Message text with an optional integer index; Index may be null.
 */
namespace Bellero.DomainLayer.Interface.Models.Alarm
{
    public interface IMessage
    {
        int? Index { get; set; }

        string Message { get; set; }
    }
}
