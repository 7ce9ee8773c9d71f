/*
 * Builds a cast token that wraps the first child of its parent node in a cast to one of the
 * integer type names in CastTypes. The selected cast type comes either from a saved dictionary's
 * "CastType" entry or from a parsed CastExpressionNode, and falls back to "SINT". ToScript renders
 * the cast as text. The save dictionary stores that text along with the cast type and the child's
 * own dictionary. Validation checks three things in turn: that a child is connected, that its
 * object property is valid, and that its type is in the helper's list of valid "Number" types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Represents a CastExpression token
    /// </summary>
    public class CastExpressionToken : AbstractActionToken
    {
        public CastExpressionToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Each constructor sets the token type first, then sets "SINT" as the cast type, which
            // stays in place whenever no value is found.
            Type = TokenTypes.Cast;
            SelectedCastType = "SINT";
            if (data.TryGetValue("CastType", out object value))
            {
                // The stored value is taken as given and is not checked against CastTypes, so a
                // present key with a null value leaves SelectedCastType null.
                SelectedCastType = value?.ToString();
            }
        }

        public CastExpressionToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            Type = TokenTypes.Cast;
            SelectedCastType = "SINT";
            if (node is CastExpressionNode scriptNode)
            {
                // The match ignores case and returns the list's own spelling, so "dint" becomes
                // "DINT". An unknown name, or a node that is not a CastExpressionNode, leaves
                // "SINT".
                SelectedCastType = CastTypes.FirstOrDefault(x => x.Equals(scriptNode.CastExpression, System.StringComparison.OrdinalIgnoreCase)) ?? "SINT";
            }
        }

        /// <summary>
        /// List of valid cast types
        /// </summary>
        public static IList<string> CastTypes { get; } = new List<string> { "SINT", "USINT", "BYTE", "INT", "UINT", "WORD", "DINT" };


        /// <summary>
        /// Indicates if this node has an error
        /// </summary>
        public override bool HasError =>
            ParentNode.Children == null ||
            ParentNode.Children.Count < 1 ||
            ParentNode.Children.Any(x => x.ToTokenNode().Token == null);

        /// <summary>
        /// This is the backing field for SelectedCastType. It is written only through SetProperty
        /// in the setter.
        /// </summary>
        private string selectedCastType;

        /// <summary>
        /// The selected cast type
        /// </summary>
        public string SelectedCastType
        {
            get { return selectedCastType; }
            set
            {
                SetProperty(ref selectedCastType, value);
            }
        }

        /// <summary>
        /// Creates a default token
        /// </summary>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        public static CastExpressionToken CreateDefault(TokenNode parentNode) =>
            new CastExpressionToken(parentNode, new Dictionary<string, object>()) { SelectedCastType = "SINT" };


        /// <summary>
        /// Generates script for this node
        /// </summary>
        /// <returns></returns>
        public override string ToScript()
        {
            // The output takes the form "(TYPE)(operand)". For example, cast type "INT" with a
            // child whose script is "x" gives "(INT)(x)".
            var sb = new StringBuilder("(");
            sb.Append(SelectedCastType);
            sb.Append(")");
            sb.Append("(");

            // When the parent has no children, the operand is left empty, which gives "(INT)()".
            if (ParentNode?.Children?.Count > 0)
            {
                // If the first child has no token, or its token is not an AbstractToken,
                // IdentifierNameNode.DummyString is used as the operand instead.
                var script = (ParentNode?.Children[0].ToTokenNode()?.Token as AbstractToken)?.ToScript() ?? IdentifierNameNode.DummyString;
                sb.Append(script);
            }

            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Clone internal
        /// </summary>
        /// <returns></returns>
        protected override IToken CloneInternal()
        {
            // The clone is rebuilt through the dictionary constructor, so the "CastType" entry
            // from GetCloneDictionary carries the selection into the copy.
            return new CastExpressionToken(ParentNode, GetCloneDictionary());
        }

        /// <summary>
        /// Gets the save dictionary
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="needValidationID"></param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "CastExpression");
            // Only the first child counts as the cast's operand. Any further children are not
            // saved here.
            var child = ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null;
            if (child?.Token != null)
            {
                // The AbstractToken's clone dictionary is preferred because it honours
                // needValidationID. The token's plain save dictionary is used only when that is
                // not available.
                dictionary.Add("Target", (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? child.Token.GetSaveDictionary());
            }

            dictionary.Add("CastType", SelectedCastType);
            // The rendered script is saved under the expression key next to the structured fields,
            // so the text form is available without rebuilding it.
            dictionary.Add(TOAProperty.Expression.Keys.Expression, ToScript());
        }

        /// <summary>
        /// Internal validation
        /// </summary>
        /// <param name="errors"></param>
        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // The checks are nested, so each one runs only after the one before it passes. The
            // first child is indexed again only once ValidateChildConnected has reported success.
            if (ValidateChildConnected(ParentNode.Children.Count > 0 ? ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                if (TOAHelper.ValidateObjectProperty(ParentNode.Children[0].ToTokenNode(), ref errors))
                {
                    TOAHelper.ValidateType(ParentNode.Children[0].ToTokenNode(), ref errors, TOAHelper.ValidTypeList, "Number");
                }
            }
        }
    }
}
