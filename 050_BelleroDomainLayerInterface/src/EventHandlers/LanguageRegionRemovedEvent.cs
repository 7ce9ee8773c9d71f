/*
 * Event whose EventArgs is the ILanguageRegion passed to its constructor.
 */
using Bellero.DomainLayer.Interface.Models.Language;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageRegionRemovedEvent : EventSubscriber<ILanguageRegion>
    {
        public LanguageRegionRemovedEvent(ILanguageRegion languageRegion) : base(languageRegion)
        {
        }
    }
}
