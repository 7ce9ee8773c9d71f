/*
 * Conditional metadata for a property: whether it decides or is affected by a condition, its
 * identifier, its participant path and its executor.
 */
namespace Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo
{
    public interface IConditionalPropertyInfo
    {
        string ConditionChangeParticipantPath { get; set; }

        IConditionExecutor ConditionExecutor { get; set; }

        bool IsConditionalDeterminer { get; set; }

        bool IsConditionImpacted { get; set; }

        string PropertyUniqueIdentifier { get; set; }
    }
}
