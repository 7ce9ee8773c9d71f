/*
 * Renders an argument list by joining the text of each ScriptNode child with ", ", while OfType
 * silently skips children of any other type. Expression and Lua output also strip a trailing
 * ".Properties" suffix (case-insensitive) from each argument. Normalized and plain output keep
 * that suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions {
    /// <summary>
    /// Node for a list of Arguments
    /// </summary>
    class ArgumentListNode : IntermediateNode {
        public ArgumentListNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser) : base(service, rootNode, data, parser){}

        /// <summary>
        /// Passes true (line comments allowed) to the base, the same as the other argument nodes.
        /// </summary>
        public ArgumentListNode(ITargetService service, IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true) {}

        public override string ToExpressionString() {
            // Example: children rendering "a.Properties" and "b" build "a, b, ", and TrimEnd then
            // strips the trailing comma and space to give "a, b". TrimEnd removes any run of those
            // characters, and an empty list yields "".
            return Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) =>  acc +  x.ToExpressionString().RemoveIfEndsWith(".Properties", StringComparison.OrdinalIgnoreCase) + ", ").TrimEnd(", ".ToCharArray());
        }

        public override string ToLuaString(int tabCount) {
            // Each child is rendered with tab count 0, so the list stays on one line whatever the
            // caller's indentation.
            return Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToLuaString(0).RemoveIfEndsWith(".Properties", StringComparison.OrdinalIgnoreCase) + ", ").TrimEnd(", ".ToCharArray());
        }

        public override string ToNormalizedString() {
            return Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x.ToNormalizedString() + ", ").TrimEnd(", ".ToCharArray());
        }

        protected override string ToStringInternal() {
            // Each child is concatenated through its ToString.
            return Children.OfType<ScriptNode>().Aggregate(string.Empty, (acc, x) => acc + x + ", ").TrimEnd(", ".ToCharArray());
        }
    }
}
