/*
 * Builds script nodes that own child nodes, from either a saved dictionary or a Roslyn syntax
 * node, and keeps any single-line comments attached to the node. The dictionary constructor reads
 * the "SingleLineComments" and "Expression" entries and parses each dictionary in the list into a
 * child through Parser. The syntax constructor collects // comment trivia and then parses each
 * child syntax node the same way. ToString writes the comments as "// " lines before the subclass
 * text from ToStringInternal. GetSaveDictionaryInternal writes the comments and the children's
 * save dictionaries back under the same keys, so the dictionary constructor can rebuild a saved
 * node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression
{
    public abstract class IntermediateNode : ScriptNode
    {
        /// <summary>
        /// Stays null when the dictionary constructor returns early; LineComments creates it on
        /// first read.
        /// </summary>
        private List<string> singleLineComments;

        protected abstract string ToStringInternal();

        protected IntermediateNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser)
        {
            // Without an "Expression" key the node gets no comments and no children; Type has
            // already been set by the base constructor.
            if (!data.ContainsKey("Expression"))
            {
                return;
            }
            singleLineComments = new List<string>();
            if (data.ContainsKey("SingleLineComments"))
            {
                // The comments may arrive as a string list or as a list of objects; in the second
                // case entries that are not strings are dropped by OfType.
                var comments = data["SingleLineComments"] as IList<string> ?? (data["SingleLineComments"] as IList<object>).OfType<string>().ToArray();
                foreach (var comment in comments)
                {
                    singleLineComments.Add(comment);
                }
            }

            // A value that is not a list becomes null, which AddChildNodesFromDictionary treats as
            // having no children.
            var expression = data["Expression"] as IList<object>;
            AddChildNodesFromDictionary(expression);
        }

        protected IntermediateNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser, bool isLineCommentAvailable = true) : base(service, rootNode, node, parser)
        {
            singleLineComments = new List<string>();
            // Comments come from the leading trivia of the node's own tokens; only when none are
            // found and isLineCommentAvailable is true does the search go one level down, to the
            // tokens of the direct child nodes.
            var tokens = GetComments(node.ChildTokens());
            if (!tokens.Any() && isLineCommentAvailable)
            {
                tokens = GetComments(node.ChildNodes().SelectMany(x => x.ChildTokens()));
            }
            foreach (var comment in tokens)
            {
                // ToFullString gives the comment text including its leading "//", which
                // AddSingleLineComment strips.
                AddSingleLineComment(comment.ToFullString());
            }
            AddChildNodesFromSyntaxNode(node);
        }

        /// <summary>
        /// Each element that is a dictionary is parsed with the same service, root and parser and
        /// added in list order; other elements are skipped and a null list adds nothing.
        /// </summary>
        protected virtual void AddChildNodesFromDictionary(IList<object> expression)
        {
            if (expression == null)
            {
                return;
            }
            foreach (var item in expression.OfType<IDictionary<string, object>>())
            {
                AddChild(Parser.Parse(ExternalResource, RootNode, item));
            }
        }

        /// <summary>
        /// Every direct child syntax node is parsed and added in source order; subclasses can
        /// override this to take only some children.
        /// </summary>
        protected virtual void AddChildNodesFromSyntaxNode(SyntaxNode node)
        {
            var children = node.ChildNodes();
            if (children == null || !children.Any())
            {
                return;
            }
            foreach (var item in children)
            {
                AddChild(Parser.Parse(ExternalResource, RootNode, item));
            }
        }

        /// <summary>
        /// Lazily creates the list so ToString and saving work even when the dictionary constructor
        /// returned before creating it.
        /// </summary>
        protected IEnumerable<string> LineComments
        {
            get
            {
                if (singleLineComments == null)
                {
                    singleLineComments = new List<string>();
                }
                return singleLineComments;
            }
        }

        /// <summary>
        /// Example: comments "a" and "b" with internal text "x = 1" give "\n// a\n// b\nx = 1";
        /// without comments only the internal text is returned.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            if (LineComments.Any())
            {
                builder.Append("\n");
            }
            foreach (var comment in LineComments)
            {
                builder.Append("// ");
                builder.Append(comment);
                builder.Append("\n");
            }
            return builder.ToString() + ToStringInternal();
        }

        protected void AddSingleLineComment(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return;
            }
            // Null or empty text is ignored; otherwise one leading "//" is removed and whitespace
            // trimmed, so "// note " is stored as "note".
            singleLineComments.Add(comment.RemoveIfStartsWith("//", StringComparison.OrdinalIgnoreCase).Trim());
        }

        /// <summary>
        /// The keys match those read by the dictionary constructor, and each is written only when
        /// there is something to save; children that are not ScriptNode instances are left out of
        /// "Expression".
        /// </summary>
        protected override IDictionary<string, object> GetSaveDictionaryInternal(IDictionary<string, object> data)
        {
            if (LineComments.Any())
            {
                data["SingleLineComments"] = singleLineComments;
            }
            if (Children != null && Children.Any())
            {
                var save = new List<object>();
                foreach (var child in Children.OfType<ScriptNode>())
                {
                    save.Add(child.GetSaveDictionary());
                }
                data["Expression"] = save;
            }
            return data;
        }

        /// <summary>
        /// Keeps only single-line comment trivia found before tokens; trailing trivia and other
        /// trivia kinds are ignored, and a null token sequence gives an empty list.
        /// </summary>
        private static IEnumerable<SyntaxTrivia> GetComments(IEnumerable<SyntaxToken> tokens)
        {
            if (tokens == null)
            {
                return new List<SyntaxTrivia>();
            }
            return tokens.Where(x => x.HasLeadingTrivia).SelectMany(x => x.LeadingTrivia).Where(x => x.IsKind(SyntaxKind.SingleLineCommentTrivia)).ToArray();
        }
    }
}
