/*
 * Operator token whose direction is stored in the token's own Type: Next or Previous.
 * SelectedOperatorType reads and writes Type, and TypeString turns Type into the saved "Type"
 * string. The save writes only the destination, which comes from the parent's first child.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class NextPreviousOperatorToken : OperatorToken
    {
        /// <summary>
        /// Construction from data always starts as NextOperator, because the direction is not read
        /// from the dictionary.
        /// </summary>
        public NextPreviousOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : this(TokenTypes.NextOperator, parentNode, data)
        {
        }

        public NextPreviousOperatorToken(TokenTypes type, TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = type;
        }

        public TokenTypes SelectedOperatorType
        {
            get => this.Type;
            set => this.Type = value;
        }

        /// <summary>
        /// Any Type other than PreviousOperator saves as "Next", and that includes unrelated token
        /// types.
        /// </summary>
        protected override string TypeString => this.Type == TokenTypes.PreviousOperator ? "Previous" : "Next";

        public new static NextPreviousOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new NextPreviousOperatorToken(parentNode, new Dictionary<string, object>());
        }

        protected override IToken CloneInternal()
        {
            // Type is passed explicitly because the data-only constructor would set NextOperator,
            // which would turn a Previous token into a Next one in the copy.
            return new NextPreviousOperatorToken(this.Type, base.ParentNode, base.GetCloneDictionary(false));
        }

        /// <summary>
        /// Replaces the base save instead of calling it, so no "Source" entry is written and only
        /// ParentNode.Children[0] has to exist. An AbstractToken destination contributes its clone
        /// dictionary, and any other token contributes its plain save dictionary.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", this.TypeString);
            TokenNode tokenNode = base.ParentNode.Children[0].ToTokenNode();
            if (tokenNode.Token != null)
            {
                dictionary.Add("Destination", (tokenNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? tokenNode.Token.GetSaveDictionary());
            }
        }
    }
}
