/*
 * Represents a string literal as a leaf of the expression tree. The source-dictionary methods and
 * ToExpressionString pass the raw Expression text through TOAHelper.ReturnFromParserString. The
 * Lua, normalized and ToString forms return the raw text as parsed. Only
 * GetSingleLevelExpressionDictionary also runs TrimStringLiteral, which removes outer double
 * quotes and escapes single quotes before TOAHelper builds the formula. The formula is then
 * registered with the expression generator service and referenced by its ResultValue.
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
    internal class StringLiteralExpressionNode : TerminalNode
    {
        public StringLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public StringLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        /// <summary>
        /// Strips leading and trailing double quotes and escapes every single quote, because the
        /// formula wraps the text in single quotes; for example "it's" becomes it\'s, so the
        /// formula holds 'it\'s' and still reads it's.
        /// </summary>
        public static void TrimStringLiteral(ref IDictionary<string, object> expressionSourceDictionary)
        {
            var normalized = expressionSourceDictionary["ConstantValue"].ToString();
            // Trim removes double quotes only at the ends, so quotes embedded in the text stay;
            // the Contains test just avoids the Trim when none exist.
            if (normalized.Contains("\""))
            {
                normalized = normalized.Trim('"');
            }
            if (normalized.Contains("'"))
            {
                normalized = normalized.Replace("'", "\\'");
            }
            expressionSourceDictionary["ConstantValue"] = normalized;
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            var cstr = TOAHelper.ReturnFromParserString(Expression);
            return new Dictionary<string, object>() { { "ConstantValue", cstr } };
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // The value here is neither trimmed nor escaped; that happens only on the single-level
            // path.
            var cstr = TOAHelper.ReturnFromParserString(Expression);
            return new Dictionary<string, object>() { { "ConstantValue", cstr } };
        }

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            var eSvc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var saveExp = new Dictionary<string, object>();
            saveExp["Type"] = "Formula";
            var values = new List<object>();
            IDictionary<string, object> srcDic = new Dictionary<string, object>();
            var constantValue = TOAHelper.ReturnFromParserString(Expression);
            srcDic["ConstantValue"] = constantValue;
            // The trim and escape must run before TOAHelper builds the formula, because srcDic is
            // read at that point and later edits would not reach the registered values.
            TrimStringLiteral(ref srcDic);
            var formulaString = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(srcDic), ref values);
            saveExp["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", formulaString); ;
            saveExp["Values"] = values;
            var expId = eSvc?.RegisterExpression(saveExp) ?? string.Empty;
            // The pair names the Expressions object by the registered id, empty when no generator
            // service was reachable, and its ResultValue property.
            return new Dictionary<string, object>() {
                                { "Object", new List<object>() { "Expressions", expId } },
                                { "Property",new List<object>() { "ResultValue" } }};
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            var cstr = TOAHelper.ReturnFromParserString(Expression);
            return new Dictionary<string, object>() { { "ConstantValue", cstr } };
        }

        public override string ToExpressionString()
        {
            // Unlike the other text forms, the expression form goes through
            // ReturnFromParserString, so it can differ from ToString for the same node.
            return TOAHelper.ReturnFromParserString(Expression);
        }

        public override string ToLuaString(int tabCount)
        {
            return Expression;
        }

        public override string ToNormalizedString()
        {
            return Expression;
        }

        public override string ToString()
        {
            return Expression;
        }
    }
}
