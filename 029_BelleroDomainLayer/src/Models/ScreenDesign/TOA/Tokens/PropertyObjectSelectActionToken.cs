/*
 * Abstract base for property-object selection tokens that act as actions rather than triggers.
 * Both constructor forms pass their arguments unchanged to PropertyObjectSelectToken, and the only
 * added behaviour is an IsTrigger value of false. T1 and T2 are event types constrained to
 * IEventSubscribeBase and are passed straight through to the base class.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class PropertyObjectSelectActionToken<T1, T2> : PropertyObjectSelectToken<T1, T2>
        where T1 : IEventSubscribeBase
        where T2 : IEventSubscribeBase

    {
        public PropertyObjectSelectActionToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
        }

        public PropertyObjectSelectActionToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
        }

        /// <summary>
        /// Fixed at false here, so derived tokens report false unless they override it again.
        /// </summary>
        public override bool IsTrigger
        {
            get { return false; }
        }
    }
}
