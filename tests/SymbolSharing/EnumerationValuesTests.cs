/*
 * Checks the value list of an enumeration data type. Values added out of order come back sorted, a
 * repeated numeric value is refused with ArgumentException, and lookup by name finds the entry.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System;
    using System.Linq;
    using JaldeMex.SymbolSharing;
    using Xunit;

    public class EnumerationValuesTests
    {
        [Fact]
        public void ValuesStaySortedAndAValueCannotStandTwice()
        {
            SymbolsLink Link = new SymbolsLink(null, null);
            EnumerationDataType Colors = new EnumerationDataType(Link, null, "E1", "Colors");
            Colors.BaseOfType = DataTypeKind.DINT;

            Colors.Values.Add(new ValueOfEnumerationDataType("Blue", 7));
            Colors.Values.Add(new ValueOfEnumerationDataType("Red", 1));
            Colors.Values.Add(new ValueOfEnumerationDataType("Green", 3));

            Assert.Equal(new object[] { 1, 3, 7 }, Colors.Values.GetArrayOfValues());
            // Crimson repeats Red's value 1, so it is refused even though its name is new.
            Assert.Throws<ArgumentException>(() => Colors.Values.Add(new ValueOfEnumerationDataType("Crimson", 1)));
            Assert.Equal("Green", Colors.Values.FindItemforName("Green").Name);
        }
    }
}
