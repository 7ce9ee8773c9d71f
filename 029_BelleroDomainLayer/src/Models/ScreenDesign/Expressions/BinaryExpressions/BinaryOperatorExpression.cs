/*
 * Base for operator nodes in the screen-design expression tree that take two operands, Children[0]
 * and Children[1]. The string renderers render both children and join them around an operator
 * token. Normalized and plain text use Operator, while array, expression and Lua output use
 * LuaOperator. The three dictionary methods instead build a source dictionary for each child,
 * combine the pair through TOAHelper.GetExpressionData with GetFormula as the formula builder, and
 * register the result with the expression generator service. They return a reference to that
 * registered expression's ResultValue. Subclasses supply Operator and may override LuaOperator,
 * GetFormula or the renderers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions
{
    internal abstract class BinaryOperatorExpression : IntermediateNode
    {
        #region Constructor
        protected BinaryOperatorExpression(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }
        /// <summary>
        /// The SyntaxNode form passes an extra true to the base constructor, which the
        /// data-dictionary form does not.
        /// </summary>
        protected BinaryOperatorExpression(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser, true)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Token placed between the operands by ToNormalizedString and ToStringInternal, and by
        /// default also by the Lua-side renderers through LuaOperator.
        /// </summary>
        public abstract string Operator { get; }
        #endregion

        #region Overrides
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary() {
            // With fewer than two children there is nothing to combine, so an empty dictionary is
            // returned and nothing is registered.
            if(Children.Count < 2) return new Dictionary<string, object>();

            var expressionGeneratorService = ExternalResource?.ScreenService?.ExpressionGeneratorService;

            var timerLeftNode = Children.FirstOrDefault();
            var timerSource = timerLeftNode?.As<ScriptNode>().GetArrayIndirectSourceDictionary();

            var timerRightNode = Children[1];
            var timerDest = timerRightNode?.As<ScriptNode>().GetArrayIndirectSourceDictionary();

            var expValue = TOAHelper.GetExpressionData(timerSource, timerDest, GetFormula, false, false);
            // When the screen service or its expression generator is missing, the id falls back to
            // an empty string and the reference dictionary is still built.
            var expId = expressionGeneratorService?.RegisterExpression(expValue) ?? string.Empty;

            // The result points at the registered expression rather than holding a value: Object
            // is ["Expressions", id] and Property is ["ResultValue"].
            return new Dictionary<string, object>
            {
                                    { "Object", new List<object>(){"Expressions", expId} },
                                    { "Property", new List<object>(){"ResultValue"} }
                                };
        }
        /// <summary>
        /// Same flow as the array form, but built from each child's expression source dictionary
        /// and with literal trimming for string concatenation.
        /// </summary>
        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            if (Children.Count < 2) return new Dictionary<string, object>();

            var expressionGeneratorService = ExternalResource?.ScreenService?.ExpressionGeneratorService;

            var timerLeftNode = Children.FirstOrDefault();
            var timerSource = timerLeftNode?.As<ScriptNode>().GetExpressionSourceDictionary();

            var timerRightNode = Children[1];
            var timerDest = timerRightNode?.As<ScriptNode>().GetExpressionSourceDictionary();

            // A side's literal is trimmed only when this node is a string concatenation and that
            // side holds a constant value; the dictionary is passed by ref so the helper can
            // replace it.
            if (timerSource != null && timerSource.ContainsKey(TokenConstant.ConstantValue) && IsStringConcatenateExpression)
            {
                CommonHelper.TrimStringLiteral(ref timerSource);
            }
            if (timerDest != null && timerDest.ContainsKey(TokenConstant.ConstantValue) && IsStringConcatenateExpression)
            {
                CommonHelper.TrimStringLiteral(ref timerDest);
            }

            var expValue = TOAHelper.GetExpressionData(timerSource, timerDest, GetFormula, false, false);
            //Registering expression
            var expId = expressionGeneratorService?.RegisterExpression(expValue) ?? string.Empty;

            return new Dictionary<string, object>
            {
                                    { "Object", new List<object>(){"Expressions", expId} },
                                    { "Property", new List<object>(){"ResultValue"} }
                                };
        }
        public override IDictionary<string, object> GetSourceDictionary()
        {
            if (Children.Count < 2) return new Dictionary<string, object>();

            var expressionGeneratorService = ExternalResource?.ScreenService?.ExpressionGeneratorService;

            var timerLeftNode = Children.FirstOrDefault();
            var timerSource = timerLeftNode?.As<ScriptNode>().GetSourceDictionary();

            var timerRightNode = Children[1];
            var timerDest = timerRightNode?.As<ScriptNode>().GetSourceDictionary();

            var expValue = TOAHelper.GetExpressionData(timerSource, timerDest, GetFormula, false, false);
            var expId = expressionGeneratorService?.RegisterExpression(expValue) ?? string.Empty;

            return new Dictionary<string, object>
            {
                                    { "Object", new List<object>(){"Expressions", expId} },
                                    { "Property", new List<object>(){"ResultValue"} }
                                };
        }

        /// <summary>
        /// The string renderers call First and Skip(1).First without the Children.Count guard, so
        /// they need at least two children or LINQ throws InvalidOperationException.
        /// </summary>
        public override string ToArrayString()
        {
            return $"{Children.First().As<ScriptNode>().ToArrayString()}" +
                   $"{LuaOperator}" +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToArrayString()}";
        }
        public override string ToExpressionString()
        {
            return $"{Children.First().As<ScriptNode>().ToExpressionString()}" +
                   $"{LuaOperator}" +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToExpressionString()}";
        }
        /// <summary>
        /// Both operands are rendered with a tab count of 0, so they stay inline whatever tabCount
        /// is passed in.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            return $"{Children.First().As<ScriptNode>().ToLuaString(0)}" +
                   $"{LuaOperator}" +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToLuaString(0)}";
        }
        public override string ToNormalizedString()
        {
            return $"{Children.First().As<ScriptNode>().ToNormalizedString()}" +
                   $"{Operator}" +
                   $"{Children.Skip(1).First().As<ScriptNode>().ToNormalizedString()}";
        }
        #endregion

        #region Protected Functions
        /// <summary>
        /// Defaults to Operator; subclasses override it when the Lua spelling differs from the
        /// normalized token.
        /// </summary>
        protected virtual string LuaOperator => Operator;
        protected virtual string GetFormula(string left, string right)
        {
            // For a string concatenation whose operator is +, Lua's .. replaces it: left a and
            // right b give (a) .. (b), otherwise for example (a) / (b). Both operands are
            // parenthesized so their inner precedence is kept.
            return IsStringConcatenateExpression && LuaOperator == "+"
                ? string.Format(CultureInfo.InvariantCulture, "({0}) {1} ({2})", left, "..", right)
                : string.Format(CultureInfo.InvariantCulture, "({0}) {1} ({2})", left, LuaOperator, right);
        }

        /// <summary>
        /// Interpolates the child nodes themselves, so the output depends on their ToString.
        /// </summary>
        protected override string ToStringInternal()
        {
            return $"{Children.First().As<ScriptNode>()}" +
                   $"{Operator}" +
                   $"{Children.Skip(1).First().As<ScriptNode>()}";
        }

        /// <summary>
        /// Renders only the operator followed by the right operand's text, for example /x for a
        /// right child x.
        /// </summary>
        protected virtual string ToStringOfRightSide()
        {
            return $"{Operator}{Children.Skip(1).First().As<ScriptNode>()}";
        }
        #endregion
    }
}
