/*
 * Read-only payload carrying one driver id, fixed at construction.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class DriverRenamedEvent : IEventSubscribeBase
    {
        public DriverRenamedEvent(int driverId)
        {
            this.DriverId = driverId;
        }

        public int DriverId { get; }
    }
}
