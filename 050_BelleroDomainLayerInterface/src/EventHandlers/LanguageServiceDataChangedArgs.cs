/*
 * Payload with no data; only its type carries meaning.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class LanguageServiceDataChangedArgs : IEventSubscribeBase
    {
        public LanguageServiceDataChangedArgs()
        {
        }
    }
}
