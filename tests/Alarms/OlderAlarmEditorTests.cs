/*
 * Sorts two stub messages with MessageComparer and expects the smaller string-table index first.
 * The nested stub carries only an index and has the string table switched on.
 */
namespace Bellero.Tests.Alarms
{
    using System.Collections;
    using System.Linq;
    using Bellero.Modules.Alarm.ViewModels;
    using Xunit;

    /// <summary>
    /// The older alarm editor (056's Alarm/): the message column's sort.
    /// </summary>
    public class OlderAlarmEditorTests
    {
        [Fact]
        public void StringTableMessagesSortBySmallerIndexFirst()
        {
            // The larger index goes in first, so the assertion only passes if the sort actually
            // reorders the list.
            var messages = new ArrayList { new Message("7"), new Message("3") };

            messages.Sort(new MessageComparer());

            // The indexes are single digits, so text order and numeric order agree here and either
            // reading passes.
            Assert.Equal(new[] { "3", "7" }, messages.Cast<Message>().Select(m => m.MessageIndex));
        }

        private sealed class Message : IMessageViewModel
        {
            public Message(string index) => MessageIndex = index;

            public bool UseStringTable { get; set; } = true;

            public string MessageIndex { get; }

            public string DirectMessage { get; set; }

            public string IndirectMessage { get; set; }

            public bool EnableStringTable => true;

            public void OnPropertiesChanged()
            {
            }
        }
    }
}
