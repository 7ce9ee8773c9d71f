/*
 * Declares handling for added drivers, subscribe and unsubscribe calls for driver addition, and a
 * call to unsubscribe from locale changes.
 */
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.Modules.SystemArchitecture.Interfaces
{
    public interface ISystemArchitectureUniverseItemViewModel
    {        
        /// <summary>
        /// Series and model display info both default to null when omitted.
        /// </summary>
        void OnDriverAdded(DriverAddedEvent driverAddedEvent, IDisplayInfo driverSeries = null, IDisplayInfo driverModel = null);
        void SubscribeDriverAddition();
        void UnsubscribeDriverAddition();
        void UnsubscribeLocaleChangeEvent();
    }
}
