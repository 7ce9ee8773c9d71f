/*
 * Runs a condition, given the participant that decides it and the participants it affects.
 */
using System.Collections.Generic;

namespace Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo
{
    public interface IConditionExecutor
    {
        void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties);
    }
}
