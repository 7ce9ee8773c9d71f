/*
 * Tests EnumValuesHelper.GetEnumValues against a Lua global whose PropertyDefinition function
 * returns a table of property definitions. An enum is found by name at the top level, or inside a
 * named struct's Default. A wrong struct or an unknown name gives null, and a missing definition
 * function gives an empty list. EnumValueItem equality is checked as well.
 */
namespace Bellero.Tests.Script
{
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.ScriptServices.Services.Helper;
    using Xunit;

    public class EnumValuesTests
    {
        /// <summary>
        /// Color is an enum at the top level. Style is an enum one level down, inside the Default
        /// of the struct Frame.
        /// </summary>
        private const string Definitions = @"
function PropertyDefinition()
  return {
    { Name = 'Color', Type = 'Enum', EnumDef = { Red = 1, Blue = 2 } },
    { Name = 'Frame', Type = 'Struct', Default = {
        { Name = 'Style', Type = 'Enum', EnumDef = { Solid = 0, Dashed = 1 } } } },
  }
end";

        /// <summary>
        /// Each test gets a new Lua global in which the script has run, so PropertyDefinition is
        /// defined.
        /// </summary>
        private static Bellero.ScriptServices.Interfaces.ScriptHost.IScriptGlobal CreateGlobal()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            global.Execute(Definitions);
            return global;
        }

        // The items are built lazily and each looks its text up through WPFLocalizeExtension, which
        // needs WPF: these tests only check where the lookup finds the enum definition.
        [Fact]
        public void EnumValuesAreFoundAtTheTopAndInsideTheParentStruct()
        {
            var global = CreateGlobal();

            Assert.NotNull(EnumValuesHelper.GetEnumValues(global, "Color", "PropertyDefinition"));
            Assert.NotNull(EnumValuesHelper.GetEnumValues(global, "Style", "PropertyDefinition", "Frame"));
            // Style exists only under Frame, so naming the parent "Other" finds nothing.
            Assert.Null(EnumValuesHelper.GetEnumValues(global, "Style", "PropertyDefinition", "Other"));
        }

        [Fact]
        public void AMissingTableGivesAnEmptyListAndAMissingKeyNull()
        {
            var global = CreateGlobal();

            // A missing definition function gives an empty list, not null, while a missing
            // property name gives null.
            Assert.Empty(EnumValuesHelper.GetEnumValues(global, "Color", "NoSuchDefinition"));
            Assert.Null(EnumValuesHelper.GetEnumValues(global, "Size", "PropertyDefinition"));
        }

        [Fact]
        public void EnumItemsWithTheSameValueDifferByText()
        {
            // Items are equal only when both value and text match.
            Assert.Equal(new EnumValueItem(1, "On"), new EnumValueItem(1, "On"));
            Assert.NotEqual(new EnumValueItem(1, "On"), new EnumValueItem(1, "Off"));
        }
    }
}
