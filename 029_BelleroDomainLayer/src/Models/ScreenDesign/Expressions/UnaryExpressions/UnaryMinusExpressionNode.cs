/*
 * Models unary minus in a screen-design expression tree, with the operand as the first child;
 * every method requires that child to exist. Requests for source data are passed on to the
 * operand. When the result holds a "ConstantValue", that number is negated in place, and otherwise
 * expression dictionaries get an "IsUnaryMinus" flag. GetSingleLevelExpressionDictionary instead
 * builds and registers a "Formula" dictionary, putting the minus sign into the formula text for
 * member-access operands. String forms prefix "-" to the operand's text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
    internal class UnaryMinusExpressionNode : IntermediateNode
    {
        private ITargetService _targetService;
        public UnaryMinusExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
            _targetService = service;
        }

        public UnaryMinusExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
            _targetService = service;
            // The raw node text is kept for the array-indirect check in
            // GetSingleLevelExpressionDictionary.
            Expression = node.ToString();
        }


        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            var result = Children.First().As<ScriptNode>().GetArrayIndirectSourceDictionary();
            if (result.ContainsKey("ConstantValue"))
            {
                // Only constants are changed here; a non-constant array-indirect result is
                // returned without any minus marker.
                SetConstantValueInDictionary(result);
            }

            return result;
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            var result = Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
            // A child constant 5 comes back as ConstantValue -5, while a non-constant child
            // instead gets IsUnaryMinus set to true.
            if (!result.ContainsKey("ConstantValue"))
            {
                result.Add("IsUnaryMinus", true);
            }
            else
            {
                SetConstantValueInDictionary(result);
            }

            return result;
        }

        public override IDictionary<string, object> GetSingleLevelExpressionDictionary()
        {
            // A missing link in the service chain yields a null service, which is handled when the
            // expression is registered.
            var expressionService = ExternalResource?.ScreenService?.ExpressionGeneratorService;

            var expressionDictionary = new Dictionary<string, object>();
            expressionDictionary["Type"] = "Formula";
            var values = new List<object>();
            bool isMemberAccessExpression = false;
            IDictionary<string, object> targetData = new Dictionary<string, object>();
            // Member-access operands carry no sign in their data, so the "-" is added to the
            // formula text further down.
            if (Children.First().As<ScriptNode>() is SimpleMemberAccessExpressionNode memberAccessNode)
            {
                isMemberAccessExpression = true;
                // Array-indirect bindings are read through this node's own
                // GetArrayIndirectSourceDictionary. Other bindings come from the member node's
                // binding node via ExpressionHelper.
                if (BindingHelper.IsArrayIndirect(Expression))
                {
                    targetData = GetArrayIndirectSourceDictionary();
                }
                else
                {
                    targetData = ExpressionHelper.GetLuaDictionaryforBindSource(memberAccessNode.BindingNode, _targetService);
                }
            }
            else
            {
                targetData = Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
                if (!targetData.ContainsKey("ConstantValue"))
                {
                    targetData.Add("IsUnaryMinus", true);
                    // A non-constant operand that is not a member access returns the flagged child
                    // dictionary directly, and no Formula is registered.
                    return targetData;
                }
                else
                {
                    // The constant is already negated, so isMemberAccessExpression stays false and
                    // no "-" is added to the formula.
                    SetConstantValueInDictionary(targetData);
                }
            }

            // CheckAndRegisterValues fills values through ref, and the formula text it returns is
            // stored together with that list.
            var expression = TOAHelper.CheckAndRegisterValues(TOAHelper.GetTargetData(targetData), ref values);
            // For a member-access operand whose formula text is e, the result is "(-e)"; in every
            // other case it is "(e)".
            expressionDictionary["Formula"] = string.Format(CultureInfo.InvariantCulture, "({0})", isMemberAccessExpression ? "-" + expression : expression);
            expressionDictionary["Values"] = values;

            // Without a service the returned reference holds an empty string instead of a
            // registered name.
            string regExpression = expressionService?.RegisterExpression(expressionDictionary) ?? string.Empty;
            return new Dictionary<string, object> { { "Object", new List<object> { "Expressions", regExpression } }, { "Property", new List<object> { "ResultValue" } } };
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            var result = Children.First().As<ScriptNode>().GetSourceDictionary();
            if (result.ContainsKey("ConstantValue"))
            {
                SetConstantValueInDictionary(result);
            }

            return result;
        }

        public override string ToLuaString(int tabCount)
        {
            // The tab count is not passed on; the operand is written with 0.
            return "-" + Children.First().As<ScriptNode>().ToLuaString(0);
        }

        public override string ToNormalizedString()
        {
            return "-" + Children.First().As<ScriptNode>().ToNormalizedString();
        }

        protected override string ToStringInternal()
        {
            return "-" + Children.First().As<ScriptNode>().ToString();
        }

        /// <summary>
        /// Only long, int, double and float values are negated; a constant of any other type is
        /// left as it was.
        /// </summary>
        private static void SetConstantValueInDictionary(IDictionary<string, object> dic)
        {
            var constantValue = dic["ConstantValue"];
            switch (constantValue)
            {
                case long longValue:
                    dic["ConstantValue"] = -longValue;
                    break;
                case int intValue:
                    dic["ConstantValue"] = -intValue;
                    break;
                case double doubleValue:
                    dic["ConstantValue"] = -doubleValue;
                    break;
                case float floatValue:
                    dic["ConstantValue"] = -floatValue;
                    break;
            }
        }
    }
}
