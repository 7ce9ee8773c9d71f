/*
 * Models the parameterless ClearOperationLog action block, which emits "ClearOperationLog();"
 * followed by a newline and saves only its type name. It can be built from a saved dictionary,
 * from a parsed ExpressionStatementNode, or as a default from an empty dictionary. Cloning goes
 * through GetCloneDictionary(false) and the dictionary constructor.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class ClearOperationLogOperatorToken : AbstractActionToken
    {
        public ClearOperationLogOperatorToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.Type = TokenTypes.ClearOperationLogOperator;
        }

        public ClearOperationLogOperatorToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
            // Any parsed node other than an expression statement throws ArgumentException.
            if (!(node is ExpressionStatementNode))
            {
                throw new ArgumentException("node");
            }

            this.Type = TokenTypes.ClearOperationLogOperator;
        }

        public static IToken CreateDefault(TokenNode node)
        {
            return new ClearOperationLogOperatorToken(node, new Dictionary<string, object>());
        }

        public override string ToScript()
        {
            // The interpolation has no placeholders, so the result is the literal text unchanged.
            return FormattableString.Invariant($"ClearOperationLog();\n");
        }

        protected override IToken CloneInternal()
        {
            return new ClearOperationLogOperatorToken(this.ParentNode, this.GetCloneDictionary(false));
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // Only "Type" is written, since this block keeps no settings of its own.
            dictionary.Add("Type", "ClearOperationLog");
        }
    }
}
