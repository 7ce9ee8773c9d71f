/*
 * Renders the "= value" part of a declaration by prefixing the rendering of its first child. The
 * Lua form has no spaces and renders the child at tab count 0, because the value sits inline after
 * the name. The normalized and plain forms use " = ". For a child that renders as "5", the Lua
 * output is "=5" and the other two outputs are " = 5".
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
    /// <summary>
    /// Node for equals value clauses used in property declarations
    /// </summary>
    class EqualsValueClauseNode : IntermediateNode
    {
        #region Constructor

        public EqualsValueClauseNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public EqualsValueClauseNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) :
            base(service, rootNode, node, parser, true)
        {
        }

        #endregion

        #region Methods
        public override string ToLuaString(int tabCount)
        {
            // Like the other renderers here, this throws if there is no child, because First() is
            // called on Children directly.
            var child = Children.First().As<ScriptNode>();
            return "=" + child.ToLuaString(0);
        }
        public override string ToNormalizedString()
        {
            var child = Children.First().As<ScriptNode>();
            return " = " + child.ToNormalizedString();
        }
        protected override string ToStringInternal()
        {
            var child = Children.First().As<ScriptNode>();
            return " = " + child;
        }
        #endregion
    }
}
