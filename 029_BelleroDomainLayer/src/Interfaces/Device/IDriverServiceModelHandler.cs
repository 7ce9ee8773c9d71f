/*
 * Handles an IEC address change for one equipment model.
 */
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interfaces.Device
{
    internal interface IDriverServiceModelHandler
    {
        void HandleIecAddressChange(IEquipment equipment);
    }
}
