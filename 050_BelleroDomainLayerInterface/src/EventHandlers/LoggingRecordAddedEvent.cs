/*
 * Event whose EventArgs is a LoggingRecordEventArgs with record and group ids.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingRecordAddedEvent : EventSubscriber<LoggingRecordEventArgs>
    {
        public LoggingRecordAddedEvent(LoggingRecordEventArgs loggingGroups) : base(loggingGroups)
        {
        }
    }
}
