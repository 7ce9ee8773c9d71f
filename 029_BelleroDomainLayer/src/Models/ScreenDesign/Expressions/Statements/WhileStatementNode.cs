/*
 * Represents a while loop whose first child is the condition and whose second child is the body.
 * It renders the loop either as a Lua while ... do ... end block or as while (condition) followed
 * by the body text.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
    internal class WhileStatementNode : IntermediateNode
    {
        public WhileStatementNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {

        }

        public WhileStatementNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser, true)
        {
           
        }

        public override string ToLuaString(int tabCount)
        {
            // First and ElementAt throw when the node has fewer than two children, so both must be
            // present before any text form is requested.
            var condition = Children.First().As<ScriptNode>();
            var block = Children.ElementAt(1).As<ScriptNode>();
            // The body is rendered one indentation level deeper than the while and end lines, and
            // the condition uses zero tabs because it sits inline.
            return Tabs(tabCount) + $"while {condition.ToLuaString(0)} do\n" + block.ToLuaString(tabCount + 1) + Tabs(tabCount) + "end\n";
        }

        public override string ToNormalizedString()
        {
            var condition = Children.First().As<ScriptNode>();
            var block = Children.ElementAt(1).As<ScriptNode>();
            return $"while ({condition.ToNormalizedString()}) " + block.ToNormalizedString();
        }

        protected override string ToStringInternal()
        {
            var condition = Children.First().As<ScriptNode>();
            var block = Children.ElementAt(1).As<ScriptNode>();
            return $"while ({condition.ToString()}) " + block.ToString();
        }
    }
}
