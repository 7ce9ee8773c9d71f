/*
 * Infers the value type (Bool, String or Unknown) of an expression from the leaves of its script
 * tree, and registers the parse delegates that the compound-statement handler looks up in the
 * shared nodeTable by node type name. GetTokenType picks the leftmost leaf as the identifier and
 * the rightmost leaf under the first child as the member. It then resolves a screen object's
 * property through the tree, or a variable through the identifier's variable service. The OnLoad
 * methods only fill nodeTable, so they must run before any node of those types is dispatched
 * through it.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Interface;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;
    using Models.ScreenDesign.Expressions.Names;
    using Models.ScreenDesign.TOA.Tokens;
    using SharedInterfaces.Extensions;

    public static partial class ToaParser
    {
        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            /// <summary>
            /// Needs at least one child on node. The first child's leftmost leaf is taken as the
            /// identifier and the rightmost leaf of that child's last branch as the member it
            /// names.
            /// </summary>
            private static TokenTypes GetTokenType(ScriptNode node)
            {
                // Always follows the first child down to a leaf, so nested wrapper nodes above the
                // identifier are skipped.
                TreeNodeBase<ScriptNode> child = node.Children[0];
                while (child.Children.Any()) {
                    child = child.Children.First();
                }

                // Starts one level below the first child and keeps taking the last child. For a
                // member access whose first child has children (identifier, name), this ends on
                // the name leaf.
                TreeNodeBase<ScriptNode> parentNode = node.Children[0].Children.LastOrDefault();
                while (parentNode != null && parentNode.Children.Any()) {
                    parentNode = parentNode.Children.Last();
                }

                // Only an identifier leaf can be typed; a literal or any other leaf on the left
                // gives Unknown.
                if (!(child is IdentifierNameNode identifier)) {
                    return TokenTypes.Unknown;
                }

                switch (identifier.IdentifierType) {
                    case ObjectTypeHelper.ObjectType.Object: {
                        // parentNode is null when the first child has no children; no property
                        // is named then, so the type is Unknown.
                        if (parentNode == null) {
                            return TokenTypes.Unknown;
                        }

                        return GetTokenTypeOfScreenObject(identifier, parentNode.As<ScriptNode>());
                    }

                    // A variable is typed from its own declaration, so parentNode is not used
                    // here.
                    case ObjectTypeHelper.ObjectType.Variable: {
                        return GetTokenTypeOfVariable(identifier);
                    }

                    default: {
                        return TokenTypes.Unknown;
                    }
                }
            }

            /// <summary>
            /// Resolves left to a named object in the whole tree and right to one of its
            /// properties. A missing object or property gives Unknown rather than failing.
            /// </summary>
            private static TokenTypes GetTokenTypeOfScreenObject(ScriptNode left, ScriptNode right)
            {
                // Searches from the root, so an object declared anywhere in the tree matches. The
                // name must equal left's text exactly, case included, and the first match wins.
                var pObject = left.RootNode.DescendantsAndSelf().FirstOrDefault(
                    x => string.Equals(x.Name, left.ToString(), StringComparison.Ordinal));
                if (pObject == null) {
                    return TokenTypes.Unknown;
                }

                var property = pObject.FindProperty(right.ToString());
                if (property == null) {
                    return TokenTypes.Unknown;
                }

                // Only these two property type names map to a token type; any other property type
                // is Unknown.
                switch (property.Type) {
                    case "BoolProperty": {
                        return TokenTypes.Bool;
                    }

                    case "StringProperty": {
                        return TokenTypes.String;
                    }

                    default: {
                        return TokenTypes.Unknown;
                    }
                }
            }

            /// <summary>
            /// Looks the variable up by the identifier's text and maps its declared type. Types
            /// other than BOOL and String give Unknown.
            /// </summary>
            private static TokenTypes GetTokenTypeOfVariable(ScriptNode identifier)
            {
                switch (identifier.ExternalResource.VariableService.FindByName(identifier.ToString()).VariableType) {
                    case VariableTypes.BOOL: {
                        return TokenTypes.Bool;
                    }

                    case VariableTypes.String: {
                        return TokenTypes.String;
                    }

                    default: {
                        return TokenTypes.Unknown;
                    }
                }
            }

            /// <summary>
            /// True when the first ScriptNode child has two or more ScriptNode children, and false
            /// when there is no such child.
            /// </summary>
            private static bool IsValidChildrenCount(ScriptNode rootNode)
            {
                var arguments = rootNode.Children.OfType<ScriptNode>().FirstOrDefault();
                if (arguments == null) {
                    return false;
                }

                // Take(2) stops counting after two, so 1 child gives 1 > 1 = false, while 2 or 50
                // children both give 2 > 1 = true.
                return arguments.Children.OfType<ScriptNode>().Take(2).Count() > 1;
            }

            /// <summary>
            /// Each arithmetic operator is parsed as a BinaryOperatorToken, with ChechChildren
            /// given 2 as its count.
            /// </summary>
            private static void OnLoadArthmeticExpressionNode()
            {
                nodeTable["AddExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["SubtractExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["MultiplyExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["DivideExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["ModuloExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
            }

            /// <summary>
            /// Parses every ScriptNode child into the same newToken, in child order; non-ScriptNode
            /// children are skipped.
            /// </summary>
            private static void OnLoadCompoundScriptNode(
                IList<TreeNodeBase<ScriptNode>> children, TokenNode newToken)
            {
                // A null child list is treated as nothing to parse.
                if (children == null) {
                    return;
                }

                // ToList fixes the set of nodes before the loop, so the loop walks a stable list
                // even if parsing changes children.
                var nodes = children.OfType<ScriptNode>().ToList();
                foreach (var node in nodes) {
                    ParseFromCompoundStatement(node, newToken);
                }
            }

            /// <summary>
            /// The six comparisons produce ComparisonOperatorToken, each with ChechChildren given
            /// 2.
            /// </summary>
            private static void OnLoadConditionalExpressionNode()
            {
                nodeTable["EqualsExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["NotEqualsExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["LessThanExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["LessThanOrEqualExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["GreaterThanExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["GreaterThanOrEqualExpressionNode"] = (r, t) => ParseExpressionNode<ComparisonOperatorToken>(
                    r, t, n => ChechChildren(n, 2));

                // Loading the comparison delegates also loads the logical ones, so one call
                // registers both groups.
                OnLoadLogicalExpressionNode();
            }

            /// <summary>
            /// And and Or are binary, with a count of 2. The two Not forms below are unary, with a
            /// count of 1.
            /// </summary>
            private static void OnLoadLogicalExpressionNode()
            {
                nodeTable["LogicalAndExpressionNode"] = (r, t) => ParseExpressionNode<LogicalConditionOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["LogicalOrExpressionNode"] = (r, t) => ParseExpressionNode<LogicalConditionOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                // Logical and bitwise Not share NotOperatorToken, so both build the same token
                // kind.
                nodeTable["LogicalNotExpressionNode"] = (r, t) => ParseExpressionNode<NotOperatorToken>(
                    r, t, n => ChechChildren(n, 1));
                nodeTable["BitwiseNotExpressionNode"] = (r, t) => ParseExpressionNode<NotOperatorToken>(
                    r, t, n => ChechChildren(n, 1));
                // Casts, like invocations and the simple nodes, use a dedicated parser instead of
                // ParseExpressionNode.
                nodeTable["CastExpressionNode"] = ParseCastExpressionNode;
            }

            /// <summary>
            /// Bitwise operators and shifts reuse BinaryOperatorToken with a count of 2, the same
            /// as arithmetic. Invocations are registered here as well.
            /// </summary>
            private static void OnLoadShiftExpressionNode()
            {
                nodeTable["BitwiseAndExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["BitwiseOrExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["ExclusiveOrExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["LeftShiftExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["RightShiftExpressionNode"] = (r, t) => ParseExpressionNode<BinaryOperatorToken>(
                    r, t, n => ChechChildren(n, 2));
                nodeTable["InvocationExpressionNode"] = ParseInvocationExpressionNode;
            }

            /// <summary>
            /// Maps member access, literals, statements, blocks, if statements and identifiers to
            /// their own parse methods.
            /// </summary>
            private static void OnLoadSimpleExpressionNode()
            {
                nodeTable["SimpleMemberAccessExpressionNode"] = ParseSimpleMemberAccessExpressionNode;
                nodeTable["NumericLiteralExpressionNode"] = ParseNumericLiteralExpressionNode;
                // Unary minus and the string, true and false literals are all routed to
                // ParseNumericLiteralExpressionNode, the same method as numeric literals.
                nodeTable["UnaryMinusExpressionNode"] = ParseNumericLiteralExpressionNode;
                nodeTable["StringLiteralExpressionNode"] = ParseNumericLiteralExpressionNode;
                nodeTable["TrueLiteralExpressionNode"] = ParseNumericLiteralExpressionNode;
                nodeTable["FalseLiteralExpressionNode"] = ParseNumericLiteralExpressionNode;
                nodeTable["ExpressionStatementNode"] = ParseExpressionStatementNode;
                nodeTable["BlockNode"] = ParseContainerNode;
                nodeTable["IfStatementNode"] = ParseIfStatementNode;
                nodeTable["IdentifierNameNode"] = ParseIdentifierNameNode;
            }
        }
    }
}
