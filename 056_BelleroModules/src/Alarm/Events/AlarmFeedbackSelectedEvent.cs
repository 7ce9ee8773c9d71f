/*
 * A Prism pub/sub event that is published with an alarm id and a property name, so subscribers
 * learn which property of which alarm was picked from feedback.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.Alarm.Events
{
    public class AlarmFeedbackSelectedEvent : PubSubEvent<AlarmFeedbackSelectedEventArgs>
    {
    }

    public class AlarmFeedbackSelectedEventArgs
    {
        int alarmID;
        string propertyName;

        public int AlarmID
        {
            get => alarmID;
            set => alarmID = value;
        }

        public string PropertyName
        {
            get => this.propertyName;
            set => this.propertyName = value;
        }
    }
}
