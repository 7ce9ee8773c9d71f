/*
 * Builds the location text for a target, driver or equipment validation message. The path starts
 * with the target name and, depending on the item's Type string, adds the driver name or both the
 * driver and equipment names. The driver list comes from the service locator rather than from the
 * target service. Any item type other than SystemArchitectureFeedbackItem throws after the base
 * constructor has run.
 */
using System;
using System.Linq;
using System.Text;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    #region SystemArchitectureFeedbackMessage

    public class SystemArchitectureFeedbackMessage : FeedbackMessage
    {
        #region Constructors

        public SystemArchitectureFeedbackMessage( ITargetService service, IFeedbackItem item, string source, ILocalizationFactory localizationFactory) :
            base( item, source, service, localizationFactory )
        {
            if ( item is SystemArchitectureFeedbackItem systemArchFeedbackitem )
            {
                Property = systemArchFeedbackitem.PropertyName;
                var path = new StringBuilder();
                // When the target or its name is missing, the path starts empty.
                path.Append( TargetService.Target?.Name ?? string.Empty );

                var driverService = ServiceLocator.Current.GetInstance<IDriverService>();

                // If the locator returns no driver service, Path is not assigned.
                if ( driverService != null )
                {
                    // The driver is looked up by DriverID for both the driver and equipment cases.
                    var driver = driverService.Drivers?.FirstOrDefault( drv => drv.ID == systemArchFeedbackitem.DriverID );

                    // Type is compared as an exact string. Any other value leaves the path as the
                    // target name alone.
                    if ( systemArchFeedbackitem.Type == "Driver" )
                    {
                        if ( driver != null )
                        {
                            path.Append( "." + driver.Name );
                        }
                    }

                    else if ( systemArchFeedbackitem.Type == "Equipment" )
                    {
                        // Without a matching driver the equipment lookup also yields null, so
                        // nothing is appended.
                        var equipment = driver?.Equipments?.FirstOrDefault( equip => equip.ID == systemArchFeedbackitem.EquipmentID );
                        if ( equipment != null )
                        {
                            // With target "Plant", driver "Modbus" and equipment "Pump1", the path
                            // is "Plant.Modbus.Pump1". With no target name it becomes
                            // ".Modbus.Pump1".
                            path.Append( "." + driver.Name + "." + equipment.Name );
                        }
                    }

                    Path = path.ToString();
                }
            }

            else
            {
                throw new ArgumentException();
            }
        }

        #endregion
    }

    #endregion SystemArchitectureFeedbackMessage
}
