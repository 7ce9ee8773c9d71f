/*
 * Wraps a single script argument so that it renders and serializes exactly like its inner
 * expression. Every output method forwards to the first child node, viewed as a ScriptNode, and
 * any further children are ignored. Both constructors hand construction to IntermediateNode; the
 * syntax-node one also passes a true flag to the base.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions {
    /// <summary>
    /// Node for a script Argument
    /// </summary>
    class ArgumentNode : IntermediateNode {
        public ArgumentNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser){}

        public ArgumentNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true) {}

        public override IDictionary<string, object> GetSourceDictionary() {
            // First() throws InvalidOperationException when Children is empty, so the argument
            // must already hold a child before any of these forwarding methods is called.
            return Children.First().As<ScriptNode>().GetSourceDictionary();
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary() {
            return Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
        }

        public override IDictionary<string, object> GetArrayIndirectSourceDictionary() {
            return Children.First().As<ScriptNode>().GetArrayIndirectSourceDictionary();
        }

        public override string ToArrayString() {
            return Children.First().As<ScriptNode>().ToArrayString();
        }

        public override string ToExpressionString() {
            return Children.First().As<ScriptNode>().ToExpressionString();
        }

        public override string ToIndirectString() {
            return Children.First().As<ScriptNode>().ToIndirectString();
        }

        public override string ToLuaString(int tabCount) {
            // The caller's tabCount is dropped and 0 is passed, so argument text never picks up
            // indentation from the nesting it appears in.
            return Children.First().As<ScriptNode>().ToLuaString(0);
        }

        public override string ToNormalizedString() {
            return Children.First().As<ScriptNode>().ToNormalizedString();
        }

        protected override string ToStringInternal() {
            // Uses the child's ToString rather than ToStringInternal, so whatever the base
            // ToString adds around the child's text is kept.
            return Children.First().As<ScriptNode>().ToString();
        }
    }
}
