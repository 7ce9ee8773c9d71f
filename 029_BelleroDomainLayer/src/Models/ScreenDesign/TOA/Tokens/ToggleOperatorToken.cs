/*
 * Operator token with a single operand, saved with type "Toggle" and only a destination, taken
 * from the parent's first child. It also carries a canvas width and a selected OperatorNames
 * value. Neither of these is read from the data or written to the save dictionary here, so cloning
 * copies the width by hand.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ToggleOperatorToken : OperatorToken
    {
        private int canvasWidth;

        private OperatorNames selectedOperatorName;

        public ToggleOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Only Type is set here. SelectedOperatorName and CanvasWidth start at their defaults
            // whatever the data holds.
            this.Type = TokenTypes.ToggleOperator;
        }

        public int CanvasWidth
        {
            get => this.canvasWidth;
            set => this.SetProperty(ref this.canvasWidth, value, "CanvasWidth", false);
        }

        /// <summary>
        /// Every value of the OperatorNames enum as a non-generic sequence; the property shares the
        /// enum's name.
        /// </summary>
        public System.Collections.IEnumerable OperatorNames => typeof(OperatorNames).GetEnumValues();

        public OperatorNames SelectedOperatorName
        {
            get => this.selectedOperatorName;
            set => this.SetProperty(ref this.selectedOperatorName, value, "SelectedOperatorName", false);
        }

        protected override string TypeString => "Toggle";

        public new static ToggleOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new ToggleOperatorToken(parentNode, new Dictionary<string, object>());
        }

        protected override IToken CloneInternal()
        {
            // CanvasWidth is assigned after construction because the save step here does not write
            // it. SelectedOperatorName is left at its default in the copy.
            return new ToggleOperatorToken(base.ParentNode, base.GetCloneDictionary(false))
            {
                CanvasWidth = this.CanvasWidth
            };
        }

        /// <summary>
        /// Overrides the base save without calling it, so no "Source" is written and only
        /// ParentNode.Children[0] has to exist.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", this.TypeString);
            TokenNode tokenNode = base.ParentNode.Children[0].ToTokenNode();
            if (tokenNode.Token != null)
            {
                // An AbstractToken destination gives its clone dictionary, and any other token
                // gives its plain save dictionary. An empty slot writes no "Destination" entry.
                dictionary.Add("Destination", (tokenNode.Token as AbstractToken)?.GetCloneDictionary(needValidationID) ?? tokenNode.Token.GetSaveDictionary());
            }
        }
    }
}
