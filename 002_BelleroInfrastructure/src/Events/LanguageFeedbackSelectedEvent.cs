/*
 * Prism event whose payload holds a region id and a text id.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class LanguageFeedbackSelectedEvent : PubSubEvent<LanguageFeedbackSelectedEventArgs>
    {
    }
}
