/*
 * Trigger token for a variable user-input change: it saves its first child node's token under
 * "Target" and validates that a child is connected, and CreateDefault builds one from an empty
 * data dictionary.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using TokenTypes = Bellero.DomainLayer.Interface.TokenTypes;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class VariableUserInputChangeTriggerToken : AbstractTriggerToken
    {
        public VariableUserInputChangeTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            Type = TokenTypes.VariableUserInputChangeTrigger;
        }

        public override string Name
        {
            get { return "VariableUserInputChange"; }
        }

        public static VariableUserInputChangeTriggerToken CreateDefault(TokenNode parentNode)
        {
            var details = new Dictionary<string, object>();

            return new VariableUserInputChangeTriggerToken(parentNode, details);
        }

        protected override IToken CloneInternal()
        {
            return new VariableUserInputChangeTriggerToken(ParentNode, GetCloneDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Only the first child is used; with no children, or a child without a token, the
            // Target key is left out.
            var token = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            if (token != null && token.Token != null)
            {   
                // AbstractToken children contribute their clone dictionary, which carries
                // needValidationID, and other token types fall back to their plain save
                // dictionary.
                dictionary.Add("Target", (token.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? token.Token.GetSaveDictionary());
            }
        }

        protected override void ValidateInternal(ref IList<ErrorIdentifier> errors)
        {
            base.ValidateInternal(ref errors);
            // Uses the same first-child lookup as saving, so a trigger with no child passes null
            // to ValidateChildConnected.
            var token = this.ParentNode.Children.Count > 0 ? this.ParentNode.Children[0].ToTokenNode() : null;
            ValidateChildConnected(token, ref errors);
        }
    }
}
