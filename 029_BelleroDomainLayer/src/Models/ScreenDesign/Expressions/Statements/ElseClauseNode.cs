/*
 * Renders an else clause as Lua, normalized text or plain text, each built from the rendering of
 * its first child node. In Lua the clause becomes a labelled field. The label is "OnFail = " when
 * the parent's first ScriptNode child is an invocation whose text begins with "Success(", and
 * "Else = " otherwise. The three source-dictionary getters pass through to the first ScriptNode
 * child and fall back to an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
    /// <summary>
    /// Node that handles else clauses inside of if statements
    /// </summary>
    class ElseClauseNode : IntermediateNode
    {
        #region Constructor

        public ElseClauseNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public ElseClauseNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) :
            base(service, rootNode, node, parser, true)
        {
        }

        #endregion

        #region Methods

        public override string ToLuaString(int tabCount)
        {
            // Children.First() throws when the clause has no children, so the else body must be
            // present as the first child.
            var child = Children.First().As<ScriptNode>();
            // The parent is the if statement, and its first ScriptNode child is tested. When that
            // child is a Success(...) call, the else branch is emitted as the failure handler.
            if (IsAsyncAction(Parent.As<ScriptNode>().Children.OfType<ScriptNode>().First()))
            {
                // The label is indented one level less than the child. At tabCount 2, for example,
                // the label gets Tabs(1) and the child is still rendered with tabCount 2.
                return Tabs(tabCount - 1) + "OnFail = " + child.ToLuaString(tabCount);
            }
            return Tabs(tabCount - 1) + "Else = " + child.ToLuaString(tabCount);
        }

        public override string ToNormalizedString()
        {
            var child = Children.First().As<ScriptNode>();
            return "else " + child.ToNormalizedString();
        }
        protected override string ToStringInternal()
        {
            var child = Children.First().As<ScriptNode>();
            return "else " + child;
        }

        /// <summary>
        /// Only an InvocationExpressionNode can match. The test is a case-insensitive prefix check
        /// on its ToString text, so "success(a)" matches but "MySuccess(a)" does not.
        /// </summary>
        private static bool IsAsyncAction(ScriptNode node)
        {
            var invocationExpressionNode = node as InvocationExpressionNode;
            if (invocationExpressionNode == null) return false;
            return invocationExpressionNode.ToString().StartsWith("Success(", System.StringComparison.OrdinalIgnoreCase);
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // If Children is null, or it holds no ScriptNode, the getter returns a fresh empty
            // dictionary instead of null.
            return this.Children?.OfType<ScriptNode>().FirstOrDefault()?.GetSourceDictionary() ?? new Dictionary<string, object>();
        }


        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            // Uses the same null and empty-list fallback as GetSourceDictionary.
            return this.Children?.OfType<ScriptNode>().FirstOrDefault()?.GetArrayIndirectSourceDictionary() ?? new Dictionary<string, object>();
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return this.Children?.OfType<ScriptNode>().FirstOrDefault()?.GetExpressionSourceDictionary() ?? new Dictionary<string, object>();
        }
        #endregion
    }
}
