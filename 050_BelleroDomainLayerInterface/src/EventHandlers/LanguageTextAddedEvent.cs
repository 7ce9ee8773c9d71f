/*
 * Event whose EventArgs is a sequence of untyped objects.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageTextAddedEvent : EventSubscriber<IEnumerable<object>>
    {
        public LanguageTextAddedEvent(IEnumerable<object> languageText) : base(languageText)
        { }
    }
}
