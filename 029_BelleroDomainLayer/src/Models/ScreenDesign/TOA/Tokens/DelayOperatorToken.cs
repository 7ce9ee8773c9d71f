/*
 * Represents a Delay action whose duration is not stored on the token itself but comes from the
 * token in the first child of its parent node. ToScript wraps that child's script and multiplies
 * it by 1000. GetSaveDictionaryInternal stores the child's dictionary under "Source".
 * ValidateInternal checks that the child is connected, that it refers to a valid object property,
 * and that its type appears in ValidTypeList. Instances come from a saved dictionary, from an
 * expression statement, or from CreateDefault with an empty dictionary.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Bellero.DomainLayer.Helpers.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// To represent [Delay] token.
    /// </summary>
    public class DelayOperatorToken : AbstractActionToken
    {
        /// <summary>
        /// Type names accepted for the child's value in ValidateInternal, mixing literal strings,
        /// BuildType constants and VariableTypes enum names; the list is static and shared by every
        /// instance.
        /// </summary>
        private static IList<string> ValidTypeList = new List<string>()
        {
            "Int",
            "IntProperty",
            BuildType.Numeric,
            Interface.VariableTypes.INT.ToString(),
            Interface.VariableTypes.BYTE.ToString(),
            Interface.VariableTypes.SINT.ToString(),
            BuildType.Decimal,
            Interface.VariableTypes.LREAL.ToString(),
            Interface.VariableTypes.REAL.ToString(),
            Interface.VariableTypes.INT.ToString(),
            Interface.VariableTypes.UDINT.ToString(),
            Interface.VariableTypes.UINT.ToString(),
            Interface.VariableTypes.ULINT.ToString(),
            Interface.VariableTypes.LINT.ToString(),
            BuildType.Char,
            Interface.VariableTypes.INT.ToString(),
            "Int",
            "Float",
            "Long",
            "Double",
        };

        /// <summary>
        /// <para>
        /// Instantiates an instance of <see cref="DelayOperatorToken"/> with the specified dictionary.
        /// </para>
        /// </summary>
        /// <param name="parentNode">has value</param>
        /// <param name="data">has value</param>
        public DelayOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = Interface.TokenTypes.DelayOperator;
        }

        /// <summary>
        /// <para>
        /// Instantiates an instance of <see cref="DelayOperatorToken"/> with the specified statement.
        /// </para>
        /// </summary>
        /// <param name="parentNode">has value</param>
        /// <param name="node">expression node</param>
        public DelayOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only expression statements are accepted; no argument is read from the node, because
            // the duration is taken from the parent node's first child.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException(nameof(node));
            }

            this.Type = Interface.TokenTypes.DelayOperator;
        }

        /// <summary>
        /// Creates and return an instance of <see cref="DelayOperatorToken"/>.
        /// </summary>
        /// <param name="node">has value</param>
        /// <returns>returns IToken</returns>
        public static Interface.Models.ScreenDesign.TOA.IToken CreateDefault(TokenNode node)
        {
            return new DelayOperatorToken(node, new Dictionary<string, object>());
        }

        /// <inheritdoc />
        public override string ToScript()
        {
            // Falls back to IdentifierNameNode.DummyString when there is no parent, the parent has
            // no children, or the first child's token is not an AbstractToken.
            var child = this.ParentNode?.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode()?.Token as AbstractToken : null;
            var childScript = child?.ToScript() ?? IdentifierNameNode.DummyString;

            // Example: a child script "x + 2" gives "Delay((x + 2) * 1000);\n"; the inner
            // parentheses make the factor apply to the whole child expression.
            var sb = new StringBuilder("Delay");
            sb.Append("(");
            sb.Append("(");
            sb.Append(childScript);
            sb.Append(") * 1000");
            sb.Append(");\n");
            return sb.ToString();
        }

        /// <inheritdoc />
        protected override Interface.Models.ScreenDesign.TOA.IToken CloneInternal()
        {
            return new DelayOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <inheritdoc />
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // "Source" is added only when a first child with a token exists; the child's clone
            // dictionary is used when the token is an AbstractToken, otherwise its
            // GetSaveDictionary result.
            dictionary.Add("Type", "Delay");
            var child = this.ParentNode?.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (child != null && child?.Token != null)
            {
                dictionary.Add("Source", (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? child.Token.GetSaveDictionary());
            }
        }

        /// <inheritdoc />
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);

            var childNode = this.ParentNode?.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            // Validation stops at the first failing stage, so the type check runs only on a
            // connected child that refers to a valid object property.
            if (!this.ValidateChildConnected(childNode, ref errors) || !TOAHelper.ValidateObjectProperty(childNode, ref errors))
            {
                return;
            }

            // "Number" is passed to TOAHelper.ValidateType together with the accepted type list.
            TOAHelper.ValidateType(childNode, ref errors, ValidTypeList, "Number");
        }
    }
}
