/*
 * Represents a character literal as a leaf of the expression tree. Every text form returns the raw
 * Expression text unchanged. GetExpressionSourceDictionary and GetSingleLevelExpressionDictionary
 * instead pass that text through TOAHelper.ReturnFromParserString into a ConstantValue entry. The
 * single-level form also strips quotes with TrimStringLiteral and has TOAHelper turn the value
 * into a formula. It then registers the formula with the expression generator service and returns
 * a reference to the registered expression's ResultValue.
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
    internal class CharacterLiteralExpressionNode : TerminalNode
    {
        public CharacterLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public CharacterLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // The value is not trimmed here; only the single-level path below removes quote
            // characters.
            var cstr = TOAHelper.ReturnFromParserString(Expression);
            return new Dictionary<string, object>() { { "ConstantValue", cstr } };
        }

        public override string ToExpressionString()
        {
            return Expression;
        }

        /// <summary>
        /// tabCount is not used; the literal text comes back without indentation.
        /// </summary>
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

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            // When ExternalResource, its ScreenService or the generator service is null, eSvc is
            // null and the registration below is skipped, leaving the expression id empty.
            var eSvc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var saveExp = new Dictionary<string, object>();
            saveExp["Type"] = "Formula";
            var values = new List<object>();
            IDictionary<string, object> srcDic = new Dictionary<string, object>();
            var constantValue = TOAHelper.ReturnFromParserString(Expression);
            srcDic["ConstantValue"] = constantValue;
            // This trimming deletes every single quote rather than escaping it, unlike the
            // string-literal variant; for example 'a' becomes a.
            TrimStringLiteral(ref srcDic);
            var formulaString = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(srcDic), ref values);
            saveExp["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", formulaString);
            saveExp["Values"] = values;
            var expId = eSvc?.RegisterExpression(saveExp) ?? string.Empty;
            // The result names the Expressions object by the registered id together with its
            // ResultValue property.
            return new Dictionary<string, object>() { { "Object", new List<object>() { "Expressions", expId } }, { "Property", new List<object>() { "ResultValue" } } };
        }

        public static void TrimStringLiteral(ref IDictionary<string, object> expressionSourceDictionary)
        {
            var normalized = expressionSourceDictionary["ConstantValue"].ToString();
            // Trim removes double quotes only at the two ends, so a double quote inside the text
            // survives; the Contains test merely skips the Trim when there is none.
            if (normalized.Contains("\""))
            {
                normalized = normalized.Trim('"');
            }
            if (normalized.Contains("'"))
            {
                normalized = normalized.Replace("'", string.Empty);
            }
            expressionSourceDictionary["ConstantValue"] = normalized;
        }
    }
}
