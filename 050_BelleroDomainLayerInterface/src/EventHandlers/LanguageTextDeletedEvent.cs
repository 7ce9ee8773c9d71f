/*
 * Event whose EventArgs is a sequence of long values.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageTextDeletedEvent : EventSubscriber<IEnumerable<long>>
    {
        public LanguageTextDeletedEvent(IEnumerable<long> languageText) : base(languageText)
        { }
    }
}
