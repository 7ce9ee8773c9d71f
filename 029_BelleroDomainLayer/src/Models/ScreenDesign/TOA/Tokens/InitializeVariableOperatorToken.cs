namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;

    /// <summary>
    /// Used for the variable initialization of the MACRO editor
    /// </summary>
    public class InitializeVariableOperatorToken : AbstractActionToken
    {
        /// <summary>Initializes a new instance of the <see cref="InitializeVariableOperatorToken"/> class.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="data">The data.</param>
        public InitializeVariableOperatorToken(TokenNode parentNode, IDictionary<string, object> data) : base(parentNode, data)
        {
            // There are no properties to load, so a new token, a clone or a reloaded one always
            // emits "InitializeVariable();".
            this.Type = TokenTypes.InitializeVariableOperator;
        }

        /// <summary>Initializes a new instance of the <see cref="InitializeVariableOperatorToken"/> class.</summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <param name="node">The node.</param>
        public InitializeVariableOperatorToken(TokenNode parentNode, ScriptNode node) : base(parentNode, node)
        {
            // Only the node type is checked, and no arguments are read from the node.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.Type = TokenTypes.InitializeVariableOperator;
        }

        /// <summary>Creates the default.</summary>
        /// <param name="parentNode">The parentNode.</param>
        /// <returns>Returns the token of type InitializeVariableOperatorToken.</returns>
        public static InitializeVariableOperatorToken CreateDefault(TokenNode parentNode)
        {
            return new InitializeVariableOperatorToken(parentNode, new Dictionary<string, object>());
        }

        /// <inheritdoc/>
        public override string ToScript()
        {
            return "InitializeVariable();\n";
        }

        /// <inheritdoc/>
        protected override IToken CloneInternal()
        {
            return new InitializeVariableOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        /// <inheritdoc/>
        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Only the type key is saved and no base entries are added, so a reloaded token
            // depends on nothing but this key.
            dictionary.Add("Type", "InitializeVariable");
        }
    }
}
