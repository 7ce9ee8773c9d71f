/*
 * Builds the message for a driver or equipment item. Path is a dotted name that starts with the
 * target's name and is extended by the driver and equipment names found through the resolved
 * IDriverService. Any other item type is rejected with ArgumentException.
 */
using System;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class SystemArchitectureFeedbackMessage : FeedbackMessage
    {
        public SystemArchitectureFeedbackMessage(ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory) : base(item, source, service, localizationFactory)
        {
            if (item is SystemArchitectureFeedbackItem systemArchFeedbackitem)
            {
                Property = systemArchFeedbackitem.PropertyName;
                var pathModifier = new StringBuilder();

                pathModifier.Append(TargetService.Target?.Name ?? string.Empty);
                var driverService = ServiceLocator.Current.GetInstance<IDriverService>();
                // Path is assigned only inside this check, so without a driver service it stays
                // unset.
                if (driverService != null)
                {
                    var matchingDriver = driverService.Drivers?.FirstOrDefault(driver => driver.ID == systemArchFeedbackitem.DriverID);
                    // Example: target "PLC1", driver "Modbus" and equipment "Pump" give
                    // "PLC1.Modbus" for a Driver item and "PLC1.Modbus.Pump" for an Equipment
                    // item. An unmatched driver or equipment, or any other Type, leaves just
                    // "PLC1".
                    if (systemArchFeedbackitem.Type == "Driver")
                    {
                        if (matchingDriver != null)
                        {
                            pathModifier.Append("." + matchingDriver.Name);
                        }
                    }
                    else if (systemArchFeedbackitem.Type == "Equipment")
                    {
                        var equipment = matchingDriver?.Equipments?.FirstOrDefault(equip => equip.ID == systemArchFeedbackitem.EquipmentID);
                        if (equipment != null)
                        {
                            pathModifier.Append("." + matchingDriver.Name + "." + equipment.Name);
                        }
                    }
                    Path = pathModifier.ToString();
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
