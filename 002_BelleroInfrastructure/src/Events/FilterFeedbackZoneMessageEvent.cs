/*
 * Prism event whose payload pairs an error message key with a search path, both plain settable
 * strings.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class FilterCondition
    {
        public string ErrorMessageKey { get; set; }
        public string SearchPath { get; set; }
    }
    public class FilterFeedbackZoneMessageEvent : PubSubEvent<FilterCondition>
    {
        
    }

}
