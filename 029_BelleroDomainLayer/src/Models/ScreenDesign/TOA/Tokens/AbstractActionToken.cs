/*
 * Base class for action tokens: both constructors pass the parent node and either saved data or a
 * parsed script node straight to AbstractToken. IsTrigger is fixed to false, so every derived
 * action reports itself as a non-trigger.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;

    public abstract class AbstractActionToken : AbstractToken
    {
        public AbstractActionToken(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
        }

        public AbstractActionToken(TokenNode parentNode, ScriptNode node)
            : base(parentNode, node)
        {
        }

        public override bool IsTrigger
        {
            get
            {
                return false;
            }
        }
    }
}
