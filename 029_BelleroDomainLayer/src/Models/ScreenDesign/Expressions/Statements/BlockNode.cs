/*
 * Represents a sequential block of script statements as a node whose children are the block's
 * statements. It renders that block in several forms: dictionaries keyed "Operations", a Lua
 * SequentialAction wrapper, and brace-enclosed display and normalized strings. Each form is built
 * by asking every child for the same form and joining the results in child order, so the block
 * itself only adds the wrapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements
{
    /// <summary>
    /// This classes represents block statement, seqential block
    /// </summary>
    internal class BlockNode : IntermediateNode
    {
        /// <summary>
        /// Both constructors only forward to the base, so the children come from whatever the base
        /// builds from the stored dictionary or the Roslyn syntax node.
        /// </summary>
        public BlockNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
        }

        public BlockNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser) : base(service, rootNode, node, parser, false)
        {
        }

        public override IDictionary<string, object> GetSourceDictionary()
        {
            // OfType keeps only ScriptNode children, in child order. An empty block gives an empty
            // array under "Operations".
            return new Dictionary<string, object>()
            {
                {
                    "Operations",
                    Children.OfType<ScriptNode>().Select(x => x.GetSourceDictionary()).ToArray()
                }
            };
        }

        /// <summary>
        /// Same shape as GetSourceDictionary, but each child supplies its array-indirect
        /// dictionary.
        /// </summary>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            return new Dictionary<string, object>()
            {
                {
                    "Operations",
                    Children.OfType<ScriptNode>().Select(x => x.GetArrayIndirectSourceDictionary()).ToArray()
                }
            };
        }

        public override string ToLuaString(int tabCount)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(Tabs(tabCount));
            builder.Append("SequentialAction { fn = function() return { \n");
            // Children are written at the same tabCount as the wrapper, not one level deeper.
            // Every child is passed through As<ScriptNode>() rather than filtered with OfType as
            // the dictionary forms are.
            foreach (var child in Children)
            {
                builder.Append( child.As<ScriptNode>().ToLuaString(tabCount));
            }
            builder.Append(Tabs(tabCount));
            // The trailing comma lets this action sit as one entry among siblings in an enclosing
            // Lua table constructor.
            builder.Append("} end },\n");
            return builder.ToString();
        }

        public override string ToNormalizedString()
        {
            // Child strings are joined with no separator, so an empty block gives "{  }" and
            // children rendering a and b give "{ " + a + b + " }".
            return "{ " + GetBlockNormalizedStringInside() + " }";
        }

        protected override string ToStringInternal()
        {
            return "{ " + GetBlockStringInside() + " }";
        }


        private string GetBlockNormalizedStringInside()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var child in Children)
            {
                builder.Append(child.As<ScriptNode>().ToNormalizedString());
            }

            return builder.ToString();
        }

        private string GetBlockStringInside()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var child in Children)
            {
                builder.Append(child.As<ScriptNode>().ToString());
            }

            return builder.ToString();
        }

        public override IDictionary<string, object>  GetExpressionSourceDictionary()
        {
            return new Dictionary<string, object>()
            {
                {
                    "Operations",
                    Children.OfType<ScriptNode>().Select(x => x.GetExpressionSourceDictionary()).ToArray()
                }
            };
        }
    }
}
