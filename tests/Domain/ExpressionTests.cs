/*
 * Checks the expression parser on C# style text: the tree it builds, the Lua it writes, the
 * dictionary it saves, and whether the script host can run or load that Lua. Most tests parse with
 * a target service built by Answers.Create from a dictionary keyed by member name, with the
 * variable and screen services set to null. They then assert on one saved entry or one Lua string.
 * One test records the formula the parser registers with the screen's expression generator.
 * Another runs the code generator over a screen and loads the Lua file it writes.
 */
namespace Bellero.Tests.DomainLayer
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Xunit;
    using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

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
            // ToLuaString gives an expression, so "return " makes it a chunk whose result comes
            // back; (2 + 3) * 4 gives 20, and Convert.ToInt32 accepts any numeric type the host
            // returns.
            var value = global.Execute("return " + node.ToLuaString());

            Assert.False(parser.HasParseError(node));
            Assert.Equal(20, System.Convert.ToInt32(value.ToValue()));
            // A missing operand and closing parenthesis must still give a node, with the error
            // flagged on it rather than thrown.
            Assert.True(parser.HasParseError(parser.Parse(null, null, "(2 + * 4")));
        }

        [Fact]
        public void AMathMemberPathIsKeptAsAPlainIdentifierWithoutABinding()
        {
            // "Math." paths make no binding source, so the member stays a name in the expression tree.
            var target = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers.Create<Bellero.DomainLayer.Interface.Services.ITargetService>(
                new System.Collections.Generic.Dictionary<string, object> { ["VariableService"] = null });
            var node = Bellero.DomainLayer.Models.Binding.Expression.ExpressionHelper.GetExpressionNode(target, "Math.PI");

            Assert.Equal("Math.PI", node.ToString());
        }

        /// <summary>
        /// The target answers null for VariableService and ScreenService, so the parser has no
        /// variables or screens to resolve names such as a.b against.
        /// </summary>
        private static ScriptNode ParseWithoutVariables(string script) =>
            ExpressionParser.CreateSingleLineParser(true).Parse(
                Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers.Create<Bellero.DomainLayer.Interface.Services.ITargetService>(
                    new Dictionary<string, object> { ["VariableService"] = null, ["ScreenService"] = null }),
                null,
                script);

        [Fact]
        public void AModuloAssignmentToAMemberWritesTheMemberBack()
        {
            // Lua has no compound assignment, so %= is written out with the member on both sides:
            // a.b %= 3 becomes a.b = a.b%3.
            Assert.Equal("a.b = a.b%3", ParseWithoutVariables("a.b %= 3").ToLuaString(0));
        }

        [Fact]
        public void AnAssignmentToAnArrayElementKeepsItsPathWhenSavedAgain()
        {
            var node = ParseWithoutVariables("a.b[2] += 3");
            // The first save's result is dropped; the assertion reads a second save of the same
            // node, which must still hold the element path.
            node.GetSourceDictionary();

            // The element index is saved counted from 1.
            Assert.Equal(new object[] { "b", 3 }, ((IDictionary<string, object>)node.GetSourceDictionary()["Method"])["Property"]);
        }

        [Fact]
        public void ExportingTheOperationLogWithAppendAppendsToTheFile()
        {
            var method = (IDictionary<string, object>)ParseWithoutVariables("ExportOperationLog.Append()").GetSourceDictionary()["Method"];

            // With object arguments Assert.Equal compares by Equals, so AppendFile must be the
            // boolean true, not the text "true".
            Assert.Equal(true, method["AppendFile"]);
        }

        [Fact]
        public void ADateAndTimeWithAMonthThatIsNoNumberTakesJanuary()
        {
            // Month is a name, not a number, so month 1 is taken, and the constant is the Unix
            // time of the same call with January.
            var value = ParseWithoutVariables("DateAndTime(2024, Month, 5, 1, 2, 3)").GetSourceDictionary()["ConstantValue"];

            Assert.Equal(Bellero.DomainLayer.Helpers.UnixTime.ToUnixTime(new DateTime(2024, 1, 5, 1, 2, 3)), value);
        }

        [Fact]
        public void ALanguageChangeWithoutArgumentsLeavesTheLanguageUnset()
        {
            var method = (IDictionary<string, object>)ParseWithoutVariables("LanguageChange()").GetSourceDictionary()["Method"];

            Assert.Null(method["Value"]);
        }

        [Fact]
        public void ATemplateCallSavedWithoutItsArgumentListGivesNoArguments()
        {
            // Builds the saved form of a plain property name node.
            IDictionary<string, object> Name(string name) => new Dictionary<string, object> { ["Type"] = "IdentifierName", ["ObjectType"] = "Property", ["Expression"] = name };
            // A saved invocation of KEApi.TemplateFunc that holds only the member access and no
            // argument list entry; Parse takes this dictionary in place of text.
            var call = new Dictionary<string, object>
            {
                ["Type"] = "InvocationExpression",
                ["Expression"] = new List<object> { new Dictionary<string, object> { ["Type"] = "SimpleMemberAccessExpression", ["Expression"] = new List<object> { Name("KEApi"), Name("TemplateFunc") } } },
            };

            var method = (IDictionary<string, object>)ExpressionParser.CreateSingleLineParser(true).Parse(null, null, call).GetSourceDictionary()["Method"];

            // The absent argument list is read as zero arguments, saved as the int 0.
            Assert.Equal(0, method["Count"]);
        }

        [Fact]
        public void AnUnsignedRightShiftIsKeptAndANullCoalescingIsNotTakenForOne()
        {
            // >>> is kept in the tree's text, while 8 ?? 1 must not be read as a shift and gives
            // empty text.
            Assert.Equal("8>>>1", ParseWithoutVariables("8 >>> 1").ToString());
            Assert.Equal(string.Empty, ParseWithoutVariables("8 ?? 1").ToString());
        }

        [Fact]
        public void AUnaryPlusIsComputedInLua()
        {
            var node = ExpressionParser.CreateSingleLineParser(true).Parse(null, null, "2 * +3");

            // Lua has no unary plus, so the written Lua must still compute 2 * +3 as 6.
            Assert.Equal(6, System.Convert.ToInt32(ScriptService.CreateGlobal(ScriptLanguages.Lua).Execute("return " + node.ToLuaString()).ToValue()));
        }

        [Fact]
        public void ANumberInExponentFormKeepsItsValue()
        {
            var node = ExpressionParser.CreateSingleLineParser(true).Parse(null, null, "1e3");

            // The constant must be the double 1000.0; Assert.Equal compares the boxed values by
            // Equals, and a boxed int 1000 would not be equal.
            Assert.Equal(1000.0, node.GetSourceDictionary()["ConstantValue"]);
        }

        [Fact]
        public void AnIfComparingWithATextIsWrittenAsLuaThatLoads()
        {
            var lua = ExpressionParser.CreateSingleLineParser(true).Parse(null, null, "if (Mode == \"Auto\") { }").ToLuaString();
            // The Lua is passed in as the variable code and only compiled inside a table
            // constructor, 'return { ' .. code .. ' }'; load gives nil on a syntax error, so the
            // result is true only if it compiles.
            var loads = ScriptService.CreateGlobal(ScriptLanguages.Lua).Execute("return load('return { ' .. code .. ' }') ~= nil", new KeyValuePair<string, object>("code", lua));

            Assert.Equal(true, loads.ToValue());
        }

        [Fact]
        public void ATextWithAnApostropheIsRegisteredAsAFormulaThatReadsIt()
        {
            var formulas = new FormulaRecorder();
            var screens = Answers.Create<IScreenService>(new Dictionary<string, object> { ["ExpressionGeneratorService"] = formulas });
            var target = Answers.Create<ITargetService>(new Dictionary<string, object> { ["ScreenService"] = screens });

            // Building the single-level dictionary registers the text as a formula;
            // FormulaRecorder keeps that formula, and Lua must evaluate it back to it's with the
            // apostrophe intact.
            ExpressionParser.CreateSingleLineParser(true).Parse(target, null, "\"it's\"").GetSingleLevelExpressionDictionary();

            Assert.Equal("it's", ScriptService.CreateGlobal(ScriptLanguages.Lua).Execute("return " + formulas.Formula).ToValue());
        }

        [Fact]
        public void AConverterWithOnlyAReverseExpressionIsWrittenAsLuaThatLoads()
        {
            // A converter with a Reverse expression and no other, on the Value property of a Label
            // that is the screen's only graphical object.
            var converter = new Dictionary<string, object>
            {
                ["Properties"] = new List<object> { new Dictionary<string, object> { ["Name"] = "Reverse", ["Value"] = "2 * 3" } }
            };
            var property = new Dictionary<string, object> { ["Name"] = "Value", ["FullName"] = "Value", ["Value"] = 1, ["Converter"] = converter };
            var root = new Dictionary<string, object> { ["Type"] = "Label", ["Name"] = "Label1", ["Properties"] = new List<object> { property } };
            // The screen has Id 1, which the test expects to become the file name Panel1.lua, and
            // one property object.
            var screen = Answers.Create<Bellero.DomainLayer.Interface.Models.ScreenDesign.IScreenModel>(new Dictionary<string, object>
            {
                ["Id"] = 1,
                ["GetSaveDictionary"] = new Dictionary<string, object> { ["Type"] = "Screen", ["Name"] = "Screen1", ["GraphicalObjects"] = root },
                ["PropertyObjects"] = new System.Collections.ObjectModel.ObservableCollection<Bellero.SharedInterfaces.Interfaces.IPropertyObject>
                {
                    Answers.Create<Bellero.SharedInterfaces.Interfaces.IPropertyObject>(new Dictionary<string, object>())
                }
            });
            var scripts = Answers.Create<Bellero.ScriptServices.Interfaces.IScriptAccessService>(new Dictionary<string, object> { ["ContainerTypes"] = new string[0] });
            var compounds = Answers.Create<ICompoundAccessService>(new Dictionary<string, object> { ["CompoundObjectTypes"] = new List<string>() });
            var target = Answers.Create<ITargetService>(new Dictionary<string, object>
            {
                ["ScriptAccessor"] = scripts, ["CompoundAccessor"] = compounds, ["VariableService"] = null, ["ScreenService"] = null
            });
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "conv-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            try
            {
                // Generate writes the screen's Lua into the folder; load compiles the file without
                // running it and gives nil on a syntax error.
                new Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.CodeGenerator(target).Generate(screen, folder);
                var lua = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "Panel1.lua"));
                var loads = ScriptService.CreateGlobal(ScriptLanguages.Lua).Execute("return load(code) ~= nil", new KeyValuePair<string, object>("code", lua));

                Assert.Equal(true, loads.ToValue());
            }
            finally
            {
                // The finally removes the temporary folder even when Generate or an assertion
                // throws.
                System.IO.Directory.Delete(folder, true);
            }
        }

        /// <summary>Keeps the formula of the expression registered last, as the screen's expression generator receives it.</summary>
        private sealed class FormulaRecorder : IExpressionGeneratorService
        {
            public string Formula { get; private set; }

            public void ClearRegisteredExpressions() { }

            public string RegisterExpression(IDictionary<string, object> data)
            {
                // Only the Formula entry of the registration data is kept, and every registration
                // gets the same name back.
                Formula = (string)data["Formula"];
                return "Expression0";
            }

            public void UpdateRegisteredExpression(string name, object decimalPoint, object round, bool isUnaryMinus = false) { }
        }
    }
}
