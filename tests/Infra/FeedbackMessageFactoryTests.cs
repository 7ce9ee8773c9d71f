using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.Infrastructure.FeedbackMessages;
using Xunit;

namespace Bellero.Tests.Infra
{
    /// <summary>
    /// The feedback zone turns the alarm service's validation items into messages: operation-log
    /// entries and alarms get their own kinds, and an alarm of all alarms says so in its path.
    /// </summary>
    public class FeedbackMessageFactoryTests
    {
        [Fact]
        public void AlarmServiceItemsBecomeOperationLogOrAlarmMessages()
        {
            var factory = new FeedbackMessageFactory(null, null);
            var identifier = new ErrorIdentifier(ErrorLevels.Error, 1);

            var log = factory.GetFeedbackMessage(new OperationLogFeedbackItem(identifier, "Interval"));
            var alarm = factory.GetFeedbackMessage(new AlarmFeedbackItem(identifier, 3, 1, "AllAlarm", "Trigger"));

            Assert.IsType<OperationLogFeedbackMessage>(log);
            Assert.Equal("OperationLog", log.Path);
            Assert.IsType<AlarmFeedbackMessage>(alarm);
            Assert.Equal("All Alarms", alarm.Path);
            Assert.Equal("Trigger", alarm.Property);
            Assert.Equal(ErrorLevels.Error, alarm.MessageType);
        }
    }
}
