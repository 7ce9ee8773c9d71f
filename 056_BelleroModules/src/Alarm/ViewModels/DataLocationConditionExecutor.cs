/*
 * Applies a visibility rule in the property inspector. When the property that decides the
 * condition is a TargetToDataLocationViewModel holding a DataLocation, each impacted property view
 * model is shown or hidden by that location. Other kinds of deciding property, data that is not a
 * DataLocation, and impacted entries that are not AbstractPropertyViewModel are left as they are.
 */
using Bellero.DomainLayer.Interface;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;
using System.Collections.Generic;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class DataLocationConditionExecutor : IConditionExecutor
    {
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            if (conditionDeterminer is TargetToDataLocationViewModel)
            {
                // Null data falls through to the default case, because a type pattern never
                // matches null.
                switch (((AbstractPropertyViewModel)conditionDeterminer).Data)
                {
                    case DataLocation target:
                        conditionImpactedProperties.ForEach(properties =>
                        {
                            if (properties is AbstractPropertyViewModel item)
                            {
                                // Every impacted property is shown for any location except MemoryOnly,
                                // and hidden for MemoryOnly (no storage).
                                item.IsPropertyVisible = target != DataLocation.MemoryOnly;
                            }
                        });
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
