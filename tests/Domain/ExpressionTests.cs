namespace Bellero.Tests.DomainLayer
{
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Xunit;

    /// <summary>
    /// An expression set on a property is parsed (Roslyn) into the expression tree that the screen keeps, written as
    /// Lua and computed by the script host; one the parser cannot read is reported as the code reports it.
    /// </summary>
    public class ExpressionTests
    {
        [Fact]
        public void AnExpressionIsParsedAndComputedAndOneWithASyntaxErrorIsReported()
        {
            var parser = ExpressionParser.CreateSingleLineParser(true);

            var node = parser.Parse(null, null, "(2 + 3) * 4");
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            var value = global.Execute("return " + node.ToLuaString());

            Assert.False(parser.HasParseError(node));
            Assert.Equal(20, System.Convert.ToInt32(value.ToValue()));
            Assert.True(parser.HasParseError(parser.Parse(null, null, "(2 + * 4")));
        }
    }
}
