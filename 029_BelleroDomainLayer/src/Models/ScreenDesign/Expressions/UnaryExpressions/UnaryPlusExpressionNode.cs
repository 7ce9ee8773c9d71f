/*
 * Models unary plus in a screen-design expression tree. Because plus leaves a value unchanged,
 * every source-data request is handed to the first child, and the child's dictionary is returned
 * as is with no sign flag added. Each method requires at least one child, since First throws on an
 * empty list. Only the normalized and display strings keep the "+" prefix.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.UnaryExpressions
{
    internal class UnaryPlusExpressionNode : IntermediateNode
    {
        public UnaryPlusExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public UnaryPlusExpressionNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser)
        {
        }


        public override IDictionary<string, object> GetSourceDictionary()
        {
            return Children.First().As<ScriptNode>().GetSourceDictionary();
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return Children.First().As<ScriptNode>().GetArrayIndirectSourceDictionary();
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
        }

        public override string ToLuaString(int tabCount)
        {
            // Lua has no unary plus, so only the child is written. The tab count is not passed
            // on to the child.
            return Children.First().As<ScriptNode>().ToLuaString(0);
        }

        public override string ToNormalizedString()
        {
            // The normalized and display forms keep the "+", so for a child "x" they give "+x",
            // while Lua output gives "x".
            return "+" + Children.First().As<ScriptNode>().ToNormalizedString();
        }

        protected override string ToStringInternal()
        {
            return "+" + Children.First().As<ScriptNode>().ToString();
        }
    }
}
