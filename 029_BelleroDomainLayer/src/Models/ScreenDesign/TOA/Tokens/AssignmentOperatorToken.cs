/*
 * Models one assignment statement as a token in a token tree, built either from a saved dictionary
 * (keys "Type" and "WhenOver") or from a parsed ExpressionStatementNode. Its two operands are not
 * its own children but the children of ParentNode, read by index through OperatorBranching.Left
 * and Right; HasError, ToScript and validation all read them there. Output goes two ways: ToScript
 * writes a call such as "AddTo(a, b, Loop);\n", and GetSaveDictionaryInternal writes strings that
 * the dictionary constructor reads back. For that round trip, the operator names in
 * GetOperationString must match the cases in UpdateSelectedOperator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using System.Text;
using OperatorKind = Bellero.DomainLayer.Interface.OperatorNames;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// 代入演算子トークンを管理するクラス
    /// </summary>
    public class AssignmentOperatorToken : OperatorToken
    {
        // 無視するプロパティ名リスト
        static private readonly IReadOnlyList<string> ignoredUndoablePropertyNames = new List<string>()
        {
            "CanvasWidth",
        };

        // 演算子表示文字列テーブル
        private static Dictionary<OperatorNames, string> operatorTable = new Dictionary<OperatorNames, string>();


        // クラスメンバー
        private int canvasWidth;
        /// <summary>
        /// Backing field of SelectedWhenOver; if neither constructor finds a recognised value, it
        /// keeps the enum's default value.
        /// </summary>
        private WhenOver currentWhenOver;
        /// <summary>
        /// Backing field of SelectedOperatorName, raised through SetProperty so changes pass
        /// through the base class's property handling.
        /// </summary>
        private OperatorNames selectedOperatorName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        static AssignmentOperatorToken()
        {
            // 演算子の表示文字列セット
            operatorTable[OperatorKind.Set] = " = ";
            // Each compound operator gets its infix text with spaces on both sides; Set is the
            // plain " = " entry above.
            operatorTable[OperatorKind.AddTo] = " += ";
            operatorTable[OperatorKind.SubTo] = " -= ";
            operatorTable[OperatorKind.MulTo] = " *= ";
            operatorTable[OperatorKind.DivTo] = " /= ";
            operatorTable[OperatorKind.AndTo] = " &= ";
            operatorTable[OperatorKind.OrTo] = " |= ";
            operatorTable[OperatorKind.XorTo] = " ^= ";
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="data">データセット</param>
        public AssignmentOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // 初期データのセット
            object value = string.Empty;
            // Only when the "Type" key exists is the operator reset and parsed. For example,
            // {"Type": "MulTo"} first sets Set and then MulTo, while a non-string value leaves
            // Set.
            if (data.TryGetValue("Type", out value))
            {
                string selected = value as string;
                // Set is assigned before parsing because UpdateSelectedOperator has no "Set" case:
                // both the string "Set" and any unrecognised string rely on this line to end as
                // Set.
                SelectedOperatorName = OperatorKind.Set;
                if (selected != null)
                {
                    UpdateSelectedOperator(selected);
                }
            }

            // A missing key, a non-string value or an unrecognised string leaves SelectedWhenOver
            // unchanged.
            if (data.TryGetValue("WhenOver", out value))
            {
                string whenover = value as string;
                if (whenover != null)
                {
                    UpdateCurrentWhenOver(whenover);
                }
            }

            // The token type is fixed after the data is read and does not depend on it.
            Type = TokenTypes.AssignmentOperator;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="node">構文ノード</param>
        public AssignmentOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // Only statement nodes are accepted; any other node throws an ArgumentException whose
            // message is "node".
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // The statement's first child is taken as the expression; First() throws
            // InvalidOperationException if the statement has no children.
            ScriptNode expr = node.Children.First().As<ScriptNode>();
            // Set is the default, so a node type that matches no case below, such as a plain
            // assignment, yields Set.
            SelectedOperatorName = OperatorKind.Set;
            Type = TokenTypes.AssignmentOperator;

            // Nodeパターンを見て演算子の種類を決める
            switch (expr.GetType().Name)
            {
                // The match uses the runtime type name as a string, so each compound syntax form
                // maps straight to an operator; these branches never touch SelectedWhenOver.
                case "AddAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.AddTo;
                    break;
                case "SubtractAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.SubTo;
                    break;
                case "MultiplyAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.MulTo;
                    break;
                case "DivideAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.DivTo;
                    break;
                case "AndAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.AndTo;
                    break;
                case "OrAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.OrTo;
                    break;
                case "ExclusiveOrAssignmentExpressionNode":
                    SelectedOperatorName = OperatorKind.XorTo;
                    break;
                // Call form, for example "MulTo(a, b, Stop)": the function name picks the operator
                // and the third argument picks WhenOver.
                case "InvocationExpressionNode":
                    UpdateSelectedOperatorNameFromNode(expr);
                    UpdateCurrentWhenOverFromNode(expr);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lists every declared value of the enum, produced fresh by GetEnumeValues on each access.
        /// </summary>
        public static IEnumerable<OperatorNames> OperatorNames => GetEnumeValues<OperatorNames>();
        public static IEnumerable<WhenOver> WhenOvers => GetEnumeValues<WhenOver>();

        /// <summary>
        /// Canvasの幅
        /// </summary>
        public int CanvasWidth
        {
            get { return this.canvasWidth; }
            // The name is in ignoredUndoablePropertyNames, which the base class receives as the
            // names to exclude from undo/redo. Neither constructor reads it, so CloneInternal
            // copies it explicitly.
            set { SetProperty(ref this.canvasWidth, value); }
        }

        /// <summary>
        /// 演算子トークンが子ノードにトークンを持っているかどうか
        /// </summary>
        public override bool HasError
        {
            // Checks the parent's children, that is, the operands. It returns true when the list
            // is null, when the count is not exactly two, or when any child has no token. For
            // example, a parent with only the left operand attached has a count of 1, so the
            // result is true.
            get
            {
                // 子ノードを調べる
                IList<TreeNodeBase<TokenNode>> children = ParentNode.Children;
                if (children == null)
                {
                    return true;
                }

                if (ParentNode.Children.Count != 2)
                {
                    return true;
                }

                // Reached only with exactly two children, so this tests that both the left and the
                // right operand hold a token.
                if (children.Any(x => x.ToTokenNode().Token == null))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 選択している演算子
        /// </summary>
        public OperatorNames SelectedOperatorName
        {
            get { return this.selectedOperatorName; }
            set { SetProperty(ref this.selectedOperatorName, value); }
        }

        /// <summary>
        /// 選択しているWhenOver取得
        /// </summary>
        public WhenOver SelectedWhenOver { get => this.currentWhenOver; set => SetProperty(ref this.currentWhenOver, value); }

        // UndoRedo対象外とするプロパティ名を返す
        protected override IReadOnlyList<string> IgnoredUndoablePropertyNames => ignoredUndoablePropertyNames;

        /// <summary>
        /// トークンタイプ文字列取得
        /// </summary>
        protected override string TypeString => "Set";

        /// <summary>
        /// 代入演算子生成する
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <returns>代入演算子</returns>
        public static AssignmentOperatorToken CreateDefault(TokenNode parentNode)
        {
            // The empty dictionary has no "Type" or "WhenOver" key, so neither selection is set by
            // the constructor and both keep their field defaults.
            return new AssignmentOperatorToken(parentNode, new Dictionary<string, object>());
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        /// <returns>スクリプト文字列</returns>
        public override string ToScript()
        {
            // 選択している演算トークン文字列取得
            string selectedOperatorString = GetFuncString(this.SelectedOperatorName);

            // 左辺スクリプト取得
            string left = (ParentNode?.Children.ElementAtOrDefault((int)OperatorBranching.Left)?.ToTokenNode()?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            // 右辺スクリプト取得
            string right = (ParentNode?.Children.ElementAtOrDefault((int)OperatorBranching.Right)?.ToTokenNode()?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;

            // ソースを生成
            StringBuilder sb = new StringBuilder(selectedOperatorString);
            // Builds a call, not infix text. With AddTo, left "a", right "b" and Loop, the result
            // is "AddTo(a, b, Loop);\n". A missing operand, or one whose token is not an
            // AbstractToken, is written as IdentifierNameNode.DummyString.
            sb.Append("(");
            sb.Append(left);
            sb.Append(", ");
            sb.Append(right);
            sb.Append(", ");
            // Appending the enum uses its name, so the third argument reads "Loop" or "Stop",
            // matching what UpdateCurrentWhenOverFromNode parses back with Enum.TryParse.
            sb.Append(this.SelectedWhenOver);
            sb.Append(");\n");

            return sb.ToString();
        }

        /// <summary>
        /// トークン複製
        /// </summary>
        /// <returns>トークンの複製</returns>
        protected override IToken CloneInternal()
        {
            // The clone goes through the save dictionary, so the constructor re-parses "Type" and
            // "WhenOver". CanvasWidth is not part of that data and is copied in the initializer.
            // The clone shares the same ParentNode.
            return new AssignmentOperatorToken(ParentNode, GetCloneDictionary(false))
            {
                CanvasWidth = this.CanvasWidth,
            };
        }

        /// <summary>
        /// エラー一覧を取得する
        /// </summary>
        /// <param name="errors">エラー一覧</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            // Order: left connected, then left is a valid object, then left is writable; next,
            // right connected, then right is a valid object; finally the type check runs on every
            // call. The && short-circuit means the left child is indexed only after the Count
            // guard passed and it reported connected.
            base.ValidateInternal(ref errors);

            // 左辺の値が入力されているか
            bool checkRightResult = ValidateChildConnected((ParentNode.Children.Count > (int)OperatorBranching.Left) ? ParentNode.Children[(int)OperatorBranching.Left].ToTokenNode() : null, ref errors);

            // エラーがあったら中止
            if (checkRightResult && TOAHelper.ValidateObjectProperty(ParentNode.Children[(int)OperatorBranching.Left].ToTokenNode(), ref errors))
            {
                // 左辺の値が代入可能か
                TOAHelper.ValidateReadWriteProperty(ParentNode.Children[(int)OperatorBranching.Left].ToTokenNode().Token, ref errors);
            }

            // 右辺の値が入力されているか
            if (ValidateChildConnected((ParentNode.Children.Count > (int)OperatorBranching.Right) ? ParentNode.Children[(int)OperatorBranching.Right].ToTokenNode() : null, ref errors))
            {
                // 右辺が有効なオブジェクトかどうか
                TOAHelper.ValidateObjectProperty(ParentNode.Children[(int)OperatorBranching.Right].ToTokenNode(), ref errors);
            }

            // 左辺と右辺の型は一致しているか
            TypeMatchValidation(ref errors);
        }

        /// <summary>
        /// 辞書に要素を追加する
        /// </summary>
        /// <param name="dictionary">保存用辞書</param>
        /// <param name="needValidationID">ID出力の必要性</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The strings written here are the same ones UpdateSelectedOperator and
            // UpdateCurrentWhenOver accept, so saving and then constructing from the dictionary
            // restores both selections. IDictionary.Add throws if a key is already present.
            dictionary.Add("Type", GetOperationString(this.SelectedOperatorName));
            TOAHelper.AddTokenToDictionary(this, dictionary, needValidationID);
            dictionary.Add("WhenOver", GetWhenOverString(this.SelectedWhenOver));
        }

        /// <summary>
        /// 列挙型から値を取得
        /// </summary>
        /// <typeparam name="T">取得したい列挙型</typeparam>
        /// <returns>列挙型の値</returns>
        private static IEnumerable<T> GetEnumeValues<T>()
        {
            // OfType<T> turns the untyped Array from Enum.GetValues into a typed sequence.
            return Enum.GetValues(typeof(T)).OfType<T>();
        }
        
        /// <summary>
        /// トークン演算子から
        /// </summary>
        /// <param name="operation"></param>
        /// <returns>演算子の呼び出し関数文字列</returns>
        static private string GetFuncString(OperatorNames operation)
        {
            // The default label shares the Set branch, so any value without its own case produces
            // "Set".
            switch (operation)
            {
                default:
                case OperatorKind.Set:
                    return "Set";
                case OperatorKind.AddTo:
                    return "AddTo";
                case OperatorKind.SubTo:
                    return "SubTo";
                case OperatorKind.MulTo:
                    return "MulTo";
                case OperatorKind.DivTo:
                    return "DivTo";
                case OperatorKind.AndTo:
                    return "AndTo";
                case OperatorKind.OrTo:
                    return "OrTo";
                case OperatorKind.XorTo:
                    return "XorTo";
                case OperatorKind.NandTo:
                    return "NandTo";
                case OperatorKind.NorTo:
                    return "NorTo";
            }
        }
        /// <summary>
        /// トークン演算子の文字列から
        /// </summary>
        /// <param name="operation"></param>
        /// <returns>演算子の呼び出し関数文字列</returns>
        static private string GetOperationString(OperatorNames operation)
        {
            // Yields the same names as GetFuncString. These are the "Type" values stored on save;
            // the trailing comments show the infix form of each.
            switch (operation)
            {
                default:
                case OperatorKind.Set:
                    return "Set";        //" = "
                case OperatorKind.AddTo:
                    return "AddTo";      //" += "
                case OperatorKind.SubTo:
                    return "SubTo";      //" -= "
                case OperatorKind.MulTo:
                    return "MulTo";      //" *= "
                case OperatorKind.DivTo:
                    return "DivTo";      //" /= "
                case OperatorKind.AndTo:
                    return "AndTo";      //" &= "
                case OperatorKind.OrTo:
                    return "OrTo";       //" |= "
                case OperatorKind.XorTo:
                    return "XorTo";      //" ^= "
                case OperatorKind.NandTo:
                    return "NandTo";
                case OperatorKind.NorTo:
                    return "NorTo";
            }
        }

        /// <summary>
        /// 処理タイプ名を
        /// </summary>
        /// <param name="type"></param>
        /// <returns>処理タイプ名</returns>
        static private string GetWhenOverString(WhenOver type)
        {
            // Any value other than Stop, including one outside the enum, is saved as "Loop".
            switch (type)
            {
                default:
                case WhenOver.Loop:
                    return "Loop";
                case WhenOver.Stop:
                    return "Stop";
            }
        }

        /// <summary>
        /// 現在のWhenOverを更新する
        /// </summary>
        /// <param name="target">更新対象</param>
        private void UpdateCurrentWhenOver(string target)
        {
            // The match is exact and case-sensitive; any other text keeps the current
            // SelectedWhenOver.
            switch (target)
            {
                case "Stop":
                    this.SelectedWhenOver = WhenOver.Stop;;
                    break;
                case "Loop":
                    this.SelectedWhenOver = WhenOver.Loop;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 現在のWhenOver
        /// </summary>
        /// <param name="node"></param>
        private void UpdateCurrentWhenOverFromNode(ScriptNode node)
        {
            // Expects the invocation shape: child 0 is the function name and child 1 is the
            // argument list. With fewer than two children, nothing changes.
            if(node.Children.Count < 2)
            {
                return;
            }

            var argList = node.Children[1].As<ScriptNode>();

            // WhenOver is the third argument, so a call with fewer than three arguments leaves the
            // current value.
            if(argList.Children.Count < 3)
            {
                return;
            }

            // The third ScriptNode argument's text is taken; with "Stop(...)" style input, such as
            // "AddTo(a, b, Stop)", this gives "Stop".
            var target = argList.Children?.OfType<ScriptNode>()?.ElementAt(2)?.ToString() ?? string.Empty;

            WhenOver result;

            // TryParse is case-sensitive here and also accepts numeric strings; text it cannot
            // parse leaves the selection unchanged.
            if(Enum.TryParse(target, out result))
            {
                this.SelectedWhenOver = result;
            }
        }

        /// <summary>
        /// 演算子を更新する
        /// </summary>
        /// <param name="target">更新対象</param>
        private void UpdateSelectedOperator(string target)
        {
            // There is no "Set" case: the dictionary constructor sets Set beforehand, and
            // unmatched strings keep whatever was selected.
            switch (target)
            {
                case "AddTo":
                    this.SelectedOperatorName = OperatorKind.AddTo;
                    break;
                case "SubTo":
                    this.SelectedOperatorName = OperatorKind.SubTo;
                    break;
                case "MulTo":
                    this.SelectedOperatorName = OperatorKind.MulTo;
                    break;
                case "DivTo":
                    this.SelectedOperatorName = OperatorKind.DivTo;
                    break;
                case "AndTo":
                    this.SelectedOperatorName = OperatorKind.AndTo;
                    break;
                case "OrTo":
                    this.SelectedOperatorName = OperatorKind.OrTo;
                    break;
                case "XorTo":
                    this.SelectedOperatorName = OperatorKind.XorTo;
                    break;
                case "NandTo":
                    this.SelectedOperatorName = OperatorKind.NandTo;
                    break;
                case "NorTo":
                    this.SelectedOperatorName = OperatorKind.NorTo; ;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// ノードからトークンを更新する
        /// </summary>
        /// <param name="node">構文ノード</param>
        private void UpdateSelectedOperatorNameFromNode(ScriptNode node)
        {
            // With no children there is no function name to read, and the Set chosen by the
            // constructor stays.
            if (node.Children.Count < 1)
            {
                return;
            }
            // The callee name comes from the text of the first child. For example, "XorTo(a, b,
            // Loop)" gives "XorTo", which selects XorTo below; unknown names fall to the default
            // and keep Set.
            var funcName = node.Children[0].As<ScriptNode>().ToString();

            switch (funcName)
            {
                case "Set":
                    this.SelectedOperatorName = OperatorKind.Set;
                    break;
                case "AddTo":
                    this.SelectedOperatorName = OperatorKind.AddTo;
                    break;
                case "SubTo":
                    this.SelectedOperatorName = OperatorKind.SubTo;
                    break;
                case "MulTo":
                    this.SelectedOperatorName = OperatorKind.MulTo;
                    break;
                case "DivTo":
                    this.SelectedOperatorName = OperatorKind.DivTo;
                    break;
                case "AndTo":
                    this.SelectedOperatorName = OperatorKind.AndTo;
                    break;
                case "OrTo":
                    this.SelectedOperatorName = OperatorKind.OrTo;
                    break;
                case "XorTo":
                    this.SelectedOperatorName = OperatorKind.XorTo;
                    break;
                case "NandTo":
                    this.SelectedOperatorName = OperatorKind.NandTo;
                    break;
                case "NorTo":
                    this.SelectedOperatorName = OperatorKind.NorTo; ;
                    break;
                default:
                    break;
            }
        }
    }
}
