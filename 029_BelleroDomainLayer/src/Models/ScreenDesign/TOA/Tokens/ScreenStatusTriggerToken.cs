using System;
using System.Collections.Generic;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Screen Status Trigger Token class model.
    /// </summary>
    public class ScreenStatusTriggerToken : AbstractTriggerToken
    {
        /// <summary>
        /// Field.
        /// </summary>
        private PanelConditionTypes selectedCondition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenStatusTriggerToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public ScreenStatusTriggerToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // The initial empty string is overwritten by TryGetValue and never used.
            object valueObj = string.Empty;
            if (data.TryGetValue("Condition", out valueObj) == true)
            {
                // A non-string or unknown value matches no case, so SelectedCondition keeps its
                // default enum value.
                string condition = valueObj as string;
                switch (condition)
                {
                    case "Active":
                        this.SelectedCondition = PanelConditionTypes.Active;
                        break;

                    case "Inactive":
                        this.SelectedCondition = PanelConditionTypes.Inactive;
                        break;

                    case "AfterFirstDrawing":
                        this.SelectedCondition = PanelConditionTypes.AfterFirstDrawing;
                        break;
                }
            }

            this.Type = TokenTypes.ScreenStatusTrigger;
        }

        /// <summary>
        /// Get whether this is a local-only type of token.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is local only; otherwise, <c>false</c>.
        /// </value>
        public override bool IsLocalOnly
        {
            // Always true for this trigger, whatever the selected condition.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the selected condition.
        /// </summary>
        /// <value>
        /// The selected condition.
        /// </value>
        public PanelConditionTypes SelectedCondition
        {
            get { return this.selectedCondition; }
            set { this.SetProperty(ref this.selectedCondition, value, "SelectedCondition"); }
        }

        /// <summary>
        /// Create default edit data dictionary.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns>
        /// Data dictionary.
        /// </returns>
        public static ScreenStatusTriggerToken CreateDefault(TokenNode parentNode)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            return new ScreenStatusTriggerToken(parentNode, data);
        }

        /// <summary>
        /// Trigger Token duplication.
        /// </summary>
        /// <returns>
        /// Cloned abstract trigger token.
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Cloning depends on the save and load strings matching exactly, letter case included.
            return new ScreenStatusTriggerToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // "Active" is the fallback, so any enum value other than Inactive or AfterFirstDrawing
            // is saved as "Active".
            string content = "Active";
            switch (this.SelectedCondition)
            {
                case PanelConditionTypes.Inactive:
                    content = "Inactive";
                    break;

                case PanelConditionTypes.AfterFirstDrawing:
                    content = "AfterFirstDrawing";
                    break;
            }

            // The strings here must match the case labels in the constructor, or the condition
            // will not load back.
            dictionary.Add("Condition", content);
        }
    }
}
