using System.Linq;
using Bellero.Infrastructure.Comparers;
using Xunit;

namespace Bellero.Tests.Infra
{
    /// <summary>
    /// The order of alarm, trigger and language-table names: numbers inside names by value.
    /// </summary>
    public class AlphanumericComparerTests
    {
        [Fact]
        public void NamesSortByTheNumbersInThem()
        {
            var names = new[] { "Alarm10", "alarm2", null, "Alarm", "Alarm02b", "Alarm2a", "Tank9", "Tank10" };

            var sorted = names.OrderBy(n => n, new AlphanumericComparer()).ToArray();

            Assert.Equal(new[] { null, "Alarm", "alarm2", "Alarm2a", "Alarm02b", "Alarm10", "Tank9", "Tank10" }, sorted);
        }
    }
}
