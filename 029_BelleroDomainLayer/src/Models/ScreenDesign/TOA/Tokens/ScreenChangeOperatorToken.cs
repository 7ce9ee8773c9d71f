using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// 画面遷移オペレーターModel.
    /// </summary>
    public class ScreenChangeOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenChangeOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScreenChangeOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // A dictionary-built token holds no settings of its own; its target comes from the
            // first child node.
            this.Type = TokenTypes.ScreenChangeOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenChangeOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="node">The node.</param>
        public ScreenChangeOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only an expression statement is accepted; any other script node is rejected with
            // ArgumentException.
            if (node is ExpressionStatementNode == false)
            {
                throw new ArgumentException("node");
            }

            this.Type = TokenTypes.ScreenChangeOperator;
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static IToken CreateDefault(TokenNode node)
        {
            // No settings are stored for this action, so an empty dictionary is enough.
            return new ScreenChangeOperatorToken(node, new Dictionary<string, object>());
        }

        /// <summary>
        /// Converts the selected information to an expression format.
        /// </summary>
        /// <returns>
        /// The expression string.
        /// </returns>
        public override string ToScript()
        {
            // First() throws if the parent node has no children, so ToScript needs at least one
            // child when a parent exists.
            IToken token = this.ParentNode == null ? null : this.ParentNode.Children.First().ToTokenNode()?.Token;
            // With no parent, no child token, or a child that is not an AbstractToken, the
            // placeholder name is written so the script text still has the right shape.
            string target = (token as AbstractToken)?.ToScript()
                ?? Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names.IdentifierNameNode.DummyString;

            // For a child script "x" the output is "ScreenChange(x);" followed by a newline.
            StringBuilder output = new StringBuilder();
            output.Append("ScreenChange");
            output.Append("(");
            output.Append(target);
            output.Append(");");
            output.Append("\n");

            return output.ToString();
        }

        /// <summary>
        /// Action Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract action token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning saves only the fixed type entry and the child source, so the copy gets its
            // target from ParentNode again.
            return new ScreenChangeOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// Gets the save information.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        /// <param name="needValidationID">The need validation identifier.</param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The base save is not called, so this dictionary holds only "Type" and, when a child
            // token exists, "Source".
            dictionary.Add("Type", "ScreenChange");
            // ParentNode must not be null here; an empty child list just leaves "Source" out.
            TokenNode node = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children.First().ToTokenNode() : null;
            if (node != null && node.Token != null)
            {
                // The child's clone dictionary is used when it is an AbstractToken; otherwise its
                // save dictionary is taken through IDictionarySerializer, and that cast throws if
                // the token does not implement it.
                dictionary.Add(
                    "Source",
                    (node.Token as AbstractToken)?.GetCloneDictionary(needValidationID)
                    ?? node.Token.GetSaveDictionary());
            }
        }

        /// <summary>
        /// Validates the internal.
        /// </summary>
        /// <param name="errors">The errors.</param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            // The checks run in order and stop early: connection first, then the object property,
            // and the type only when both pass.
            if (this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children.First().ToTokenNode() : null, ref errors)
                && TOAHelper.ValidateObjectProperty(this.ParentNode.Children.First().ToTokenNode(), ref errors))
            {
                // The target's data type is checked against the shared valid list with "Number"
                // passed as the expected kind.
                TOAHelper.ValidateType(this.ParentNode.Children.First().ToTokenNode(), ref errors, TOAHelper.ValidDataTypeList, "Number");
            }
        }
    }
}
