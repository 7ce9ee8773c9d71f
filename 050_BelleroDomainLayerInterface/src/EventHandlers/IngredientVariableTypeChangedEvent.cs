/*
 * Event carrying a tuple of two integers and a string sequence, built on EventSubscriber.
 */
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class IngredientVariableTypeChangedEvent : EventSubscriber<Tuple<int, int, IEnumerable<string>>>
    {
        /// <summary>
        /// The whole tuple goes unchanged to the base constructor.
        /// </summary>
        public IngredientVariableTypeChangedEvent(Tuple<int, int, IEnumerable<string>> ingredientNames) :
            base(ingredientNames)
        { }
    }
}
