/*
 * Wraps one expression as a statement, and every member delegates to the first child. The Lua
 * output puts that child on its own line, prefixed by Tabs(tabCount) and ending in a newline. The
 * normalized and plain forms append ";" instead. Unlike ElseClauseNode, the dictionary getters
 * call Children.First() with no fallback, so an empty child list throws rather than yielding an
 * empty dictionary.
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
    /// Node for statement expressions on lines
    /// </summary>
    class ExpressionStatementNode : IntermediateNode
    {
        #region Constructor

        public ExpressionStatementNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public ExpressionStatementNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) :
            base(service, rootNode, node, parser, true)
        {
        }

        #endregion

        #region Methods

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // The statement adds no sources of its own; it returns whatever the wrapped expression
            // reports.
            return this.Children.First().As<ScriptNode>().GetSourceDictionary();
        }


        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return this.Children.First().As<ScriptNode>().GetArrayIndirectSourceDictionary();
        }

        public override string ToLuaString(int tabCount)
        {
            var child = this.Children.First().As<ScriptNode>();
            // The child also receives tabCount, so any nested output it produces is indented to
            // the same level. A child rendering "f()" gives Tabs(tabCount) + "f()" + "\n".
            return Tabs(tabCount) + child.ToLuaString(tabCount) + "\n";
        }

        public override string ToNormalizedString()
        {
            var child = this.Children.First().As<ScriptNode>();
            // A child normalized as "x = 1" yields "x = 1;".
            return child.ToNormalizedString() + ";";
        }

        protected override string ToStringInternal()
        {
            var child = this.Children.First().As<ScriptNode>();
            return child + ";";
        }

        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            return this.Children.First().As<ScriptNode>().GetExpressionSourceDictionary();
        }

        #endregion
    }
}
