/*
 * Builds a tree of TokenNode objects from a tree of parsed ScriptNode syntax nodes, with one
 * handler per kind of syntax node. Each handler creates TokenNodes, attaches them under the parent
 * TokenNode it is given, and recurses through ParseFromCompoundStatement for nested syntax, so a
 * token's children follow the order of the source children. The handlers share the static lookups
 * namedConstantList and invocationTable and the isSupportOneLineFreehandBlock flag, which decide
 * whether names and calls produce tokens at all. ParseExpressionStatementNode routes assignments
 * and invocations to their handlers.
 */
using System;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            /// <summary>
            /// Handles an assignment statement: rootNode is the expression statement and child is
            /// its assignment expression, so invocationNode reads the children of that same first
            /// ScriptNode child (target and value). GetTokenType(child) picks a bool, string or
            /// generic assignment token. The bool case recurses into only the first child, while
            /// the string and default cases hand the whole list to OnLoadCompoundScriptNode.
            /// invocationNode is null when rootNode has no ScriptNode child.
            /// </summary>
            private static void OnParseAndAssignmentExpressionNode(ScriptNode rootNode, TokenNode tokenNode, ScriptNode child)
            {
                TokenNode andAssignmentNode = new TokenNode();
                // The node is attached before its token is built, and every token constructor here
                // receives its own TokenNode and the source syntax node.
                tokenNode.AddChild(andAssignmentNode);
                var invocationNode = rootNode.Children.OfType<ScriptNode>().FirstOrDefault()?.Children;
                switch (GetTokenType(child))
                {
                    case TokenTypes.Bool:
                        {
                            andAssignmentNode.Token = new BoolAssignmentOperatorToken(andAssignmentNode, rootNode);
                            if (invocationNode != null && invocationNode.Count > 0)
                                ParseFromCompoundStatement(invocationNode[0].As<ScriptNode>(), andAssignmentNode);
                            break;
                        }
                    case TokenTypes.String:
                        {
                            andAssignmentNode.Token = new StringAssignmentOperatorToken(andAssignmentNode, rootNode);
                            OnLoadCompoundScriptNode(invocationNode, andAssignmentNode);
                            break;
                        }
                    default:
                        {
                            andAssignmentNode.Token = new AssignmentOperatorToken(andAssignmentNode, rootNode);
                            OnLoadCompoundScriptNode(invocationNode, andAssignmentNode);
                            break;
                        }
                }
            }

            /// <summary>
            /// Parses the first child of the cast expression as its operand. If that parse adds
            /// nothing, an empty TokenNode is appended, so the cast always ends with at least one
            /// child slot.
            /// </summary>
            private static void ParseCastExpressionNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                TokenNode castExpressionNode = new TokenNode();
                tokenNode.AddChild(castExpressionNode);
                castExpressionNode.Token = new CastExpressionToken(castExpressionNode, rootNode);

                ScriptNode child = rootNode.Children.Count > 0 ? rootNode.Children[0].As<ScriptNode>() : null;
                if (child != null)
                    ParseFromCompoundStatement(child, castExpressionNode);

                if (castExpressionNode.Children.Count == 0)
                {
                    TokenNode idValueNode = new TokenNode();
                    castExpressionNode.AddChild(idValueNode);
                }
            }

            /// <summary>
            /// Adds no node of its own: each ScriptNode child is parsed straight into tokenNode,
            /// which flattens the container into its parent.
            /// </summary>
            private static void ParseContainerNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                foreach (ScriptNode item in rootNode.Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(item, tokenNode);
                }
            }
            /// <summary>
            /// CreateTokenNode&lt;T&gt; supplies the expression's node, and every ScriptNode child
            /// is parsed into it in order. checkChildren runs only after all children are added, so
            /// it sees the final child list.
            /// </summary>
            private static void ParseExpressionNode<T>(ScriptNode rootNode, TokenNode tokenNode, Action<TokenNode> checkChildren)
                where T : AbstractToken
            {
                TokenNode expressionNode = CreateTokenNode<T>(rootNode, tokenNode);
                foreach (ScriptNode item in rootNode.Children.OfType<ScriptNode>())
                {
                    ParseFromCompoundStatement(item, expressionNode);
                }

                checkChildren(expressionNode);
            }
            private static void ParseExpressionStatementNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                // An expression statement with no ScriptNode child produces no token.
                ScriptNode child = rootNode.Children.OfType<ScriptNode>().FirstOrDefault();
                if (child == null)
                {
                    return;
                }
                // The dispatch compares the runtime class name as a string. Any type not listed,
                // including a renamed class, falls to default and adds nothing.
                string type = child.GetType().Name;
                switch (type)
                {
                    case "SimpleAssignmentExpressionNode":
                    case "AddAssignmentExpressionNode":
                    case "SubtractAssignmentExpressionNode":
                    case "MultiplyAssignmentExpressionNode":
                    case "DivideAssignmentExpressionNode":
                    case "ExclusiveOrAssignmentExpressionNode":
                    case "OrAssignmentExpressionNode":
                    case "AndAssignmentExpressionNode":
                        OnParseAndAssignmentExpressionNode(rootNode, tokenNode, child);
                        break;
                    case "InvocationExpressionNode":
                        // rootNode is passed here, not child, so ParseInvocationExpressionNode
                        // sees the statement node and reads the call name from
                        // Children[0].Children[0].
                        ParseInvocationExpressionNode(rootNode, tokenNode);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// An identifier equal to IdentifierNameNode.DummyString becomes an empty placeholder
            /// TokenNode. A name found in namedConstantList becomes a NamedConstantToken. Any other
            /// identifier adds nothing.
            /// </summary>
            private static void ParseIdentifierNameNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                if (rootNode.ToString() == IdentifierNameNode.DummyString)
                {
                    TokenNode idValueNode = new TokenNode();
                    tokenNode.AddChild(idValueNode);
                }
                else
                {
                    if (namedConstantList.Contains(rootNode.ToString()))
                    {
                        TokenNode namedConstantNode = new TokenNode();
                        tokenNode.AddChild(namedConstantNode);
                        namedConstantNode.Token = new NamedConstantToken(namedConstantNode, rootNode);
                    }
                }
            }

            /// <summary>
            /// Expects Children[0] as the condition and Children[1] as the then-body. With an else
            /// clause, Children[2] is that clause and its Children[0] is the else-body.
            /// </summary>
            private static void ParseIfStatementNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                if (rootNode.Children.OfType<ElseClauseNode>().Any())
                {
                    TokenNode ifElseNode = new TokenNode();
                    tokenNode.AddChild(ifElseNode);

                    ifElseNode.Token = new IfElseToken(ifElseNode, rootNode);

                    TokenNode ifTokenNode = new TokenNode();
                    ifTokenNode.Token = new IfDoToken(ifTokenNode, rootNode);
                    TokenNode ifConditionNode = new TokenNode();
                    ifElseNode.AddChild(ifConditionNode);
                    // The condition is parsed into a temporary node attached to ifElseNode, then
                    // detached. Only its first parsed child is re-added, after the IfDo node. If
                    // parsing yields nothing, the empty temporary node is re-added instead. The
                    // resulting child order is IfDo, condition, then-statements, else-statements.
                    ParseFromCompoundStatement(rootNode.Children[0].As<ScriptNode>(), ifConditionNode);
                    ifElseNode.RemoveChild(ifConditionNode);
                    ifElseNode.AddChild(ifTokenNode);
                    if (ifConditionNode.Children.Any())
                    {
                        ifElseNode.AddChild(ifConditionNode.Children.First());
                    }
                    else
                    {
                        ifElseNode.AddChild(ifConditionNode);
                    }

                    // The then-statements container is attached without a token of its own.
                    TokenNode ifElseStatementsNodeIf = new TokenNode();
                    ifElseNode.AddChild(ifElseStatementsNodeIf);
                    ParseFromCompoundStatement(rootNode.Children[1].As<ScriptNode>(), ifElseStatementsNodeIf);

                    TokenNode ifElseStatementsNodeElse = new TokenNode();
                    ifElseNode.AddChild(ifElseStatementsNodeElse);
                    ifElseStatementsNodeElse.Token = new IfElseStatementsToken(ifTokenNode, rootNode);
                    ParseFromCompoundStatement(rootNode.Children[2].Children[0].As<ScriptNode>(), ifElseStatementsNodeElse);
                }
                else
                {
                    TokenNode ifNode = new TokenNode();
                    tokenNode.AddChild(ifNode);

                    ifNode.Token = new IfToken(ifNode, rootNode);

                    // Same layout as the else branch, minus the else container: IfDo, condition
                    // (or an empty placeholder), then-statements.
                    TokenNode ifTokenNode = new TokenNode();
                    ifTokenNode.Token = new IfDoToken(ifTokenNode, rootNode);
                    TokenNode ifConditionNode = new TokenNode();
                    ifNode.AddChild(ifConditionNode);
                    ParseFromCompoundStatement(rootNode.Children[0].As<ScriptNode>(), ifConditionNode);
                    ifNode.RemoveChild(ifConditionNode);
                    ifNode.AddChild(ifTokenNode);
                    if (ifConditionNode.Children.Any())
                    {
                        ifNode.AddChild(ifConditionNode.Children.First());
                    }
                    else
                    {
                        ifNode.AddChild(ifConditionNode);
                    }

                    TokenNode ifElseStatementsNode = new TokenNode();
                    ifNode.AddChild(ifElseStatementsNode);
                    ParseFromCompoundStatement(rootNode.Children[1].As<ScriptNode>(), ifElseStatementsNode);
                }
            }

            /// <summary>
            /// The call name is the text of Children[0] when rootNode is the invocation itself.
            /// Otherwise it is the text of the first grandchild, as when an expression statement is
            /// passed in. Example: a statement wrapping an invocation whose first child prints as a
            /// given name looks that name up in invocationTable.
            /// </summary>
            private static void ParseInvocationExpressionNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                string token = string.Empty;
                if (rootNode.GetType().Name == "InvocationExpressionNode")
                {
                    token = rootNode.Children[0].As<ScriptNode>().ToString();
                }
                else
                {
                    token = rootNode.Children[0].As<ScriptNode>().Children[0].As<ScriptNode>().ToString();
                }
                Action<ScriptNode, TokenNode> handler = null;
                // A registered name runs its own handler. An unknown name becomes a one-line
                // freehand block only when isSupportOneLineFreehandBlock is set. Otherwise no
                // token is added.
                if (invocationTable.TryGetValue(token, out handler))
                    handler(rootNode, tokenNode);
                else if (isSupportOneLineFreehandBlock)
                    CreateOneLineFreehand(rootNode, tokenNode);
            }

            /// <summary>
            /// A numeric literal becomes a single ConstantToken leaf under tokenNode. The literal's
            /// own children are not parsed.
            /// </summary>
            private static void ParseNumericLiteralExpressionNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                TokenNode assignmentOperatorNode = new TokenNode();
                tokenNode.AddChild(assignmentOperatorNode);
                assignmentOperatorNode.Token = new ConstantToken(assignmentOperatorNode, rootNode);
            }
        }
    }
}
