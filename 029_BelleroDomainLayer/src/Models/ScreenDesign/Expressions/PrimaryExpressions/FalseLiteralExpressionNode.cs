/*
 * Represents the boolean literal false as a leaf of the expression tree. Each source-dictionary
 * method returns a fresh dictionary whose ConstantValue is the boolean false, whatever the parsed
 * text was. ToNormalizedString and ToString echo the raw Expression text.
 * GetSingleLevelExpressionDictionary turns the constant into a formula through TOAHelper and
 * registers it with the expression generator service when one is reachable. It then returns a
 * reference to that expression's ResultValue.
 */
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.PrimaryExpressions
{
    internal class FalseLiteralExpressionNode : TerminalNode
    {
        public FalseLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public FalseLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // A new dictionary is built on every call, so a caller that edits the result does not
            // change what later calls return.
            return new Dictionary<string, object>() { { "ConstantValue", false } };
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return new Dictionary<string, object>() { { "ConstantValue", false } };
        }

        /// <summary>
        /// The expression and Lua forms are the fixed lowercase keyword, so they do not depend on
        /// how the source text was spelled.
        /// </summary>
        public override string ToExpressionString()
        {
            return "false";
        }

        public override string ToLuaString(int tabCount)
        {
            return "false";
        }

        /// <summary>
        /// This form returns the raw text, so it keeps the source spelling, unlike the keyword
        /// forms above.
        /// </summary>
        public override string ToNormalizedString()
        {
            return Expression;
        }

        public override string ToString()
        {
            return Expression;
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return new Dictionary<string, object>() { { "ConstantValue", false } };
        }

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            var eSvc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var saveExp = new Dictionary<string, object>();
            saveExp["Type"] = "Formula";
            var values = new List<object>();
            var formulaString = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(new Dictionary<string, object> { ["ConstantValue"] = false }), ref values);
            saveExp["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", formulaString);
            saveExp["Values"] = values;
            // With no reachable generator service the id is an empty string, and the returned
            // reference still names the Expressions object.
            var expId = eSvc?.RegisterExpression(saveExp) ?? string.Empty;
            return new Dictionary<string, object>() { { "Object", new List<object>() { "Expressions", expId } }, { "Property", new List<object>() { "ResultValue" } } };
        }
    }
}
