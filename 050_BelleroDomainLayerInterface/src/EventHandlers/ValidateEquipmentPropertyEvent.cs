/*
 * Struct payload exposing one IEquipment through a read-only property backed by a private field; a
 * default instance has a null Equipment.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Device;

    public struct ValidateEquipmentPropertyEvent : IEventSubscribeBase
    {
        private IEquipment equipment;

        public ValidateEquipmentPropertyEvent(IEquipment _equipment)
        {
            this.equipment = _equipment;
        }

        public IEquipment Equipment
        {
            get { return this.equipment; }
        }
    }
}
