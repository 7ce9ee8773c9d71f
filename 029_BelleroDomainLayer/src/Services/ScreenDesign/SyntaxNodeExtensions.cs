/*
 * Yields a syntax node followed by all of its descendants, depth-first, visiting each node before
 * its children.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal static class SyntaxNodeExtensions
    {
        public static IEnumerable<SyntaxNode> Flatten(this SyntaxNode node)
        {
            yield return node;
            // Children are walked recursively, so each level of nesting adds one nested enumerator
            // to the chain.
            if (node.ChildNodes() != null)
            {
                foreach (var child in node.ChildNodes())
                {
                    var flatChild = Flatten(child);

                    foreach (var childChild in flatChild)
                    {
                        yield return childChild;
                    }
                }
            }
        }
    }
}
