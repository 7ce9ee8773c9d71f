/*
 * Turns a dictionary description of a target operation into a tree of TokenNode objects by passing
 * it along a chain of parse handlers. The static constructor links one instance of each handler
 * into a single chain headed by parser. Parse stores the target service, root object and freehand
 * flag in static fields, then hands the data to that head. Each handler compares the "Type" entry
 * with the one value it knows: on a match it builds the token, otherwise it forwards to the next
 * handler. Handlers for composite operations add child nodes and restart parsing from the head of
 * the chain for each nested dictionary.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        #region メンバ
        /// <summary>
        /// Holds the service passed to the latest Parse call. Handlers such as the alarm group
        /// handler read it when building tokens, so it is only meaningful after Parse has run, and
        /// every later call overwrites it.
        /// </summary>
        private static Interface.Services.ITargetService accessor;
        /// <summary>
        /// Set from the isSupportOneLineFreehand argument on every Parse call. It keeps its value
        /// between calls and starts as true until the first call.
        /// </summary>
        private static bool isSupportOneLineFreehandBlock = true;
        /// <summary>
        /// Head of the handler chain, built once in the static constructor. Handlers call it, not
        /// their own Next, when parsing nested dictionaries, so any operation type can appear at
        /// any depth.
        /// </summary>
        private static IParseHandler parser;
        /// <summary>
        /// Root property object from the latest Parse call. Every handler shares it through this
        /// static field, and it is passed into tokens such as the alarm summary, alarm group and
        /// block trend tokens.
        /// </summary>
        private static IPropertyObject rootObject;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// Runs once before ToaParser is first used, so the whole chain is built a single time and
        /// reused by every Parse call. SetNext returns its argument, so each call in the fluent
        /// sequence links the handler just added to the next one, giving a linear chain in the
        /// order written. A type string is matched by the first handler in this order that accepts
        /// it. The final handler has no successor, so an unrecognized type ends there without
        /// setting a token.
        /// </summary>
        static ToaParser()
        {
            // (1)演算子のパースを処理するオブジェクトを生成する。
            parser = new OperatorHanlder();
            // (2)定数のパースを処理するオブジェクトを生成する。
            var constantHandler = new ConstantHandler();
            // (3)変数のパースを処理するオブジェクトを生成する。
            var variableHandler = new VariableHandler();
            // (4)接続端子のパースを処理するオブジェクトを生成する。
            var portHandler = new GlobalActionHandler();
            // (5)未定義のパースを処理するオブジェクトを生成する。
            var emptyHandler = new EmptyHandler();
            // (6)複合文のパースを処理するオブジェクトを生成する。
            var compHandler = new CompoundStatementsHandler();
            // (1)の処理に(2)～(6)の処理を連結させる。
            parser.SetNext(constantHandler).SetNext(variableHandler).SetNext(portHandler).SetNext(emptyHandler).SetNext(compHandler)
                .SetNext(new BlinkOperationHandler())
                .SetNext(new CancelBlinkOperationHandler())
                .SetNext(new AlarmSummaryOperationHandler())
                .SetNext(new AlarmGroupOperationHandler())
                .SetNext(new RuntimeApplicationOperationHandler())
                .SetNext(new BeepOperationHandler())
                .SetNext(new InitializeVariableOperatorHandler())
                .SetNext(new RecipeOperatorHandler())
                .SetNext(new ScreenChangeOperatorHandler())
                .SetNext(new ContentChangeOperatorHandler())
                .SetNext(new DataLoggingOperatorHandler())
                .SetNext(new ExportLogDataOperatorHandler())
                .SetNext(new TrendGraphOperatorHandler())
                .SetNext(new ExternalDeviceOperatorHandler())
                .SetNext(new DelayOperatorHandler())
                .SetNext(new DriverTalvizaOperatorHandler())
                .SetNext(new PictureDisplayChangeOperatorHandler())
                .SetNext(new SlideFrameChangeOperatorHandler())
                .SetNext(new ArrayOperatorHandler())
                .SetNext(new DataDisplayOperatorHandler())
                .SetNext(new SecurityOperationHandler())
                .SetNext(new ExportOperationLogOperatorHandler())
                .SetNext(new LogCustomMessageOperatorHandler())
                .SetNext(new ClearOperationLogOperatorHandler())
                .SetNext(new LanguageChangeOperatorHandler())
                .SetNext(new WebBrowserOperatorHandler())
                .SetNext(new LaunchControlPanelOperatorHandler())
                .SetNext(new LaunchApplicationOperatorHandler())
                .SetNext(new FileManagementOperatorHandler())
                .SetNext(new ExportAlarmDataOperatorHandler())
                .SetNext(new InternalStorageOperatorHandler())
                .SetNext(new DebugPrintOperatorHandler())
                .SetNext(new BlockTrendOperationHandler())
                .SetNext(new CancelOperatorHandler())
                .SetNext(new IfStatementHandler())
                .SetNext(new OperationResultHandler())
                .SetNext(new MathExpressionHandler())
                .SetNext(new PhysicalLedOperatorHandler())
                .SetNext(new OneLineFreehandHandler())
                .SetNext(new SelfDownloadHandler())
                .SetNext(new CastExpressionHandler());
        }
        #endregion
        #region メソッド

        /// <summary>
        /// ターゲットオペレーションのパーサを呼び出す。
        /// </summary>
        /// <param name="token">
        /// エディタから設定されたトークンのツリーが格納されている。
        /// そのトークンのツリーを使用して、解析を行う。
        /// </param>
        /// <param name="service">
        /// トークンの生成時に使用するターゲットサービス。
        /// </param>
        /// <param name="ro">
        /// トークンの内容が格納されたオブジェクト。
        /// </param>
        /// <param name="data">
        /// 解析元のデータ。
        /// </param>
        /// <param name="triggerChild">
        /// トリガトークン配下にあるかどうか
        /// </param>
        /// <param name="asCompound">複合文として解析を行う</param>
        /// <param name="isSupportOneLineFreehand">フリーハンドの使用するか</param>
        /// <returns>解析結果を格納したトークンノード</returns>
        public static TokenNode Parse(TokenNode token, Interface.Services.ITargetService service, IPropertyObject ro, IDictionary<string, object> data, bool triggerChild = false, bool asCompound = false, bool isSupportOneLineFreehand = true)
        {
            // These three assignments must come before any parser call, because the handlers read
            // the static fields rather than receiving them as arguments.
            accessor = service;
            rootObject = ro;
            isSupportOneLineFreehandBlock = isSupportOneLineFreehand;
            // With asCompound the chain is skipped. A new child is appended and given a compound
            // statements token built from the parent token and the whole data, whatever its "Type"
            // says.
            if (asCompound == true)
            {
                var tn = new TokenNode();
                token.AddChild(tn);
                tn.Token = new CompoundStatementsToken(accessor, rootObject, token, data);
            }
            else
            if (data.TryGetValue("Type", out var ty) == true)
            {
                // A "Type" that is not a string becomes null here and so falls to the triggerChild
                // branches. When "Type" is absent entirely, nothing is parsed and the token comes
                // back unchanged.
                var type = ty as string;
                // Compound statements are parsed straight into the given token instead of a new
                // child, so their statements attach to the caller's node.
                if (type == "CompoundStatements")
                {
                    parser.Parse(token, data);
                }
                else
                if (triggerChild == false)
                {
                    // Outside a trigger, each operation gets its own new child node. For example,
                    // two successive calls with the same parent token and different operation data
                    // leave that parent with two children in call order.
                    var tn = new TokenNode();
                    token.AddChild(tn);
                    parser.Parse(tn, data);
                }
                else
                {
                    // Under a trigger token, the operation is written into the given node itself,
                    // replacing its Token, rather than adding a child.
                    parser.Parse(token, data);
                }
            }
            // The given node is returned, not the child created above, so callers reach a new
            // operation through the returned node's children.
            return token;
        }
        #endregion

        #region 自クラスープライベート

        /// <summary>抽象パースハンドラです。</summary>
        private abstract class AbstractParseHandler : IParseHandler
        {
            #region プロパティ
            
            /// <summary>処理を任せる次のパースハンドラを取得する。</summary>
            protected IParseHandler Next { get; private set; }

            #endregion
            #region メソッド

            /// <summary>メソッドを解析します。</summary>
            /// <param name="token">解析先。</param>
            /// <param name="data">解析元。</param>
            public abstract void Parse(TokenNode token, IDictionary<string, object> data);
            #endregion
            #region IParseHandler メンバ

            /// <summary>次のパースハンドラへの参照を設定する。</summary>
            /// <param name="handler">次のパースハンドラ</param>
            /// <returns>次のパースハンドラ</returns>
            public IParseHandler SetNext(IParseHandler handler)
            {
                // The handler is returned rather than this, which lets the static constructor
                // append handlers one after another in a single chained expression.
                this.Next = handler;
                return handler;
            }
            #endregion
        }
        #endregion



        #region 内部クラス
        /// <summary>
        /// Matches "AlarmGroup". Among the handlers defined below, it alone passes the stored
        /// target service to its token, together with the root object.
        /// </summary>
        private class AlarmGroupOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type_id;
                // When no "Type" entry can be read as a string, this handler neither builds a
                // token nor forwards to Next. The chain stops there and the node keeps whatever
                // Token it had; the same holds for every handler below.
                if (data.TryGetValue("Type", out type_id) == true)
                {
                    if (type_id == "AlarmGroup")
                    {
                        token.Token = new AlarmGroupOperatorToken(accessor, token, data, rootObject);
                    }
                    else
                    {
                        // Next is null only for the last handler in the chain, where the
                        // null-conditional call makes an unmatched type end quietly.
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class AlarmSummaryOperationHandler : AbstractParseHandler
        {

            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "AlarmSummary")
                    {
                        // Unlike the alarm group token, this one receives the root object but not
                        // the target service.
                        token.Token = new AlarmSummaryOperatorToken(token, data, rootObject);
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class ArrayOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string name;
                if (data.TryGetValue("Type", out name) == true)
                {
                    if (name == "Array")
                    {
                        // The array token is set before its children are added. Two children are
                        // always created, destination first and source second, so child positions
                        // stay fixed even when a key is missing and the matching child is left
                        // without a token. For data with both "Destination" and "Source", the
                        // first child holds the parsed destination and the second the parsed
                        // source.
                        token.Token = new ArrayOperatorToken(token, data);
                        var d = new TokenNode();
                        var s = new TokenNode();
                        token.AddChild(d);
                        token.AddChild(s);
                        IDictionary<string, object> dd;
                        // The nested dictionaries are parsed from the head of the chain, so each
                        // side can be any operation type, including another array.
                        if (data.TryGetValue("Destination", out dd))
                        {
                            parser.Parse(d, dd);
                        }
                        if (data.TryGetValue("Source", out dd))
                        {
                            parser.Parse(s, dd);
                        }
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class BeepOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string name;
                if (data.TryGetValue("Type", out name) == true)
                {
                    if (name == "Beep")
                    {
                        // A leaf operation: only the token is set, and no children are added or
                        // parsed.
                        token.Token = new BeepOperatorToken(token, data);
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class BlinkOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "Blink")
                    {
                        // One child is always added for the blink target, even when "BlinkTarget"
                        // is absent, in which case the child stays empty.
                        token.Token = new BlinkOperatorToken(token, data);
                        var tn = new TokenNode();
                        token.AddChild(tn);
                        // 点滅状態の解析を行う。
                        IDictionary<string, object> blink;
                        if (data.TryGetValue("BlinkTarget", out blink))
                        {
                            parser.Parse(tn, blink);
                        }
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class BlockTrendOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "BlockTrend")
                    {
                        // Passes the root object stored by the latest Parse call, so this token
                        // depends on Parse having set that field first.
                        token.Token = new BlockTrendOperatorToken(token, data, rootObject);
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class CancelBlinkOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // 点滅オペレーションの場合だけ
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "CancelBlink")
                    {
                        // Mirrors the blink handler. The token comes first, then a single child
                        // that receives the parsed "BlinkTarget" dictionary if one is present.
                        token.Token = new CancelBlinkOperatorToken(token, data);
                        var tn = new TokenNode();
                        token.AddChild(tn);
                        IDictionary<string, object> blink;
                        if (data.TryGetValue("BlinkTarget", out blink))
                        {
                            parser.Parse(tn, blink);
                        }
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class CancelOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "Cancel")
                    {
                        // Like the beep handler, this builds a leaf token from the node and data
                        // alone, with no static state and no children.
                        token.Token = new CancelOperatorToken(token, data);
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private class CastExpressionHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string type;
                if (data.TryGetValue("Type", out type) == true)
                {
                    if (type == "CastExpression")
                    {
                        // The expression being cast is parsed from "Target" into a single child,
                        // which is created whether or not that key exists.
                        token.Token = new CastExpressionToken(token, data);
                        var tn = new TokenNode();
                        token.AddChild(tn);
                        IDictionary<string, object> target;
                        if (data.TryGetValue("Target", out target))
                        {
                            parser.Parse(tn, target);
                        }
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }

        private class ClearOperationLogOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                string name;
                if (data.TryGetValue("Type", out name) == true)
                {
                    if (name == "ClearOperationLog")
                    {
                        // Builds its token from the node and data alone. No static state is
                        // passed, and nothing nested is parsed.
                        token.Token = new ClearOperationLogOperatorToken(token, data);
                    }
                    else
                    {
                        this.Next?.Parse(token, data);
                    }
                }
            }
        }
        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            #region メンバ
            #region IParserHandler 定数 
            /// <summary>名前定数リストが格納されている。</summary>
            private static List<string> namedConstantList;
            #endregion
            /// <summary>ノードメソッド（Action）の対応リストが格納されている。</summary>
            private static Dictionary<string, Action<ScriptNode, TokenNode>> nodeTable;
            /// <summary>トークンメソッド（ガードアクション）の対応リストが格納されている。</summary>
            private static Dictionary<string, Action<ScriptNode, TokenNode>> invocationTable;
            #endregion
        }
        #endregion
    }
}
