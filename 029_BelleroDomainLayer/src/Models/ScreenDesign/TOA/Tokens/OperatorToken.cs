/*
 * Abstract base for operator action tokens whose operands are the child nodes of the parent
 * TokenNode. Subclasses supply their saved name through TypeString. The shared save writes that
 * name, then the destination from child 0 and the source from child 1.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class OperatorToken : AbstractActionToken
    {
        public OperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
        }

        public OperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
        }

        protected abstract string TypeString { get; }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", this.TypeString);
            // Assumes ParentNode has at least two children, with child 0 as the destination and
            // child 1 as the source.
            TokenNode destinationNode = base.ParentNode.Children[0].ToTokenNode();
            TokenNode sourceNode = base.ParentNode.Children[1].ToTokenNode();
            if (destinationNode.Token != null)
            {
                // An AbstractToken operand contributes its clone dictionary and passes
                // needValidationID on. Other IToken implementations fall back to
                // GetSaveDictionary. An empty operand slot is left out rather than saved as null.
                dictionary.Add("Destination", (destinationNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? destinationNode.Token.GetSaveDictionary());
            }

            if (sourceNode.Token == null)
            {
                return;
            }

            dictionary.Add("Source", (sourceNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? sourceNode.Token.GetSaveDictionary());
        }
    }
}
