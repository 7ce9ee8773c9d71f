/*
 * Represents a numeric literal as a leaf of the expression tree. The three source-dictionary
 * methods and GetSingleLevelExpressionDictionary each repeat the same long-or-double choice on the
 * raw Expression text. A change to that rule must therefore be made in all four places to keep
 * them in step. The text forms return the raw text unchanged. GetSingleLevelExpressionDictionary
 * has TOAHelper build a formula from the parsed constant and registers it with the expression
 * generator service when one is reachable. It then returns a reference to that expression's
 * ResultValue.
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
    /// <summary>
    /// Terminal node for a numeric literal, stored as long when the text has no '.' and parses as
    /// long, and as double otherwise.
    /// </summary>
    internal class NumericLiteralExpressionNode : TerminalNode
    {
        public NumericLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public NumericLiteralExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser)
        {
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            // Text without '.' that parses as long stays long; anything else, such as "1e5" or
            // out-of-range digits, takes the double path.
            long lng;
            if (!Expression.Contains(".") && long.TryParse(Expression, out lng))
            {
                return new Dictionary<string, object>() { { "ConstantValue", lng } };
            }
            double dbl = 0;
            // double.TryParse leaves dbl at 0 when parsing fails, so text that is not a number
            // yields 0.0 rather than an exception; the invariant culture keeps '.' as the decimal
            // separator, so "3.5" is 3.5 on any machine.
            double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out dbl);
            return new Dictionary<string, object>() { { "ConstantValue", dbl } };
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            long lng;
            if (!Expression.Contains(".") && long.TryParse(Expression, out lng))
            {
                return new Dictionary<string, object>() { { "ConstantValue", lng } };
            }
            double dbl = 0;
            double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out dbl);
            return new Dictionary<string, object>() { { "ConstantValue", dbl } };
        }

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            var eSvc = this.ExternalResource?.ScreenService?.ExpressionGeneratorService;
            var saveExp = new Dictionary<string, object>();
            saveExp["Type"] = "Formula";
            var values = new List<object>();
            var src = new Dictionary<string, object>();
            string formulaString;
            long lng;
            // Worked cases: "42" is stored as long 42, "3.5" as double 3.5, and
            // "99999999999999999999" overflows long and becomes the double 1E+20.
            if (!Expression.Contains(".") && long.TryParse(Expression, out lng))
            {
                src["ConstantValue"] = lng;
            }
            else
            {
                double dbl = 0;
                double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out dbl);
                src["ConstantValue"] = dbl;
            }
            // src holds exactly one entry, so the formula and the values list are built from that
            // single constant.
            formulaString = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(src), ref values);
            saveExp["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", formulaString);
            saveExp["Values"] = values;
            // An unreachable generator service leaves the id empty instead of failing.
            var expId = eSvc?.RegisterExpression(saveExp) ?? string.Empty;
            return new Dictionary<string, object>() { { "Object", new List<object>() { "Expressions", expId } }, { "Property", new List<object>() { "ResultValue" } } };
        }

        /// <summary>
        /// Gives the same result as the other two source-dictionary methods, as a new dictionary on
        /// each call.
        /// </summary>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            long lng;
            if (!Expression.Contains(".") && long.TryParse(Expression, out lng))
            {
                return new Dictionary<string, object>() { { "ConstantValue", lng } };
            }
            double dbl = 0;
            double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out dbl);
            return new Dictionary<string, object>() { { "ConstantValue", dbl } };
        }

        public override string ToExpressionString()
        {
            return Expression;
        }

        /// <summary>
        /// tabCount is not used; the literal is emitted exactly as written.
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
    }
}
