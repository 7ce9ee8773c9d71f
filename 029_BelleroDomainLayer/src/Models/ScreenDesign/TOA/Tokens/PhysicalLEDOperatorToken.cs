/*
 * Models an action token that turns a physical LED on or off, kept as two enum properties. They
 * can be loaded from a data dictionary or from a parsed script statement, and are written out both
 * as a dictionary and as a script line. ToScript emits text such as "PhysicalLED.On(POWER);\n".
 * UpdatePropertiesFromNode reads that same shape back, taking the function name from the call's
 * first child and the LED from its argument list. Clone goes through the save dictionary, so the
 * keys written in GetSaveDictionaryInternal must match the keys this constructor reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class PhysicalLEDOperatorToken : AbstractActionToken
    {
        #region Variables
        private PhysicalLedTypes selectedLed;
        private PhysicalLedOperations selectedOperation;
        #endregion

        #region Properties
        public PhysicalLedTypes SelectedLed
        {
            get { return this.selectedLed; }
            set { this.SetProperty(ref this.selectedLed, value, "SelectedLed"); }
        }

        public PhysicalLedOperations SelectedOperation
        {
            get { return  this.selectedOperation; }
            set { this.SetProperty(ref this.selectedOperation, value, "SelectedOperation"); }
        }
        #endregion

        #region Constructor
        public PhysicalLEDOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
        : base(parentNode, data)
        {
            object value = string.Empty;

            // The operation is stored under "EventType"; a null value becomes "0" and parses to
            // underlying value 0, while unparsable text leaves the property at its default.
            if (data.TryGetValue("EventType", out value))
            {
                var valueTemp = value?.ToString();

                if (valueTemp == null)
                    valueTemp = "0";

                PhysicalLedOperations tempValue;
                if (Enum.TryParse(valueTemp, out tempValue))
                    SelectedOperation = tempValue;
            }

            if (data.TryGetValue("PhysicalLED", out value))
            {
                var valueTemp = value?.ToString();

                if (valueTemp == null)
                    valueTemp = "0";

                PhysicalLedTypes tempValue;
                if (Enum.TryParse(valueTemp, out tempValue))
                    SelectedLed = tempValue;
            }

            this.Type = TokenTypes.PhysicalLedOperator;
        }

        public PhysicalLEDOperatorToken(TokenNode parentNode, ScriptNode node)
        : base(parentNode, node)
        {
            // Only expression statements are accepted; any other node type throws before any
            // property is read.
            if (!(node is ExpressionStatementNode))
                throw new ArgumentException("node");

            this.UpdatePropertiesFromNode(node);

            this.Type = TokenTypes.PhysicalLedOperator;
        }
        #endregion

        #region Methods

        public static IToken CreateDefault(TokenNode node)
        {
             // New tokens start switching the POWER LED on.
             return new PhysicalLEDOperatorToken(node, new Dictionary<string, object>())
             {
                 SelectedOperation = PhysicalLedOperations.On,
                 SelectedLed = PhysicalLedTypes.POWER
             };
        }

        public override string ToScript()
        {
            var builder = new StringBuilder();

            // Because On shares the default branch, any operation other than Off is written as
            // PhysicalLED.On.
            switch (this.SelectedOperation)
            {
                case PhysicalLedOperations.On:
                default:
                    builder.Append("PhysicalLED.On");
                    break;
                case PhysicalLedOperations.Off:
                    builder.Append("PhysicalLED.Off");
                    break;
            }

            builder.Append("(");
            // The enum is appended by its name, for example POWER, which Enum.TryParse in
            // UpdatePropertiesFromNode can read back.
            builder.Append(this.SelectedLed);
            builder.Append(");\n");

            return builder.ToString();
        }

        protected override IToken CloneInternal()
        {
            return new PhysicalLEDOperatorToken(this.ParentNode, this.GetSaveDictionary());
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // These keys match what the dictionary constructor reads, so a save followed by a load
            // keeps both enum values.
            dictionary.Add("Type", "PhysicalLEDOperator");
            dictionary.Add("EventType", this.SelectedOperation);
            dictionary.Add("PhysicalLED", this.SelectedLed);
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Expects the statement's first child to be a call whose child 0 is the function name
            // and whose child 1 holds at least one argument; any shorter shape returns early and
            // leaves both properties unchanged.
            if (node.Children.Count < 1
                || node.Children[0].Children.Count < 2
                || node.Children[0].Children[1].Children.Count < 1)
                return;

            string value = node.Children[0].Children[0].ToString();

            // Any unrecognised function name falls back to On, the same fallback that ToScript
            // uses.
            switch (value)
            {
                case "PhysicalLED.Off":
                    this.SelectedOperation = PhysicalLedOperations.Off;
                    break;
                case "PhysicalLED.On":
                default:
                    this.SelectedOperation = PhysicalLedOperations.On;
                    break;
            }

            PhysicalLedTypes tempValue;
            // If the argument text is not a PhysicalLedTypes name or number, SelectedLed keeps its
            // current value.
            if (Enum.TryParse(node.Children[0].Children[1].Children[0].ToString(), out tempValue))
            {
                this.SelectedLed = tempValue;
            }
        }
        #endregion
    }
}
