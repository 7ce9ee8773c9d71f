/*
 * Drives the property inspector's conditional display from a data-location choice made in the
 * target view model.
 */
using System.Collections.Generic;
using Bellero.PropertyInspector.ViewModels;
using System;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

namespace Bellero.Modules.DataLogging.ViewModels
{
    /// <summary>
    /// Hides the impacted property fields when the chosen data location is MemoryOnly (a buffer) and shows them
    /// for any other location.
    /// </summary>
    public class DataLocationConditionExecutor : IConditionExecutor
    {

        public void Execute(IConditionParticipant conditionDeterminer,
            List<IConditionParticipant> conditionImpactedProperties)
        {
            TargetToDataLocationViewModel x;
            // Any other kind of determiner is ignored and leaves visibility unchanged.
            if ((x = conditionDeterminer as TargetToDataLocationViewModel) != null)
            {
                // Data must hold a boxed DataLocation; any other value makes this unboxing cast
                // throw.
                var dataLocation = (DataLocation)x.Data;
                conditionImpactedProperties.ForEach((properties =>
                {
                    // Impacted entries that are not property view models are skipped.
                    var propertyViewModel = properties as AbstractPropertyViewModel;
                    if (propertyViewModel != null)
                        propertyViewModel.IsPropertyVisible = dataLocation != DataLocation.MemoryOnly;
                }));
            }
        }
    }
}
