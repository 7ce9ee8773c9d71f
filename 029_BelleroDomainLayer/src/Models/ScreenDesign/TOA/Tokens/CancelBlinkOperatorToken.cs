/*
 * Models a CancelBlink action block whose single child block supplies the target. It turns that
 * child into the script call "CancelBlink(child);" and saves the child's dictionary under
 * "BlinkTarget". A token is built either from a parsed ExpressionStatementNode or from a saved
 * dictionary, and CreateDefault passes an empty one. HasError only checks the child's shape.
 * ValidateInternal goes further: the child must be connected, must be a ScreenObjectVariableToken,
 * must pass TOAHelper.ValidateObjectProperty, and must expose a color property.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class CancelBlinkOperatorToken : AbstractActionToken
    {
        public CancelBlinkOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Only expression statements are accepted. Any other parsed node throws
            // ArgumentException, after the base constructor has already run.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.Type = TokenTypes.CancelBlinkOperator;
        }

        public CancelBlinkOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = TokenTypes.CancelBlinkOperator;
        }

        /// <summary>
        /// Lists each defined BlinkSpeed value and builds a new sequence on every access.
        /// </summary>
        public static IEnumerable<BlinkSpeed> BlinkSpeeds => Enum.GetValues(typeof(BlinkSpeed)).OfType<BlinkSpeed>();

        /// <summary>
        /// Reports a structural fault when the child list is null, holds anything other than
        /// exactly one child (for example zero or two), or its child has no token.
        /// </summary>
        public override bool HasError
        {
            get
            {
                var childNodes = this.ParentNode.Children;
                if (childNodes == null)
                {
                    return true;
                }

                if (childNodes.Count != 1)
                {
                    return true;
                }

                if (childNodes[0].ToTokenNode().Token == null)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool IsLocalOnly => true;

        public static IToken CreateDefault(TokenNode parentNode)
        {
            return new CancelBlinkOperatorToken(parentNode, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            var sb = new StringBuilder();
            sb.Append("CancelBlink(");
            // Requires at least one child. A token that is not an AbstractToken appends nothing,
            // which gives "CancelBlink();".
            sb.Append((this.ParentNode.Children[0].ToTokenNode().Token as AbstractToken)?.ToScript());
            sb.Append(");\n");
            return sb.ToString();
        }

        protected override IToken CloneInternal()
        {
            return new CancelBlinkOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "CancelBlink");
            // Reads index 0 only when a child is connected; an empty child list saves an
            // incomplete block without a target.
            var child = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (child?.Token != null)
            {
                // Prefers the AbstractToken clone dictionary, which honours needValidationID.
                // Other token types fall back to their plain save dictionary.
                dictionary["BlinkTarget"] = (child.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ??
                                            child.Token.GetSaveDictionary();
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Returns early when no child is connected, so the color check below never indexes an
            // empty child list.
            if (!this.ValidateChildConnected(this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null, ref errors))
            {
                return;
            }

            ValidateColorProperty(this.ParentNode.Children[0].ToTokenNode(), ref errors);
        }

        private static bool CheckColorProperty(ScreenObjectVariableToken token)
        {
            // True only when TOAHelper returns a non-null value whose IsColor is set.
            var value = TOAHelper.GetColorProperty(token);
            if (value != null && value.IsColor)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. A wrong child type adds
        /// INVALID_CHILDBLOCK. A failed object-property check leaves its errors to TOAHelper. A
        /// missing color adds NO_COLOR_PROPERTY.
        /// </summary>
        private static bool ValidateColorProperty(TokenNode node, ref IList<ErrorIdentifier> errors)
        {
            if (!(node.Token is ScreenObjectVariableToken token))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_INVALID_CHILDBLOCK"));
                return false;
            }

            if (!TOAHelper.ValidateObjectProperty(node, ref errors))
            {
                return false;
            }

            if (!CheckColorProperty(token))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_NO_COLOR_PROPERTY"));
                return false;
            }

            return true;
        }
    }
}
