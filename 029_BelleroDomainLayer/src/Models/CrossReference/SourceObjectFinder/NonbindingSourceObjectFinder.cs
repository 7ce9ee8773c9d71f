/*
 * Counts a non-binding source as found only when the item is a NonbindingSourceParameterItem with
 * non-empty NonbindingData; any other item type, or null or empty text, gives false.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.SourceObjectFinder
{
    public class NonbindingSourceObjectFinder : BaseSourceObjectFinder
    {
        public override bool IsSourceObjectFound(SourceParameterItem sourceParameterItem)
        {
            if (sourceParameterItem is not NonbindingSourceParameterItem nonbindingSourceParameterItem)
            {
                return false;
            }

            if (string.IsNullOrEmpty(nonbindingSourceParameterItem.NonbindingData))
            {
                return false;
            }

            return true;
        }
    }
}
