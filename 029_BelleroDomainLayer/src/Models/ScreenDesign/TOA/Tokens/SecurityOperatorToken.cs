namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using Interface;
    using Interface.Models.ScreenDesign;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;

    using Expressions.Statements;
    using Helpers.Extensions;

    /// <summary>
    /// Represents a Security Operator Token.
    /// </summary>
    public sealed class SecurityOperatorToken : AbstractActionToken
    {
        private SecurityOperationType currentOperationType;

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityOperatorToken"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The dictionary data.</param>
        public SecurityOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // A missing OperationType key reads as 0; only a null dictionary uses Login directly.
            this.SelectedOperationType = (SecurityOperationType)(data?.GetInt("OperationType", 0) ?? (int)SecurityOperationType.Login);
            this.Type = TokenTypes.SecurityOperator;
        }

        public SecurityOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.UpdatePropertiesFromNode(node);

            this.Type = TokenTypes.SecurityOperator;
        }

        /// <summary>
        /// Gets the Operation Types of a security operator.
        /// </summary>
        /// <value><see cref="SecurityOperationType" />.</value>
        public IEnumerable<SecurityOperationType> OperationTypes =>
            Enum.GetValues(typeof(SecurityOperationType)).OfType<SecurityOperationType>();

        /// <summary>
        /// Gets or sets the selected operation type.
        /// </summary>
        /// <value>The <see cref="SecurityOperationType"/>.</value>
        public SecurityOperationType SelectedOperationType
        {
            get
            {
                return this.currentOperationType;
            }

            set
            {
                this.SetProperty(ref this.currentOperationType, value);
            }
        }

        /// <summary>
        /// Creates the default security token.
        /// </summary>
        /// <param name="node">The parent Node.</param>
        /// <returns>The security token.</returns>
        public static IToken CreateDefault(TokenNode node)
        {
            var dict = new Dictionary<string, object>();
            // Login is set explicitly so the default does not depend on what value 0 means.
            return new SecurityOperatorToken(node, dict)
            {
                SelectedOperationType = SecurityOperationType.Login,
            };
        }

        /// <summary>
        /// Export a string that contains the tokens expression.
        /// </summary>
        /// <returns>A string like this : Security.Login();</returns>
        public override string ToScript()
        {
            var type = this.SecurityOperationTypeToString(this.currentOperationType);
            return FormattableString.Invariant(
                $"{TOAProperty.SecurityOperator.Func}.{type}();\n");
        }

        /// <summary>
        /// Clone the current instance of the tree.
        /// </summary>
        /// <returns>The clone <see cref="SecurityOperatorToken"/>.</returns>
        protected override IToken CloneInternal()
        {
            // Unlike the screen tokens, nothing is unsubscribed here because this token subscribes
            // to no events.
            return new SecurityOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <summary>
        /// The base save step is not called, so only Type and OperationType are stored.
        /// </summary>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            dictionary.Add("Type", "Security");
            // The operation is stored as a long number, and the data constructor reads it back as
            // an int.
            dictionary.Add("OperationType", (long)this.SelectedOperationType);
        }

        private string SecurityOperationTypeToString(SecurityOperationType type)
        {
            switch (type)
            {
                case SecurityOperationType.Login:
                    return "Login";
                case SecurityOperationType.Logout:
                    return "Logout";
                case SecurityOperationType.PopupSystemLoginDialog:
                    return "PopupSystemLoginDialog";
                case SecurityOperationType.Export:
                    return "Export";
                case SecurityOperationType.Import:
                    return "Import";
                default:
                    // A value with no case here throws, so a new enum member has to be added both
                    // here and as a script name.
                    throw new ArgumentException(nameof(type));
            }
        }

        private void UpdatePropertiesFromNode(ScriptNode node)
        {
            if (node.Children.Count < 1)
            {
                return;
            }

            // A name that does not parse keeps the current operation, which for this constructor
            // is the enum's default value.
            if (Enum.TryParse(node.Children.First().Children.First().Children.First().Children.Last().ToString(), out SecurityOperationType type))
            {
                this.SelectedOperationType = type;
            }
        }
    }
}
