/*
 * Chain-of-responsibility handlers that turn a dictionary describing one node into a token on a
 * TokenNode. Each handler reads the "Type" entry. A matching value installs a specific token and,
 * for composite kinds, creates child TokenNodes in a fixed order and fills them by parsing nested
 * dictionaries through ToaParser.parser or ToaParser.Parse. Any other value is passed to Next.
 * When "Type" is absent the handler returns at once, so no later handler sees the data and the
 * node's token is left as it was. Some tokens also receive the handler's accessor and rootObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.ScriptServices;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        /// <summary>
        /// Recognises "GlobalAction" and, unlike the other handlers here, passes the accessor as
        /// the first constructor argument.
        /// </summary>
        private class GlobalActionHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // "Type" is read as a plain object and cast with as, so a value that is not a
                // string becomes null, matches nothing and is handed to Next rather than rejected.
                object valueObject;
                if (data.TryGetValue("Type", out valueObject) == false) return;
                var value = valueObject as string;
                if (value == "GlobalAction")
                {
                    token.Token = new GlobalActionToken(accessor, token, data);
                    // The return is needed because the call to Next below is not in an else
                    // branch; without it a matched node would also be offered to later handlers.
                    return;
                }

                // Next is null at the end of the chain; an unrecognised type then leaves
                // token.Token unchanged.
                if (Next != null) Next.Parse(token, data);
            }
        }
        private class InitializeVariableOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "InitializeVariable")
                {
                    // Leaf token built from the data alone; no child nodes are created here.
                    token.Token = new InitializeVariableOperatorToken(token, data);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
        private class LaunchApplicationOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "LaunchApplication")
                {
                    // Leaf token; this handler adds no children.
                    token.Token = new LaunchApplicationOperatorToken(token, data);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
        private class LaunchControlPanelOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "LaunchControlPanel")
                {
                    // Leaf token; this handler adds no children.
                    token.Token = new LaunchControlPanelOperatorToken(token, data);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
        private class LanguageChangeOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "LanguageChange")
                {
                    // The token is set before the child is added, so the node already carries its
                    // LanguageChange token while its source is parsed.
                    token.Token = new LanguageChangeOperatorToken(token, data);
                    // The source child is attached even when "Source" is missing, so this handler
                    // always gives the node one child, left empty when there is no source.
                    var lngChangeSourceNode = new TokenNode();
                    token.AddChild(lngChangeSourceNode);
                    IDictionary<string, object> lngChangeSourceToken;
                    if (data.TryGetValue("Source", out lngChangeSourceToken))
                    {
                        // The nested dictionary is handed to the shared ToaParser.parser, which
                        // fills the child node that was just attached.
                        ToaParser.parser.Parse(lngChangeSourceNode, lngChangeSourceToken);
                    }
                    // Stops a matched LanguageChange from falling through to Next.
                    return;
                }
                if (Next != null) Next.Parse(token, data);
            }
        }
        private class ExportOperationLogOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "ExportOperationLog")
                {
                    token.Token = new ExportOperationLogOperatorToken(token, data);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
        private class LogCustomMessageOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "LogCustomMessage")
                {
                    // Same layout as LanguageChange: the token plus one source child, attached
                    // whether or not "Source" exists.
                    token.Token = new LogCustomMessageOperatorToken(token, data);
                    var customMsgSourceNode = new TokenNode();
                    token.AddChild(customMsgSourceNode);
                    IDictionary<string, object> customMsgSourceToken;
                    if (data.TryGetValue("Source", out customMsgSourceToken))
                    {
                        // Only a present "Source" entry is parsed; otherwise the child stays an
                        // empty placeholder.
                        ToaParser.parser.Parse(customMsgSourceNode, customMsgSourceToken);
                    }
                    return;
                }
                if (Next != null) Next.Parse(token, data);
            }
        }
        private class FileManagementOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false)
                    return;

                if (value == "FileManagement")
                {
                    // Builds a node with exactly two new children: the source path, then the
                    // destination path.
                    token.Token = new FileManagementOperatorToken(token, data);
                    var sourceNode = new TokenNode();
                    var destinationNode = new TokenNode();
                    // Both children are attached before either is parsed. This keeps the source
                    // first and the destination second even when, for example, only
                    // "DestinationPath" is supplied and the first child stays empty.
                    token.AddChild(sourceNode);
                    token.AddChild(destinationNode);
                    // nodeToken is reused for both lookups; each successful TryGetValue overwrites
                    // it before its own Parse call.
                    IDictionary<string, object> nodeToken;
                    if (data.TryGetValue("SourcePath", out nodeToken))
                    {
                        ToaParser.parser.Parse(sourceNode, nodeToken);
                    }
                    if (data.TryGetValue("DestinationPath", out nodeToken))
                    {
                        ToaParser.parser.Parse(destinationNode, nodeToken);
                    }
                }
                else
                {
                    if (Next != null)
                        Next.Parse(token, data);
                }
            }
        }
        /// <summary>
        /// Recognises "MathExpression" and builds a Left operand child, plus a Right operand child
        /// for the two-operand functions.
        /// </summary>
        private class MathExpressionHandler : AbstractParseHandler
        {
            /// <summary>
            /// Token types that get a second, "Right" operand child when parsed as a math
            /// expression (the two-operand functions); membership is checked against the type the
            /// created token reports, not against the stored "Type" string.
            /// </summary>
            private static IList<TokenTypes> expressionDoubleList = new List<TokenTypes>() { TokenTypes.Atan2, TokenTypes.IEEEremainder, TokenTypes.Max, TokenTypes.Min, TokenTypes.Pow };

            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "MathExpression")
                {
                    token.Token = new MathExpressionToken(token, data);
                    // The Left child is added whether or not "Left" exists, so it is always the
                    // first child this handler adds.
                    var leftNode = new TokenNode();
                    token.AddChild(leftNode);
                    IDictionary<string, object> expressionToken;
                    if (data.TryGetValue("Left", out expressionToken))
                    {
                        ToaParser.parser.Parse(leftNode, expressionToken);
                    }

                    // Example: a token that reports TokenTypes.Pow gets two children, Left then
                    // Right. A token that reports any type outside the five in the list keeps only
                    // the Left child, and any "Right" entry in its data is not parsed here.
                    if (expressionDoubleList.Contains(token.Token.Type))
                    {
                        var rightNode = new TokenNode();
                        // The Right child is attached before the lookup, so a two-operand function
                        // with no "Right" entry still has an empty second child.
                        token.AddChild(rightNode);
                        if (data.TryGetValue("Right", out expressionToken))
                        {
                            ToaParser.parser.Parse(rightNode, expressionToken);
                        }
                    }

                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
        private class ExternalDeviceOperatorHandler : AbstractParseHandler
        {

            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "ExternalDevice")
                {
                    // This token takes the data and the accessor; no children are built here.
                    token.Token = new ExternalDeviceOperatorToken(token, data, accessor);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }

        private class OneLineFreehandHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "OneLineFreehand")
                {
                    // This token takes the accessor and rootObject as well as the node and data;
                    // no children are built here.
                    token.Token = new OneLineFreehandToken(accessor, rootObject, token, data);
                }
                else
                {
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }

        private class InternalStorageOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false)
                    return;

                if (value == "InternalStorage")
                {
                    // This token takes the data and the accessor; no children are built here.
                    token.Token = new InternalStorageOperatorToken(token, data, accessor);
                }
                else
                {
                    if (Next != null)
                        Next.Parse(token, data);
                }
            }
        }

        /// <summary>
        /// Handles both "If" and "IfElse" in one switch. Each builds a fixed child layout: a marker
        /// node, the condition, then one or two statement lists.
        /// </summary>
        private class IfStatementHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false)
                {
                    return;
                }
                switch (value)
                {
                    case "If":
                        token.Token = new IfToken(token, data, accessor, rootObject);
                        var ifDoNode = new TokenNode();
                        // The IfDoToken is built from a new empty dictionary, so it carries none
                        // of the statement's data. It always becomes the first child.
                        ifDoNode.Token = new IfDoToken(ifDoNode, new Dictionary<string, object>(), accessor, rootObject);
                        token.AddChild(ifDoNode);
                        IDictionary<string, object> expressionToken;
                        if (data.TryGetValue("Condition", out expressionToken))
                        {
                            // The condition is parsed onto token itself, using ToaParser.Parse
                            // with the handler's accessor and rootObject, not through
                            // ToaParser.parser as the simpler handlers do.
                            ToaParser.Parse(token, accessor, rootObject, expressionToken, false, false, true);
                        }
                        else
                        {
                            // An empty node takes the place of a missing condition.
                            token.AddChild(new TokenNode());
                        }

                        // The statements node is filled first and attached last, so it always
                        // comes after the condition entry.
                        var statementsNode = new TokenNode();
                        IList<object> parseToken;
                        // "Statements" is read as a list; if it is absent, the statements node is
                        // still attached, with no children.
                        if (data.TryGetValue("Statements", out parseToken))
                        {
                            // OfType skips list entries that are not dictionaries. Each remaining
                            // statement is parsed into statementsNode in list order.
                            foreach (var nodeToken in parseToken.OfType<IDictionary<string, object>>())
                            {
                                ToaParser.Parse(statementsNode, accessor, rootObject, nodeToken, false, false, true);
                            }
                        }

                        token.AddChild(statementsNode);
                        break;
                    case "IfElse":
                        // IfElse children are the marker node, the condition, the then-branch from
                        // "Statements1" and the else-branch from "Statements2", in that order.
                        token.Token = new IfElseToken(token, data, accessor, rootObject);
                        var ifElseDoNode = new TokenNode();
                        ifElseDoNode.Token = new IfDoToken(ifElseDoNode, new Dictionary<string, object>(), accessor, rootObject);
                        token.AddChild(ifElseDoNode);
                        if (data.TryGetValue("Condition", out expressionToken))
                        {
                            ToaParser.Parse(token, accessor, rootObject, expressionToken, false, false, true);
                        }
                        else
                        {
                            token.AddChild(new TokenNode());
                        }

                        // The then-branch node has no token of its own, unlike the else-branch
                        // node created below.
                        var thenStatementsNode = new TokenNode();
                        if (data.TryGetValue("Statements1", out parseToken))
                        {
                            foreach (var nodeToken in parseToken.OfType<IDictionary<string, object>>())
                            {
                                ToaParser.Parse(thenStatementsNode, accessor, rootObject, nodeToken, false, false, true);
                            }
                        }
                        token.AddChild(thenStatementsNode);

                        var elseStatementsNode = new TokenNode();
                        // The else-branch node gets an IfElseStatementsToken built from an empty
                        // dictionary, before its statements are parsed into it.
                        elseStatementsNode.Token = new IfElseStatementsToken(elseStatementsNode, new Dictionary<string, object>(), accessor, rootObject);
                        if (data.TryGetValue("Statements2", out parseToken))
                        {
                            foreach (var nodeToken in parseToken.OfType<IDictionary<string, object>>())
                            {
                                ToaParser.Parse(elseStatementsNode, accessor, rootObject, nodeToken, false, false, true);
                            }
                        }
                        token.AddChild(elseStatementsNode);
                        break;
                    default:
                        // Any type other than "If" or "IfElse" moves on along the chain.
                        if (Next != null)
                            Next.Parse(token, data);
                        break;
                }
            }
        }

        private partial class OperatorHanlder : AbstractParseHandler
        {
            /// <summary>
            /// Maps a type name to a factory that builds the token for a node from that node's
            /// data.
            /// </summary>
            private static Dictionary<string, Func<TokenNode, IDictionary<string, object>, IToken>> creatorTable;

            /// <summary>
            /// The static constructor creates the table before AddCreatorTable runs, so the
            /// registration methods can call creatorTable.Add. A duplicate name makes
            /// Dictionary.Add throw during type initialisation.
            /// </summary>
            static OperatorHanlder()
            {
                creatorTable = new Dictionary<string, Func<TokenNode, IDictionary<string, object>, IToken>>();
                AddCreatorTable();
            }

            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // All work is done by ParseInternal.
                ParseInternal(token, data);
            }

            /// <summary>
            /// Registers factories for "ArrayCopy" and "ArraySet". Each lambda only captures the
            /// constructor call; no token is created until the factory is invoked with a node and
            /// its data.
            /// </summary>
            private static void AddArrayCopyOperatorToken()
            {
                creatorTable.Add("ArrayCopy", (TokenNode t, IDictionary<string, object> d) =>
                {
                    return new ArrayCopyOperatorToken(t, d);
                });
                creatorTable.Add("ArraySet", (TokenNode t, IDictionary<string, object> d) =>
                {
                    return new ArraySetOperatorToken(t, d);
                });
            }
        }

        /// <summary>
        /// Recognises "OperationResult" and builds two children: the variable first, then the
        /// operation.
        /// </summary>
        private class OperationResultHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string value;
                if (data.TryGetValue("Type", out value) == false) return;
                if (value == "OperationResult")
                {
                    token.Token = new OperationResultToken(token, data);
                    var variableNode = new TokenNode();
                    // The variable child is attached even without a "Variable" entry, so the
                    // operation always stays the second child.
                    token.AddChild(variableNode);
                    IDictionary<string, object> expressionToken;
                    if (data.TryGetValue("Variable", out expressionToken))
                    {
                        ToaParser.parser.Parse(variableNode, expressionToken);
                    }
                    var operationNode = new TokenNode();
                    token.AddChild(operationNode);
                    // expressionToken is reused here; the lookup overwrites the value from the
                    // "Variable" step before the operation is parsed.
                    if (data.TryGetValue("Operation", out expressionToken))
                    {
                        ToaParser.parser.Parse(operationNode, expressionToken);
                    }
                }
                else
                {
                    // Any other type is passed on to the next handler, if one is set.
                    if (Next != null) Next.Parse(token, data);
                }
            }
        }
    }
}
