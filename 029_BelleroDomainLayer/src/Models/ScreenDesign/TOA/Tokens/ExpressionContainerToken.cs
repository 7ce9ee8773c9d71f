using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Statements;
using Bellero.DomainLayer.Resources;
using Bellero;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Action token holding a target service; its expression text is always empty and
    /// UpdateExpression ignores its input.
    /// </summary>
    public class ExpressionContainerToken : AbstractActionToken
    {
        private ITargetService service;
        public ExpressionContainerToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            this.service = service;
        }
        public string ExpressionText
        {
            get
            {
                return string.Empty;
            }
        }
        public void UpdateExpression(SyntaxNode node)
        {
        }
        protected override IToken CloneInternal()
        {
            // The clone shares the same service instance as the original.
            return new ExpressionContainerToken(this.service, this.ParentNode, this.GetCloneDictionary(false));
        }
    }
}
