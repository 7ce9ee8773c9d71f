/*
 * AlarmDataChangedArgs holds an alarm group id and an alarm id, both fixed at construction, and
 * AlarmDataChangedEvent wraps one such instance as its EventArgs.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class AlarmDataChangedArgs
    {
        public AlarmDataChangedArgs(int alarmGroupId, int alarmId)
        {
            this.AlarmGroupId = alarmGroupId;
            this.AlarmId = alarmId;
        }

        public int AlarmGroupId { get; }

        public int AlarmId { get; }
    }

    public class AlarmDataChangedEvent : EventSubscriber<AlarmDataChangedArgs>
    {
        public AlarmDataChangedEvent(AlarmDataChangedArgs args) : base(args)
        {
        }
    }
}
