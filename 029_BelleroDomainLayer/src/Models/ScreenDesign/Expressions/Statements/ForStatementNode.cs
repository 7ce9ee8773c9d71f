/*
 * Converts a for statement whose children sit in a fixed positional order: declaration, condition,
 * increment or decrement, then body. All three renderers read the children by index, so a node
 * with fewer than four children makes ElementAt throw. The normalized and plain forms rebuild C#
 * for syntax. The Lua form rewrites the loop as a declaration followed by a while loop.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
    /// <summary>
    /// Node for for-statements
    /// </summary>
    class ForStatementNode : IntermediateNode
    {
        #region Constructors

        public ForStatementNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
            : base(service, rootNode, data, parser)
        {
        }

        public ForStatementNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) :
            base(service, rootNode, node, parser, true)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lua has no three-part for: the declaration runs once before a while loop whose body ends
        /// with the increment or decrement.
        /// </summary>
        public override string ToLuaString(int tabCount)
        {
            // The indexes depend on the order in which the children were built. Swapping that
            // order would emit the condition as the declaration, and so on.
            var declaration = Children.First().As<ScriptNode>();
            var condition = Children.ElementAt(1).As<ScriptNode>();
            var incDec = Children.ElementAt(2).As<ScriptNode>();
            var loop = Children.ElementAt(3).As<ScriptNode>();

            // At tabCount 0, the output is the declaration, then "while <condition> do", then the
            // body at tabCount 1, then the increment at Tabs(1), then "end". Declaration,
            // condition and increment are rendered with tab count 0 because their indentation is
            // added here.
            return Tabs(tabCount) + declaration.ToLuaString(0) + "\n" + Tabs(tabCount) + $"while {condition.ToLuaString(0)} do\n"
                + loop.ToLuaString(tabCount + 1) + Tabs(tabCount + 1) + incDec.ToLuaString(0) + "\n" + Tabs(tabCount) + "end\n";
        }

        public override string ToNormalizedString()
        {
            var declaration = Children.First().As<ScriptNode>();
            var condition = Children.ElementAt(1).As<ScriptNode>();
            var incDec = Children.ElementAt(2).As<ScriptNode>();
            var loop = Children.ElementAt(3).As<ScriptNode>();

            // Produces "for (" + declaration + "; " + condition + "; " + increment + ") " + body,
            // using each child's normalized form.
            return "for (" + declaration.ToNormalizedString() + "; " + condition.ToNormalizedString() + "; " + incDec.ToNormalizedString()
                + ") " + loop.ToNormalizedString();
        }

        protected override string ToStringInternal()
        {
            var declaration = Children.First().As<ScriptNode>();
            var condition = Children.ElementAt(1).As<ScriptNode>();
            var incDec = Children.ElementAt(2).As<ScriptNode>();
            var loop = Children.ElementAt(3).As<ScriptNode>();

            // Uses each child's ToString, so the output follows their plain rendering rather than
            // the normalized one.
            return $"for ({declaration}; {condition}; {incDec}) {loop}";
        }
        #endregion
    }
}
