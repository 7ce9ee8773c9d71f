/*
 * Decides whether a condition holds for one property of an equipment. Only "IpAddress" is
 * conditional: its result follows the equipment's connect mode setting. Every other name, and any
 * connect mode that isn't an integer, gives true.
 */
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.Infrastructure.Interfaces.ConditionExecutors;

namespace Bellero.Infrastructure.ConditionExecutors
{
    public class GridEquipmentConditionExecutor : AbstractConditionExecutor, IEquipmentConditionExecutor
    {
        public bool ConditionPropertyExecute(IEquipment equipment, string propertyName)
        {
                 var value = true;
                    if (propertyName == "IpAddress")
                    {
                    int connectionMode;

                    // A null setting value makes the text null, which TryParse rejects, so the
                    // default true stands; for example "0" gives true and "1" gives false.
                    if (int.TryParse(equipment.Properties["Equipment Settings;ConnectMode"]?.ToString(), out connectionMode))
                    {
                        value = connectionMode == 0;
                    }                        
                    }

                return value;
        }

    }
    }
