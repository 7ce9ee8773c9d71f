/*
 * Payload type with no members; only its type carries meaning.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverServiceDataChangedArgs : IEventSubscribeBase
    {
    }
}
