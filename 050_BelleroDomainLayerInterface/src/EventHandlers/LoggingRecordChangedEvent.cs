/*
 * LoggingRecordChangedEvent wraps a LoggingRecordEventArgs, which the added and removed record
 * events share; the args expose a record id and a group id through read-only properties.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LoggingRecordChangedEvent : EventSubscriber<LoggingRecordEventArgs>
    {
        public LoggingRecordChangedEvent(LoggingRecordEventArgs loggingGroups) : base(loggingGroups)
        { }
    }
    public class LoggingRecordEventArgs
    {
        private int groupId;

        private int recordId;

        /// <summary>
        /// Record id comes first: new LoggingRecordEventArgs(5, 2) gives LoggingRecordId 5 and
        /// LoggingGroupId 2.
        /// </summary>
        public LoggingRecordEventArgs(int loggingRecordId, int loggingGroupId)
        {
            this.recordId = loggingRecordId;
            this.groupId = loggingGroupId;
        }

        public int LoggingGroupId
        {
            get
            {
                return this.groupId;
            }
        }

        public int LoggingRecordId
        {
            get
            {
                return this.recordId;
            }
        }
    }
}
