/*
 * Turns parsed script trees and dictionary-described operations into trees of TokenNode objects.
 * The static helpers of CompoundStatementsHandler walk ScriptNode children and either hand
 * statements to ParseFromCompoundStatement or attach a typed variable token chosen by the object
 * type of the deepest identifier. The other classes form a chain of handlers: each reads the
 * "Type" entry of a data dictionary, sets the token on the given node when the type is its own,
 * and otherwise passes the same node and dictionary to Next. Several handlers add a child
 * TokenNode and fill it by handing a nested "Source" dictionary to parser, and the handlers also
 * use the accessor and rootObject members when building some tokens.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.TOA;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign.TOA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    /// <summary>
    /// TOA解析クラス
    /// </summary>
    public static partial class ToaParser
    {
        /// <summary>
        /// 複合ステートメント処理クラス
        /// </summary>
        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            /// <summary>
            /// ルートノードを解析する
            /// </summary>
            /// <param name="rootNode">ルートノード</param>
            /// <param name="t">トークンノード</param>
            private static void ParseRootNode(ScriptNode rootNode, TokenNode t)
            {
                // Nothing is parsed unless IsValidChildrenCount accepts the root, so a root that
                // fails the check leaves the token tree unchanged.
                if (IsValidChildrenCount(rootNode))
                {
                    // スクリプトトークンの子要素を取得
                    var blockNode = rootNode.Children.OfType<ScriptNode>()
                            .FirstOrDefault();

                    // The statements node is the second ScriptNode child of the first ScriptNode
                    // child of the root; ElementAt(1) throws when the block has fewer than two
                    // ScriptNode children, so the block must have at least two.
                    var statementsScriptNode = blockNode == null
                        ? null
                        : blockNode.Children.OfType<ScriptNode>().ElementAt(1);

                    // 子要素が2つ(CompoundStatement以外を想定)の場合は次の解析処理へ
                    if (statementsScriptNode.Children.OfType<ScriptNode>().Count() > 1)
                    {
                        // ルートとなる要素の子要素から解析処理開始
                        ParseFromCompoundStatement(statementsScriptNode.Children.OfType<ScriptNode>().ElementAt(0), t);
                        // Only the first two ScriptNode children of the statements node are
                        // parsed, in order, into the same token node t; a third or later child is
                        // not visited by this method.
                        ParseFromCompoundStatement(statementsScriptNode.Children.OfType<ScriptNode>().ElementAt(1), t);
                    }
                }
            }

            /// <summary>
            /// ルートスクリプトノードを解析する
            /// </summary>
            /// <param name="rootNode">ルートノード</param>
            /// <param name="tokenNode">トークンノード</param>
            private static void ParseRootScriptNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                // Despite the name, ElementAtOrDefault(1) picks the second ScriptNode child of the
                // root, and yields null when there are fewer than two, in which case nothing is
                // parsed.
                var firstChild = rootNode.Children.OfType<ScriptNode>().ElementAtOrDefault(1);
                if (firstChild != null)
                {
                    // Unlike ParseRootNode, every ScriptNode child of that node is parsed, in
                    // order, so tokens are appended to tokenNode in statement order.
                    foreach (var child in firstChild.Children.OfType<ScriptNode>())
                    {
                        // Each child statement is parsed into the same tokenNode, so all of them
                        // become siblings under it.
                        ParseFromCompoundStatement(child, tokenNode);
                    }
                }
            }

            /// <summary>
            /// 単純メンバーアクセス式を解析する（ここに入るのはオブジェクトか変数）
            /// </summary>
            /// <param name="rootNode">ルートノード</param>
            /// <param name="tokenNode">トークンノード</param>
            private static void ParseSimpleMemberAccessExpressionNode(ScriptNode rootNode, TokenNode tokenNode)
            {
                // 最も深い子要素を取得
                var node = rootNode.Children.FirstOrDefault();
                // Stays null when the root has no children, which leads to an empty expression and
                // the Unknown type below.
                ScriptNode lastChild = null;

                // Follows only first children down the tree; for a chain like root → A → B → C the
                // loop ends with lastChild set from C, the leftmost leaf, and siblings are never
                // visited.
                while (node != null)
                {
                    lastChild = node.As<ScriptNode>();
                    node = node.Children.FirstOrDefault();
                }

                // The leaf's expression text is kept for the alarm-group check in the Variable
                // case; an empty string stands in when there is no leaf or no expression.
                var lastExpression = lastChild?.Expression ?? string.Empty;
                // The object type can only come from an IdentifierNameNode; any other kind of leaf
                // ends in Unknown and no token is added.
                var identifierNameNode = lastChild as IdentifierNameNode;
                ObjectTypeHelper.ObjectType objectType;
                // The ordinal comparison matches the literal "@" character without culture rules,
                // and the null-conditional with "?? false" treats a null ToString result as no
                // prefix.
                if (identifierNameNode != null && (identifierNameNode.ToString()?.StartsWith("@", StringComparison.Ordinal) ?? false))
                {
                    // For a prefixed identifier the type comes from the identifier text itself
                    // rather than from IdentifierType.
                    objectType = IdentifierNameNode.GetTypeFromNamespace(identifierNameNode.ToString());
                    // rootNode is replaced here, so every token created in the switch below, and
                    // the second-child lookup in the Variable case, works on the node returned by
                    // GetNodeWithoutNamespace and not on the original argument.
                    rootNode = GetNodeWithoutNamespace(rootNode, rootNode.ExternalResource, rootNode.RootNode);
                }
                else
                {
                    // Without the "@" prefix the identifier's own IdentifierType decides the case;
                    // a missing identifier gives Unknown, which falls through to the default case.
                    objectType = identifierNameNode?.IdentifierType ?? ObjectTypeHelper.ObjectType.Unknown;
                }

                // Each case adds exactly one new child TokenNode to tokenNode before assigning its
                // Token, so one call appends at most one child; the default case adds none.
                switch (objectType)
                {
                    case ObjectTypeHelper.ObjectType.Variable:
                        // The child is attached before its token is chosen, because both the
                        // alarm-group token and the plain variable token receive this node in
                        // their constructors.
                        var variableTokenNode = new TokenNode();
                        tokenNode.AddChild(variableTokenNode);

                        // 左辺が警報グループAndもしくは警報グループOrで、右辺がメッセージAndもしくはメッセージOrのとき
                        if (rootNode.Children.Count > 1)
                        {
                            // The second child of the (possibly replaced) root is walked the same
                            // way as the first, down its first-child chain to a leaf.
                            var second = rootNode.Children[1];
                            ScriptNode secondChild = null;

                            while (second != null)
                            {
                                secondChild = second.As<ScriptNode>();
                                second = second.Children.FirstOrDefault();
                            }

                            // An empty string is used when the second leaf is null or has no
                            // expression, so the combined name below still has the form "left.".
                            var secondExpression = secondChild?.Expression ?? string.Empty;

                            // The two leaf expressions are joined with a dot, e.g. "GroupA" and
                            // "MessageOr" become "GroupA.MessageOr", and the joined name is
                            // checked against rootNode.ExternalResource; both out values are
                            // discarded because only the yes/no answer is used.
                            if (ObjectTypeHelper.GetAlarmGroupMessageAlarmTargetAndProperty(lastExpression + "." + secondExpression, rootNode.ExternalResource, out _, out _))
                            {
                                // When the check succeeds the variable is given an alarm-group
                                // token, and the break skips the plain variable token below.
                                variableTokenNode.Token = new AlarmGroupVariableToken(rootNode.ExternalResource, variableTokenNode, rootNode);
                                break;
                            }
                        }

                        // Reached when the root has only one child or the joined name fails the
                        // check.
                        variableTokenNode.Token = new VariableVariableToken(rootNode.ExternalResource, variableTokenNode, rootNode);
                        break;

                    // This case and the ones after it differ only in the token class; each builds
                    // its token from rootNode.ExternalResource, the new child node and rootNode.
                    case ObjectTypeHelper.ObjectType.Object:
                        var objectTokenNode = new TokenNode();
                        tokenNode.AddChild(objectTokenNode);
                        objectTokenNode.Token = new ScreenObjectVariableToken(rootNode.ExternalResource, objectTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.TargetConfigurations:
                        var targetConfigurationTokenNode = new TokenNode();
                        tokenNode.AddChild(targetConfigurationTokenNode);
                        targetConfigurationTokenNode.Token = new TargetConfigurationsVariableToken(rootNode.ExternalResource, targetConfigurationTokenNode, rootNode);
                        break;

                    // A directly typed alarm group gets the same AlarmGroupVariableToken that the
                    // Variable case can produce through the joined-name check.
                    case ObjectTypeHelper.ObjectType.AlarmGroup:
                        var alarmGroupTokenNode = new TokenNode();
                        tokenNode.AddChild(alarmGroupTokenNode);
                        alarmGroupTokenNode.Token = new AlarmGroupVariableToken(rootNode.ExternalResource, alarmGroupTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.Alarm:
                        var alarmTokenNode = new TokenNode();
                        tokenNode.AddChild(alarmTokenNode);
                        alarmTokenNode.Token = new AlarmVariableToken(rootNode.ExternalResource, alarmTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.DataLogging:
                        var dataLoggingTokenNode = new TokenNode();
                        tokenNode.AddChild(dataLoggingTokenNode);
                        dataLoggingTokenNode.Token = new DataLoggingVariableToken(rootNode.ExternalResource, dataLoggingTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.Recipe:
                        var recipeTokenNode = new TokenNode();
                        tokenNode.AddChild(recipeTokenNode);
                        recipeTokenNode.Token = new RecipeVariableToken(rootNode.ExternalResource, recipeTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.RecipeControl:
                        var recipeCtrlTokenNode = new TokenNode();
                        tokenNode.AddChild(recipeCtrlTokenNode);
                        recipeCtrlTokenNode.Token = new RecipeControlVariableToken(rootNode.ExternalResource, recipeCtrlTokenNode, rootNode);
                        break;

                    case ObjectTypeHelper.ObjectType.OperationLog:
                        var opeLogTokenNode = new TokenNode();
                        tokenNode.AddChild(opeLogTokenNode);
                        opeLogTokenNode.Token = new OperationLogVariableToken(rootNode.ExternalResource, opeLogTokenNode, rootNode);
                        break;

                    // Unknown and any type not listed leave tokenNode without a new child.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 定数ハンドラクラス
        /// </summary>
        private class ConstantHandler : AbstractParseHandler
        {
            /// <summary>
            /// 定数トークンノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // A dictionary without a "Type" key ends the chain here without calling Next, so
                // the token stays unset.
                if (data.TryGetValue("Type", out var typeObject))
                {
                    // The "as string" cast turns a non-string "Type" value into null, which falls
                    // to the default case and moves on to Next.
                    switch (typeObject as string)
                    {
                        case "Long":
                        case "Bool":
                        case "String":
                        case "Double":
                        case "Time":
                        case "Date":
                        case "TimeOfDay":
                        case "DateAndTime":
                            // These eight type names are passed through to ConstantToken with the
                            // dictionary unchanged.
                            token.Token = new ConstantToken(token, data);
                            break;
                        case "Int":
                            // The caller's dictionary is changed in place, so after this call its
                            // "Type" reads "Long" instead of "Int", both for ConstantToken and for
                            // any later reader of the same dictionary.
                            data["Type"] = "Long";
                            token.Token = new ConstantToken(token, data);
                            break;
                        case "Float":
                            // Likewise "Float" is rewritten to "Double" in the shared dictionary
                            // before the token is built.
                            data["Type"] = "Double";
                            token.Token = new ConstantToken(token, data);
                            break;
                        default:
                            // Any other type name, including null, moves on to the next handler
                            // when one is set; at the end of the chain the node is left without a
                            // token.
                            Next?.Parse(token, data);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// コンテンツ操作操作ハンドラクラス
        /// </summary>
        private class ContentChangeOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// コンテンツ操作操作トークンノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // As in the handlers that follow, a missing "Type" stops the chain without
                // reaching Next.
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "ContentChange")
                    {
                        // The operator token is set before its operand child is added, so the
                        // child always becomes a child of a node that already carries the
                        // operator.
                        token.Token = new ContentChangeOperatorToken(token, data);

                        // Source
                        var sourceNodeT = new TokenNode();
                        // The operand child is added even when "Source" is absent, so the node
                        // always has this child, which stays without a token in that case.
                        token.AddChild(sourceNodeT);
                        if (data.TryGetValue("Source", out IDictionary<string, object> source))
                        {
                            // The nested Source dictionary is parsed into the child through parser
                            // rather than this handler, so an operand of any type can appear here.
                            parser.Parse(sourceNodeT, source);
                        }
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// データデイスプレイ操作操作ハンドラクラス
        /// </summary>
        private class DataDisplayOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// データデイスプレイ操作操作トークンノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "DataDisplayInputModeChange")
                    {
                        // Unlike ContentChange, this token also receives rootObject and gets no
                        // child nodes.
                        token.Token = new DataDisplayInputModeChangeOperatorToken(token, data, rootObject);
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// データロギング操作ハンドラクラス
        /// </summary>
        private class DataLoggingOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// データロギング操作トークンノードが解析可能かを判定し、解析する。次続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "DataLogging")
                    {
                        // The token is built from accessor and rootObject as well as the node and
                        // data, and no operand child is added.
                        token.Token = new DataLoggingOperatorToken(accessor, token, data, rootObject);
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// デバッグ出力操作ハンドラクラス
        /// </summary>
        private class DebugPrintOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// デバッグ出力操作トークンノードが解析可能かを判定し、解析する。次続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "DebugPrint")
                    {
                        // The DebugPrint token is set first, then a single child is added for its
                        // argument.
                        token.Token = new DebugPrintOperatorToken(token, data);

                        var argsT = new TokenNode();
                        token.AddChild(argsT);
                        // Without a "Source" dictionary the argument child stays empty, but it is
                        // still present under the token.
                        if (data.TryGetValue("Source", out IDictionary<string, object> source))
                        {
                            parser.Parse(argsT, source);
                        }
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// 待機操作ハンドラクラス
        /// </summary>
        private class DelayOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// 待機操作トークンノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "Delay")
                    {
                        // Delay follows the same pattern as ContentChange: the operator token,
                        // then one operand child parsed from "Source" when present.
                        token.Token = new DelayOperatorToken(token, data);

                        // Source
                        var sourceNodeT = new TokenNode();
                        token.AddChild(sourceNodeT);
                        if (data.TryGetValue("Source", out IDictionary<string, object> source))
                        {
                            parser.Parse(sourceNodeT, source);
                        }
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// Azbilドライバ操作ハンドラクラス
        /// </summary>
        private class DriverTalvizaOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// Azbilドライバ操作トークンノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {

                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "DriverTalviza")
                    {
                        // The DriverTalviza token is built from the node and dictionary alone,
                        // with no child nodes.
                        token.Token = new DriverTalvizaOperatorToken(token, data);
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }

        /// <summary>
        /// 空ノード処理クラス
        /// </summary>
        private class EmptyHandler : AbstractParseHandler
        {
            /// <summary>
            /// 空ノードが解析可能かを判定し、解析する。簿j続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // The "Type" value is read as an object and cast, so a non-string value reaches
                // the default case and is passed to Next.
                if (data.TryGetValue("Type", out var typeObject))
                {
                    switch (typeObject as string)
                    {
                        case "GlobalActionContainer":
                            // The container token is set on this node and exactly one child node
                            // is added to hold the contained value.
                            token.Token = new GlobalActionContainerToken(token, data);
                            token.AddChild(new TokenNode());

                            // The child is only parsed when "Value" is itself a string-keyed
                            // dictionary; otherwise it stays without a token.
                            if (data.TryGetValue("Value", out var value) && value is IDictionary<string, object> dic)
                            {
                                // This handler's own Parse is called here, not parser, so the
                                // nested value is handled as another container or a GlobalAction,
                                // and any other type continues along this handler's Next chain.
                                Parse(token.Children[0].ToTokenNode(), dic);
                            }
                            break;

                        case "GlobalAction":
                            // A GlobalAction token is built with accessor and gets no children.
                            token.Token = new GlobalActionToken(accessor, token, data);
                            break;

                        default:
                            Next?.Parse(token, data);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// アラームデータ出力操作ハンドラクラス
        /// </summary>
        private class ExportAlarmDataOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// アラームデータ出力操作トークンノードが解析可能かを判定し、解析する。次続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // Same behavior as the other handlers, written as an early return: without a
                // "Type" entry nothing happens and Next is not called.
                if (!data.TryGetValue("Type", out string type))
                {
                    return;
                }

                if (type == "ExportAlarmData")
                {
                    // The ExportAlarmData token is built from the node and data only, with no
                    // child nodes.
                    token.Token = new ExportAlarmDataOperatorToken(token, data);
                }
                else
                {
                    Next?.Parse(token, data);
                }
            }
        }

        /// <summary>
        /// ログデータ出力操作ハンドラクラス
        /// </summary>
        private class ExportLogDataOperatorHandler : AbstractParseHandler
        {
            /// <summary>
            /// ログデータ出力操作トークンノードが解析可能かを判定し、解析する。次続ノードが定義している場合は次の処理を呼び出す。
            /// </summary>
            /// <param name="token">トークンノード</param>
            /// <param name="data">データ</param>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "ExportLogData")
                    {
                        // Like the data-logging handler, this token receives accessor and
                        // rootObject, and no child nodes are added.
                        token.Token = new ExportLogDataOperatorToken(accessor, token, data, rootObject);
                    }
                    else
                    {
                        Next?.Parse(token, data);
                    }
                }
            }
        }
    }
}
