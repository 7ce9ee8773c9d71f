/*
 * Represents the boolean literal true as a leaf of the expression tree. Each source-dictionary
 * method yields a ConstantValue of the boolean true. GetArrayIndirectSourceDictionary delegates to
 * GetSourceDictionary, so overriding the latter changes both. The expression and Lua forms are the
 * fixed keyword true, while the normalized and ToString forms echo the raw text.
 * GetSingleLevelExpressionDictionary builds a formula from the constant through TOAHelper,
 * registers it when a generator service is reachable, and returns a reference to its ResultValue.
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
    internal class TrueLiteralExpressionNode : TerminalNode
    {
        public TrueLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public TrueLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            return new Dictionary<string, object>() { { "ConstantValue", true } };
        }
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            // Each call still gets a new dictionary, because GetSourceDictionary builds one every
            // time.
            return GetSourceDictionary();
        }

        public override string ToExpressionString()
        {
            return "true";
        }

        public override string ToLuaString(int tabCount)
        {
            return "true";
        }

        /// <summary>
        /// The raw Expression text is returned here, so this form keeps the source spelling while
        /// ToExpressionString always gives lowercase true.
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
            return new Dictionary<string, object>() { { "ConstantValue", true } };
        }

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            var eSvc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var saveExp = new Dictionary<string, object>();
            saveExp["Type"] = "Formula";
            var values = new List<object>();
            var formulaString = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(new Dictionary<string, object> { ["ConstantValue"] = true }), ref values);
            saveExp["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", formulaString);
            saveExp["Values"] = values;
            // A null anywhere in the service chain gives an empty id rather than an exception.
            var expId = eSvc?.RegisterExpression(saveExp) ?? string.Empty;
            return new Dictionary<string, object>() { { "Object", new List<object>() { "Expressions", expId } }, { "Property", new List<object>() { "ResultValue" } } };
        }
    }
}
