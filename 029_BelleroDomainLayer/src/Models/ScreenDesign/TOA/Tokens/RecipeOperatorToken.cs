/*
 * Models a recipe action that pairs one operation (Create, Delete, Save, Load, Send, Snapshot,
 * Compare, Export, Import) with a content scope (All, Family, Group, Recipe). A token is built
 * from a saved dictionary, from a parsed Recipe call statement, or through CreateDefault, and it
 * is written back by ToScript and GetSaveDictionaryInternal. Each direction has its own string
 * mapping: the dictionary uses bare names such as Export, while the script uses Recipe.Export as
 * the call name and shows content as an argument only for Export and Import. On input, unknown
 * strings leave the current selection unchanged; on output, unknown enum values fall back to
 * Create and All.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// レシピ操作のアクショントークンです。
    /// </summary>
    public class RecipeOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// 選択されているコンテンツ
        /// </summary>
        private RecipeContents selectedContent;

        /// <summary>
        /// 選択されている操作
        /// </summary>
        private RecipeOperations selectedOperation;

        /// <summary>
        /// A TOA token 生成する <see cref="RecipeOperatorToken" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="data">ロードするトークンのデータ</param>
        public RecipeOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // The initial value is overwritten by TryGetValue. Only string values are used, so a
            // missing key or a null or non-string value leaves the enum default in place.
            object param = string.Empty;

            if (data.TryGetValue("OperationType", out param))
            {
                string operation = param as string;
                if (operation != null)
                {
                    // Operation and content are set independently, so their order has no effect on
                    // the result.
                    this.UpdateSelectedOperation(operation);
                }
            }

            // The same param variable is reused, and its earlier value does not matter because
            // TryGetValue assigns it again.
            if (data.TryGetValue("Content", out param))
            {
                string content = param as string;
                if (content != null)
                {
                    this.UpdateSelectedContent(content);
                }
            }

            this.Type = TokenTypes.RecipeOperator;
        }

        /// <summary>
        /// A script token 生成する <see cref="RecipeOperatorToken" /> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parentNode">親ノード</param>
        /// <param name="node">スクリプト ノード</param>
        public RecipeOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // Only an expression statement is accepted, and other node kinds throw before anything
            // is read.
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // With no children, both selections stay at their enum defaults. Otherwise the first
            // child is treated as the call, whose children are the call name and then the argument
            // list.
            if (node.Children.Count > 0)
            {
                ScriptNode targetNode = node.Children.First().As<ScriptNode>();

                this.UpdateSelectedOperationFromNode(targetNode);
                this.UpdateSelectedContentFromNode(targetNode);
            }

            this.Type = TokenTypes.RecipeOperator;
        }

        /// <summary>
        /// Gets or sets 選択されているコンテンツを取得または設定します。
        /// </summary>
        /// <value>選択されているコンテンツ</value>
        public RecipeContents SelectedContent
        {
            get { return this.selectedContent; }
            set { this.SetProperty(ref this.selectedContent, value, "SelectedContent"); }
        }

        /// <summary>
        /// Gets or sets 選択されている操作を取得または設定します。
        /// </summary>
        /// <value>選択されている操作</value>
        public RecipeOperations SelectedOperation
        {
            get { return this.selectedOperation; }
            set { this.SetProperty(ref this.selectedOperation, value, "SelectedOperation"); }
        }

        /// <summary>
        /// A TOA token ビルドイン トークンのデフォルト値を作成する 新しい <see cref="RecipeOperatorToken" /> クラスのインスタンス
        /// </summary>
        /// <param name="node">親ノード</param>
        /// <returns> A <see cref="RecipeOperatorToken" />. </returns>
        public static IToken CreateDefault(TokenNode node)
        {
            // The empty dictionary matches no key, so the initializer alone sets the defaults,
            // Create and All.
            return new RecipeOperatorToken(node, new Dictionary<string, object>())
            {
                SelectedOperation = RecipeOperations.Create,
                SelectedContent = RecipeContents.All,
            };
        }

        /// <summary>
        /// A 文字列 インタプリタが最終的に実行できるスクリプトを表します。
        /// </summary>
        /// <returns>インタプリタが最終的に実行できるスクリプトを表す文字列</returns>
        public override string ToScript()
        {
            StringBuilder script = new StringBuilder();

            // The first switch writes the call name and the second writes its arguments. An
            // operation outside the listed ones writes no name, leaving only ();\n.
            switch (this.SelectedOperation)
            {
                case RecipeOperations.Create:
                    script.Append("Recipe.Create");
                    break;
                case RecipeOperations.Delete:
                    script.Append("Recipe.Delete");
                    break;
                case RecipeOperations.Save:
                    script.Append("Recipe.Save");
                    break;
                case RecipeOperations.Load:
                    script.Append("Recipe.Load");
                    break;
                case RecipeOperations.Send:
                    script.Append("Recipe.Send");
                    break;
                case RecipeOperations.Snapshot:
                    script.Append("Recipe.Snapshot");
                    break;
                case RecipeOperations.Compare:
                    script.Append("Recipe.Compare");
                    break;
                case RecipeOperations.Export:
                    script.Append("Recipe.Export");
                    break;
                case RecipeOperations.Import:
                    script.Append("Recipe.Import");
                    break;
            }

            // Only Export and Import carry the content, and it is written bare. For example,
            // Export with Family gives Recipe.Export(Family);\n, while Create gives
            // Recipe.Create();\n whatever the content is. The bare name is what
            // UpdateSelectedContentFromNode compares against when reading the script.
            switch (this.SelectedOperation)
            {
                case RecipeOperations.Export:
                case RecipeOperations.Import:
                    script.Append("(");
                    script.Append(this.GetContentString());
                    script.Append(");\n");
                    break;

                default:
                    script.Append("();\n");
                    break;
            }

            return script.ToString();
        }

        /// <summary>
        /// A 複製された値で <see cref="IToken" /> 作成するのクラスの内部実装です
        /// </summary>
        /// <returns>複製されたトークン</returns>
        protected override IToken CloneInternal()
        {
            // The copy is rebuilt through the dictionary constructor with the same parent node, so
            // it relies on the OperationType and Content keys being present in the clone
            // dictionary.
            return new RecipeOperatorToken(this.ParentNode, this.GetCloneDictionary());
        }

        /// <summary>
        /// A 保存用の値をディクショナリに返すクラスの内部実装です
        /// </summary>
        /// <param name="dictionary">値を返す辞書</param>
        /// <param name="needValidationID">検証のためのIDを含んでいるかどうか</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Content is saved for every operation. A scope chosen for an operation other than
            // Export or Import therefore survives saving and loading, even though ToScript drops
            // it.
            dictionary.Add("Type", "RecipeOperation");
            string selectedOperationString = this.GetOperationString();
            string selectedContentString = this.GetContentString();
            dictionary.Add("OperationType", selectedOperationString);
            dictionary.Add("Content", selectedContentString);
        }

        /// <summary>
        /// リストに対応する string 表示を取得する
        /// </summary>
        /// <returns>リストに対応する string 表示</returns>
        private string GetContentString()
        {
            // Unknown values fall back to All, the same content CreateDefault uses.
            switch (this.SelectedContent)
            {
                case RecipeContents.All:
                    return "All";
                case RecipeContents.Family:
                    return "Family";
                case RecipeContents.Group:
                    return "Group";
                case RecipeContents.Recipe:
                    return "Recipe";
                default:
                    return "All";
            }
        }

        /// <summary>
        /// リストに対応する string 表示を取得する
        /// </summary>
        /// <returns>リストに対応する string 表示</returns>
        private string GetOperationString()
        {
            // Unknown values fall back to Create. These prefix-free names are the saved form, and
            // UpdateSelectedOperation reads them back.
            switch (this.SelectedOperation)
            {
                case RecipeOperations.Create:
                    return "Create";
                case RecipeOperations.Delete:
                    return "Delete";
                case RecipeOperations.Save:
                    return "Save";
                case RecipeOperations.Load:
                    return "Load";
                case RecipeOperations.Send:
                    return "Send";
                case RecipeOperations.Snapshot:
                    return "Snapshot";
                case RecipeOperations.Compare:
                    return "Compare";
                case RecipeOperations.Export:
                    return "Export";
                case RecipeOperations.Import:
                    return "Import";
                default:
                    return "Create";
            }
        }

        /// <summary>
        /// Updates 選択されているコンテンツを更新します。
        /// </summary>
        /// <param name="content">コンテンツ</param>
        private void UpdateSelectedContent(string content)
        {
            // Matching is exact and case-sensitive. Any other string, including an empty one,
            // keeps the current value.
            switch (content)
            {
                case "All":
                    this.SelectedContent = RecipeContents.All;
                    break;
                case "Family":
                    this.SelectedContent = RecipeContents.Family;
                    break;
                case "Group":
                    this.SelectedContent = RecipeContents.Group;
                    break;
                case "Recipe":
                    this.SelectedContent = RecipeContents.Recipe;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Updates 選択されているコンテンツを更新します。
        /// </summary>
        /// <param name="node">ノード</param>
        private void UpdateSelectedContentFromNode(ScriptNode node)
        {
            // A call without an argument list (fewer than two children) keeps the current content.
            if (node.Children.Count < 2)
            {
                return;
            }

            string content = string.Empty;
            // The content name is the ToString text of the first ScriptNode among the argument
            // list's children. An empty argument list yields an empty string, which matches no
            // case.
            IList<TreeNodeBase<ScriptNode>> secondParameterNodes = node.Children[1].As<ScriptNode>().Children;
            if (secondParameterNodes != null)
            {
                IEnumerable<ScriptNode> secondParameters = secondParameterNodes.OfType<ScriptNode>();
                if (secondParameters != null)
                {
                    content = secondParameters.FirstOrDefault()?.ToString() ?? string.Empty;
                }
            }

            // This uses the same mapping as UpdateSelectedContent, applied to the script text. For
            // Recipe.Import(Group), the first argument gives Group.
            switch (content)
            {
                case "All":
                    this.SelectedContent = RecipeContents.All;
                    break;
                case "Family":
                    this.SelectedContent = RecipeContents.Family;
                    break;
                case "Group":
                    this.SelectedContent = RecipeContents.Group;
                    break;
                case "Recipe":
                    this.SelectedContent = RecipeContents.Recipe;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 指定した操作を更新します。
        /// </summary>
        /// <param name="operation">指定した操作</param>
        private void UpdateSelectedOperation(string operation)
        {
            // Reads the prefix-free names written by GetOperationString, and unmatched strings
            // leave the selection as it was.
            switch (operation)
            {
                case "Create":
                    this.SelectedOperation = RecipeOperations.Create;
                    break;
                case "Delete":
                    this.SelectedOperation = RecipeOperations.Delete;
                    break;
                case "Save":
                    this.SelectedOperation = RecipeOperations.Save;
                    break;
                case "Load":
                    this.SelectedOperation = RecipeOperations.Load;
                    break;
                case "Send":
                    this.SelectedOperation = RecipeOperations.Send;
                    break;
                case "Snapshot":
                    this.SelectedOperation = RecipeOperations.Snapshot;
                    break;
                case "Compare":
                    this.SelectedOperation = RecipeOperations.Compare;
                    break;
                case "Export":
                    this.SelectedOperation = RecipeOperations.Export;
                    break;
                case "Import":
                    this.SelectedOperation = RecipeOperations.Import;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 指定したノードより作成する。
        /// </summary>
        /// <param name="node">指定したノード</param>
        private void UpdateSelectedOperationFromNode(ScriptNode node)
        {
            // An empty call node keeps the current operation.
            if (node.Children.Count < 1)
            {
                return;
            }

            // The first child's text is the full call name including the Recipe. prefix; for
            // example, Recipe.Save maps to Save. These names must match what ToScript writes, or a
            // script round trip keeps the previous operation.
            string operation = node.Children[0].As<ScriptNode>().ToString();
            switch (operation)
            {
                case "Recipe.Create":
                    this.SelectedOperation = RecipeOperations.Create;
                    break;
                case "Recipe.Delete":
                    this.SelectedOperation = RecipeOperations.Delete;
                    break;
                case "Recipe.Save":
                    this.SelectedOperation = RecipeOperations.Save;
                    break;
                case "Recipe.Load":
                    this.SelectedOperation = RecipeOperations.Load;
                    break;
                case "Recipe.Send":
                    this.SelectedOperation = RecipeOperations.Send;
                    break;
                case "Recipe.Snapshot":
                    this.SelectedOperation = RecipeOperations.Snapshot;
                    break;
                case "Recipe.Compare":
                    this.SelectedOperation = RecipeOperations.Compare;
                    break;
                case "Recipe.Export":
                    this.SelectedOperation = RecipeOperations.Export;
                    break;
                case "Recipe.Import":
                    this.SelectedOperation = RecipeOperations.Import;
                    break;
                default:
                    break;
            }
        }
    }
}
