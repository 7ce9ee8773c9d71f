/*
 * Models a type cast inside a screen-design expression tree, holding the cast type name in
 * CastExpression and the operand as the first child. A node is built either from a saved
 * dictionary, which supplies the cast name under the "CastExpression" key, or from a syntax node,
 * whose first child gives the cast name and whose last child is parsed into the operand. To
 * produce source data, the operand's dictionary is wrapped in a call to the ExpLib conversion
 * function looked up for the cast name. That call is registered with the expression generator
 * service and returned as a reference to the registered expression's ResultValue. Every string
 * form writes the cast name in parentheses before the operand's text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal sealed class CastExpressionNode : IntermediateNode
    {
        /// <summary>
        /// The static cast table is shared by all instances. Each node keeps its own
        /// expressionService, taken from the target service it was built with.
        /// </summary>
        private static IDictionary<string, string> castFuncList;
        private IExpressionGeneratorService expressionService;

        static CastExpressionNode()
        {
            // Keys are upper-case because each lookup upper-cases the cast name first; BYTE shares
            // its function with USINT, and WORD shares its function with UINT.
            castFuncList = new Dictionary<string, string>()
            {
                { "SINT", "ExpLib.toInt8" },
                { "USINT", "ExpLib.toUint8" },
                { "BYTE", "ExpLib.toUint8" },
                { "INT", "ExpLib.toInt16" },
                { "UINT", "ExpLib.toUint16" },
                { "WORD", "ExpLib.toUint16" },
                { "DINT", "ExpLib.toInt32" },
            };
        }

        public CastExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
            expressionService = service?.ScreenService?.ExpressionGeneratorService;
            if (data != null && data.ContainsKey("CastExpression"))
            {
                // A stored value that is not a string leaves CastExpression null.
                CastExpression = data["CastExpression"] as string;
            }
        }

        public CastExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser, bool isLineCommentAvailable = true)
            : base(service, rootNode, node, parser)
        {
            // CastExpression is not set here; for syntax-built nodes it is assigned in
            // AddChildNodesFromSyntaxNode.
            expressionService = service?.ScreenService?.ExpressionGeneratorService;
        }


        public string CastExpression { get; private set; }


        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            // With no operand child the result is an empty dictionary, and nothing is registered.
            if (Children.Count > 0)
            {
                var child = Children[0];
                IDictionary<string, object> dic = child.As<ScriptNode>()?.GetExpressionSourceDictionary();
                return GenerateSourceDictionary(dic);
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // Unlike GetExpressionSourceDictionary, this takes the operand's data from the first
            // grandchild, so both the first child and that child's first child must exist.
            if ((Children.Count > 0) && Children[0].Children.Count > 0)
            {
                var leftParent = Children[0];
                var child = leftParent.Children.FirstOrDefault();
                IDictionary<string, object> dic = child.As<ScriptNode>()?.GetSourceDictionary();
                return GenerateSourceDictionary(dic);
            }
            else
            {
                return new Dictionary<string, object>();
            }
        }

        public IDictionary<string, object> GenerateSourceDictionary(IDictionary<string, object> left)
        {
            IDictionary<string, object> targetDictionary = null;
            var expression = string.Empty;
            // The lookup ignores case by using an invariant upper-case copy, so "int" becomes
            // "INT" and maps to "ExpLib.toInt16". A name missing from the table gives an empty
            // function name, which leaves the formula as just the operand in parentheses.
            var func = castFuncList.ContainsKey(CastExpression.ToUpper(CultureInfo.InvariantCulture))? castFuncList[CastExpression.ToUpper(CultureInfo.InvariantCulture)] : string.Empty;
            // Only the right-hand operand text y is used: with y as "v1" and cast INT, the formula
            // text is "ExpLib.toInt16(v1)".
            targetDictionary = TOAHelper.GetExpressionData(null, left, (x, y) => string.Format(CultureInfo.InvariantCulture, "{0}({1})", func, y), onlyRight: true);
            // Without an expression service the registered name is null, and the returned
            // reference carries that null.
            expression = expressionService?.RegisterExpression(targetDictionary);
            return new Dictionary<string, object>
            {
                { "Object", new List<object> { "Expressions", expression } },
                { "Property", new List<object> { "ResultValue" } },
            };
        }

        public override string ToExpressionString()
        {
            return "(" + CastExpression + ")" + Children?.FirstOrDefault()?.As<ScriptNode>()?.ToExpressionString();
        }

        /// <summary>
        /// Lua output writes the cast as plain text rather than as an ExpLib call, and the tab
        /// count is not passed on to the operand.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            return "(" + CastExpression + ")" + Children?.FirstOrDefault()?.As<ScriptNode>()?.ToLuaString(0);
        }

        public override string ToNormalizedString()
        {
            return "(" + CastExpression + ")" + Children?.FirstOrDefault()?.As<ScriptNode>()?.ToNormalizedString();
        }

        public override string ToString()
        {
            return "(" + CastExpression + ")" + Children?.FirstOrDefault()?.As<ScriptNode>()?.ToString();
        }

        protected sealed override void AddChildNodesFromSyntaxNode(SyntaxNode node)
        {
            var nodes = node.ChildNodes();
            if (nodes != null && nodes.Any())
            {
                // A null type text falls back to "SINT". The last child, not the first, is the
                // operand: for "(INT)x" the name is "INT" and "x" is parsed.
                CastExpression = nodes.FirstOrDefault()?.ToString() ?? "SINT";
                this.AddChild(this.Parser.Parse(ExternalResource, RootNode, nodes.LastOrDefault()));
            }
        }

        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
            base.GetSaveDictionaryInternal(data);
            // Written under the same key the dictionary constructor reads, so a saved node gets
            // its cast name back. Add requires that the base call has not already stored this key.
            data.Add("CastExpression", CastExpression);
            return data;
        }

        protected override string ToStringInternal()
        {
            return "(" + CastExpression + ")" + Children?.FirstOrDefault()?.As<ScriptNode>()?.ToString();
        }
    }
}
