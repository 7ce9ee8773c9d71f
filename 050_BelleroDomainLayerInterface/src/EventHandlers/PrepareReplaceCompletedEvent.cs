/*
 * Payload with no data; only its type carries meaning.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class PrepareReplaceCompletedEvent : IEventSubscribeBase
    {
        public PrepareReplaceCompletedEvent()
        {
        }
    }
}
