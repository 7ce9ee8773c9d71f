/*
 * Builds, saves and validates an if/else from the parent node's children by position: child 1 is
 * the condition, child 2 the if-branch statements and child 3 the else-branch statements. ToScript
 * joins their scripts into an if/else block. GetSaveDictionaryInternal writes Condition,
 * Statements1 and Statements2. ValidateInternal first requires both branches to be non-empty, then
 * checks the condition's connection, object property and type. Child 0 is not read by this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// If-elseのトークン
    /// </summary>
    public class IfElseToken : AbstractActionToken
    {
        private IPropertyObject _rootObject;
        private ITargetService _targetService;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="node"></param>
        public IfElseToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // The null check runs only after the base constructor has already received the node.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this._targetService = node.ExternalResource;
            this._rootObject = node.RootNode;
            this.Type = TokenTypes.IfElse;
        }

        public IfElseToken(TokenNode parentNode, IDictionary<string, object> data, ITargetService targetService, IPropertyObject rootObject)
            : base(parentNode, data)
        {
            // A null dictionary is rejected here, after the base constructor has run.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this._targetService = targetService;
            this._rootObject = rootObject;
            this.Type = TokenTypes.IfElse;
        }

        /// <summary>
        /// If-elseトークンの生成
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="targetService"></param>
        /// <param name="rootObject"></param>
        /// <returns></returns>
        public static IToken CreateDefault(TokenNode parentNode, ITargetService targetService, IPropertyObject rootObject)
        {
            // The empty dictionary passes the null check, and content comes from the tree.
            return new IfElseToken(parentNode, new Dictionary<string, object>(), targetService, rootObject);
        }

        /// <summary>
        /// トークンをスクリプトに変換する
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            var script = new StringBuilder();
            script.Append("if (");

            // Reads child 1 directly, so the parent needs at least two children. A condition that
            // is not an AbstractToken appends nothing.
            var condition = this.ParentNode.Children[1].As<TokenNode>().Token as AbstractToken;
            script.Append(condition?.ToScript());

            script.Append(") {\n");

            // Only TokenNode children of the if branch contribute, in order. Each one is followed
            // by an extra newline.
            foreach (var action in this.ParentNode.Children[2].Children.OfType<TokenNode>())
            {
                script.Append((action.Token as AbstractToken)?.ToScript());
                script.Append("\n");
            }

            script.Append("} else {\n");

            // Example: condition x > 0, one cancel action and an empty else give "if (x > 0)
            // {\nCancel();\n\n} else {\n}\n". The blank line comes from the cancel script's own
            // trailing newline plus the one added here.
            foreach (var action in this.ParentNode.Children[3].Children.OfType<TokenNode>())
            {
                script.Append((action.Token as AbstractToken)?.ToScript());
                script.Append("\n");
            }

            // Closes the else block with a newline, so several tokens can be joined one after
            // another.
            script.Append("}\n");

            return script.ToString();
        }

        /// <summary>
        /// クローンを取得する
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            return new IfElseToken(this.ParentNode, this.GetCloneDictionary(false), this._targetService, this._rootObject);
        }

        /// <summary>
        /// ディクショナリにシリアライズする
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "IfElse");

            // The ?. guards a null entry or a non-TokenNode, but not a list with fewer than two
            // children.
            var condition = this.ParentNode.Children[1]?.As<TokenNode>()?.Token;
            if (condition != null)
            {
                dictionary.Add("Condition", (condition as AbstractToken)?.GetCloneDictionary(needValidationID) ?? condition.GetSaveDictionary());
            }

            var ifStatements = new List<object>();
            // Null tokens are skipped, so the list holds only real statements in branch order.
            foreach (var token in this.ParentNode.Children[2].Children.OfType<TokenNode>().Select(x => x.Token).Where(x => x != null))
            {
                ifStatements.Add((token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? token.GetSaveDictionary());
            }

            // An empty branch leaves out its key entirely instead of writing an empty list.
            if (ifStatements.Any())
            {
                dictionary.Add("Statements1", ifStatements);
            }

            var elseStatements = new List<object>();
            // The else branch is read from child 3 with the same skipping and fallback rules.
            foreach (var token in this.ParentNode.Children[3].Children.OfType<TokenNode>().Select(x => x.Token).Where(x => x != null))
            {
                elseStatements.Add((token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? token.GetSaveDictionary());
            }

            if (elseStatements.Any())
            {
                // Statements2 appears only when the else branch has at least one token.
                dictionary.Add("Statements2", elseStatements);
            }
        }

        /// <summary>
        /// If either branch is missing or empty, the base checks and the condition checks are all
        /// skipped, and only the statement errors are reported.
        /// </summary>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            if (this.ValidateStatement(ref errors))
            {
                base.ValidateInternal(ref errors);

                // When there are fewer than two children, null is passed and the condition checks
                // below are skipped.
                var isConnected = this.ValidateChildConnected(this.ParentNode.Children.Count > 1 ? this.ParentNode.Children[1].ToTokenNode() : null, ref errors);

                if (isConnected)
                {
                    // The type check runs only after the property check passes, so each failing
                    // condition gets a single kind of error.
                    if (TOAHelper.ValidateObjectProperty(this.ParentNode.Children[1].ToTokenNode(), ref errors))
                    {
                        // The condition must match TOAHelper.ValidList for the types named in
                        // "Bool, Condition".
                        TOAHelper.ValidateType(this.ParentNode.Children[1].ToTokenNode(), ref errors, TOAHelper.ValidList, "Bool, Condition");
                    }
                }
            }
        }

        /// <summary>
        /// Both branches are always checked, so a token with neither branch reports two errors at
        /// once.
        /// </summary>
        private bool ValidateStatement(ref IList<ErrorIdentifier> errors)
        {
            bool result = true;

            // A missing child 2 and an empty child 2 give the same error.
            var ifBranch = this.ParentNode.Children.Count > 2 ? this.ParentNode.Children[2] : null;
            if (ifBranch == null || !ifBranch.Children.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOIFSTATEMENT"));
                result = false;
            }

            var elseBranch = this.ParentNode.Children.Count > 3 ? this.ParentNode.Children[3] : null;
            if (elseBranch == null || !elseBranch.Children.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NOELSESTATEMENT"));
                result = false;
            }

            return result;
        }
    }
}
