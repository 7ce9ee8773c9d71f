/*
 * Tests the recipe import row parser. ParseRecipeValueRow splits a row at the delimiter and keeps
 * a quoted value whole. ParseVariable hands back a quoted name and removes it from the row it gets
 * by reference.
 */
namespace Bellero.Tests.Recipes
{
    using Bellero.DomainLayer.Services.Recipe.RecipeImportHelper;
    using Xunit;

    /// <summary>The rows of a recipe import file split into their values.</summary>
    public class RecipeImportParserTests
    {
        [Fact]
        public void AQuotedFirstValueKeepsTheDelimiterItHolds()
        {
            Assert.Equal(new[] { "a,b", "1" }, RecipeImportParser.ParseRecipeValueRow("\"a,b\",1", ','));
        }

        [Fact]
        public void AnEmptyQuotedLastValueIsReadAsAnEmptyValue()
        {
            Assert.Equal(new[] { "a", "" }, RecipeImportParser.ParseRecipeValueRow("a,\"\"", ','));
        }

        [Fact]
        public void AQuotedVariableNameBeginningWithTheDelimiterIsReadWhole()
        {
            var row = "1,\",abc\",5";

            Assert.Equal(",abc", RecipeImportParser.ParseVariable(ref row, ",", 1));
            // The quoted name is taken out and its slot is left empty, so "1,\",abc\",5" becomes
            // "1,,5".
            Assert.Equal("1,,5", row);
        }
    }
}
