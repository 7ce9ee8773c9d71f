namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

    /// <summary>
    /// Used for the Talviza driver operation of the MACRO editor
    /// </summary>
    public class DriverTalvizaOperatorToken : AbstractActionToken
    {
        private string selectedEthernet;
        private DriverTalvizaOperations selectedOperation;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverTalvizaOperatorToken" /> class.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="node">The node.</param>
        public DriverTalvizaOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            var expressionNode = node as ExpressionStatementNode;
            // Only the first child of an expression statement is read; a null node, a
            // non-expression node or a first child that is not a script node all end in the
            // exception below.
            var callNode = expressionNode?.Children.FirstOrDefault().As<ScriptNode>();
            if (callNode == null)
            {
                throw new ArgumentOutOfRangeException("node", "The value of node is either not expression node or does not have any child with type script node");
            }

            // Properties are read before Type is set, so SelectedOperation and SelectedEthernet
            // keep their defaults when the call has fewer than two children.
            this.UpdatePropertiesFromNode(callNode);
            this.Type = TokenTypes.DriverTalvizaOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverTalvizaOperatorToken" /> class.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="data">The data.</param>
        public DriverTalvizaOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // A missing or non-string "Operation" leaves SelectedOperation at the enum default; an
            // unknown string falls back to Backup.
            object value = string.Empty;
            if (data.TryGetValue("Operation", out value))
            {
                var operation = value as string;
                if (operation != null)
                {
                    this.UpdateSelectedOperation(operation);
                }
            }

            // A missing or non-string "Ethernet" leaves SelectedEthernet null; CreateDefault sets
            // it to "Ethernet1" afterwards.
            if (data.TryGetValue("Ethernet", out value))
            {
                var ethernet = value as string;
                if (ethernet != null)
                {
                    this.SelectedEthernet = ethernet;
                }
            }

            this.Type = TokenTypes.DriverTalvizaOperator;
        }

        /// <summary>
        /// Gets the ethernets.
        /// </summary>
        /// <value>
        /// The ethernets.
        /// </value>
        public IEnumerable<string> Ethernets { get { return new List<string> { "Ethernet1", "Ethernet2" }; } }

        /// <summary>
        /// Gets or sets the selected ethernet.
        /// </summary>
        /// <value>
        /// The selected ethernet.
        /// </value>
        public string SelectedEthernet { get { return this.selectedEthernet; } set { this.SetProperty(ref this.selectedEthernet, value, "SelectedEthernet"); } }

        /// <summary>
        /// Gets or sets the selected operation.
        /// </summary>
        /// <value>
        /// The selected operation.
        /// </value>
        public DriverTalvizaOperations SelectedOperation { get { return this.selectedOperation; } set { this.SetProperty(ref this.selectedOperation, value, "SelectedOperation"); } }

        /// <summary>
        /// Creates the default.
        /// </summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <returns>Return the token of type DriverTalvizaOperatorToken</returns>
        public static IToken CreateDefault(TokenNode parentNode)
        {
            // The dictionary is empty, so the values in the initializer are the only ones the new
            // token gets.
            return new DriverTalvizaOperatorToken(parentNode, new Dictionary<string, object>()) { SelectedOperation = DriverTalvizaOperations.Backup, SelectedEthernet = "Ethernet1" };
        }

        /// <inheritdoc/>
        public override string ToScript()
        {
            var scriptBuilder = new StringBuilder();
            scriptBuilder.Append("Driver.Talviza");
            scriptBuilder.Append("(");
            // The enum is written by name, for example "Driver.Talviza(Restore, Ethernet2);", which
            // is the form UpdatePropertiesFromNode parses back.
            scriptBuilder.Append(this.SelectedOperation);
            scriptBuilder.Append(", ");
            scriptBuilder.Append(this.SelectedEthernet);
            scriptBuilder.Append(");\n");
            return scriptBuilder.ToString();
        }

        /// <inheritdoc/>
        protected override IToken CloneInternal()
        {
            // Cloning goes through the save dictionary, so a clone only keeps what
            // GetSaveDictionaryInternal writes.
            return new DriverTalvizaOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <inheritdoc/>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "DriverTalviza");
            // The operation is saved as a string, so the keys read by UpdateSelectedOperation must
            // match the names written here.
            dictionary.Add("Operation", this.GetSelectedOperationString(this.SelectedOperation));
            dictionary.Add("Ethernet", this.SelectedEthernet);
        }

        /// <summary>
        /// Gets the selected operation string.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>Returns string</returns>
        private string GetSelectedOperationString(DriverTalvizaOperations operation)
        {
            switch (operation)
            {
                case DriverTalvizaOperations.Backup:
                    return "Backup";
                case DriverTalvizaOperations.Restore:
                    return "Restore";
                default:
                    return "Backup";
            }
        }

        /// <summary>
        /// Updates the properties from node.
        /// </summary>
        /// <param name="node">The node.</param>
        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            // Child 1 holds the argument list; with fewer than two children the current values are
            // kept.
            if (node.Children.Count < 2)
            {
                return;
            }

            var childNode = node.Children[1].As<ScriptNode>();
            var argsCount = childNode.Children?.OfType<ScriptNode>()?.Count();
            // Both arguments are needed; with one or none, neither the operation nor the port is
            // changed.
            if (argsCount > 1)
            {
                // Enum.TryParse also accepts numeric text such as "1", so a numeric argument can
                // select an operation by its value.
                var scriptNodeOperation = childNode.Children?.OfType<ScriptNode>()?.ElementAt(0)?.ToString() ?? "0";
                if (Enum.TryParse(scriptNodeOperation, out DriverTalvizaOperations selectedOperation))
                {
                    this.SelectedOperation = selectedOperation;
                }

                var scriptNodeEthernet = childNode.Children?.OfType<ScriptNode>()?.ElementAt(1)?.ToString();
                // With two arguments present, the null branch only runs if ToString returns null.
                if (scriptNodeEthernet == null)
                {
                    this.SelectedEthernet = "Ethernet1";
                }
                else
                {
                    this.SelectedEthernet = scriptNodeEthernet;
                }
            }
        }

        /// <summary>
        /// Updates the operation string.
        /// </summary>
        /// <param name="operation">The operation string.</param>
        private void UpdateSelectedOperation(string operation)
        {
            switch (operation)
            {
                case "Backup":
                    this.SelectedOperation = DriverTalvizaOperations.Backup;
                    break;
                case "Restore":
                    this.SelectedOperation = DriverTalvizaOperations.Restore;
                    break;
                default:
                    this.SelectedOperation = DriverTalvizaOperations.Backup;
                    break;
            }
        }
    }
}
