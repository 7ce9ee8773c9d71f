namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    /// <summary>
    /// Responsible to build Runtime Application Operation token.
    /// </summary>
    public class RuntimeApplicationOperatorToken : AbstractActionToken
    {
        #region Fields

        private RuntimeOperationType currentOperationType;

        #endregion

        #region Constructor/s

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeApplicationOperatorToken"/> class from
        /// hash table.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="data">
        /// The data.
        /// </param>
        public RuntimeApplicationOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            object operatorTypeValue;
            // The value is cast only when stored as a long, the type GetSaveDictionaryInternal
            // writes; a boxed int or other type is ignored and the enum default stays.
            if (data.TryGetValue("OperationType", out operatorTypeValue) && operatorTypeValue is long)
            {
                this.SelectedRuntimeOperationType = (RuntimeOperationType)(long)operatorTypeValue;
            }

            this.Type = TokenTypes.RuntimeApplicationOperator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeApplicationOperatorToken"/> class from
        /// scriptnode.
        /// </summary>
        /// <param name="parentNode">
        /// The parent node.
        /// </param>
        /// <param name="node">
        /// The node.
        /// </param>
        public RuntimeApplicationOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            if (!(node is Expressions.Statements.ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            // The call name is taken from the statement's first child's first child; an empty node
            // throws here instead of falling back.
            var functionName = node.Children.First().As<ScriptNode>().Children[0].As<ScriptNode>().ToString();
            // Only an exact "Target.Reboot" means reboot; any other name is read as shutdown.
            if (functionName == "Target.Reboot")
            {
                this.SelectedRuntimeOperationType = RuntimeOperationType.Reboot;
            }
            else
            {
                this.SelectedRuntimeOperationType = RuntimeOperationType.Shutdown;
            }

            this.Type = TokenTypes.RuntimeApplicationOperator;
        }

        #endregion

        /// <summary>
        /// Gets the runtime operation types.
        /// </summary>
        public IEnumerable<RuntimeOperationType> RuntimeOperationTypes
        {
            get
            {
                // Lists every declared enum value, for example to offer as choices.
                return Enum.GetValues(typeof(RuntimeOperationType)).OfType<RuntimeOperationType>();
            }
        }

        /// <summary>
        /// Gets or sets the selected runtime operation type.
        /// </summary>
        public RuntimeOperationType SelectedRuntimeOperationType
        {
            get
            {
                return this.currentOperationType;
            }

            set
            {
                this.SetProperty(ref this.currentOperationType, value, "SelectedRuntimeOperationType");
            }
        }

        #region Methods

        /// <summary>
        /// Creates default Runtime Controller token.
        /// </summary>
        /// <param name="parent">
        /// The parent.
        /// </param>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        public static IToken CreateDefault(TokenNode parent)
        {
            var parameters = new Dictionary<string, object>();

            // New blocks default to shutdown.
            return new RuntimeApplicationOperatorToken(
                parent, parameters) { SelectedRuntimeOperationType = RuntimeOperationType.Shutdown };
        }

        /// <summary>
        /// The to script.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToScript()
        {
            // Every value other than Reboot produces a shutdown call, matching how the script
            // constructor reads names back.
            switch (this.SelectedRuntimeOperationType)
            {
                case RuntimeOperationType.Reboot:
                    return FormattableString.Invariant($"{"Target.Reboot"}();\n");
                default:
                    return FormattableString.Invariant($"{"Target.Shutdown"}();\n");
            }
        }

        /// <summary>
        /// Returns the cloned instance of RuntimeApplication token
        /// </summary>
        /// <returns>
        /// The <see cref="IToken"/>.
        /// </returns>
        protected override IToken CloneInternal()
        {
            return new RuntimeApplicationOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// To store all the properties to dictionary that needs to be saved in xml.
        /// </summary>
        /// <param name="dictionary">
        /// The dictionary.
        /// </param>
        /// <param name="needValidationID">
        /// The need Validation ID.
        /// </param>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "RuntimeApplication");
            // Stored as long so the dictionary constructor's "is long" check recognises it on
            // reload or clone.
            dictionary.Add("OperationType", (long)this.SelectedRuntimeOperationType);
        }

        #endregion
    }
}
