/*
 * Event whose EventArgs is a LoggingRecordEventArgs, shared with the added and changed record
 * events.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingRecordRemovedEvent : EventSubscriber<LoggingRecordEventArgs>
    {
        public LoggingRecordRemovedEvent(LoggingRecordEventArgs loggingGroups) : base(loggingGroups)
        {
        }
    }
}
