/*
 * Groups the reference items to be replaced by the item type of their target. Each group becomes
 * an OrganizedData, which the replacing pattern factory later pairs with a matching replace
 * executor.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class ReplaceDataOrganizer
    {
        public IReadOnlyList<Models.CrossReference.OrganizedData> GetOrganizedDataCollection(IEnumerable<IReferenceItem> toBeReplacedItemList)
        {
            // Grouping goes through the type's string name, which is then parsed as
            // OrganizedDataType; a name with no matching member falls back to the enum's zero
            // value. Items typed Variable, Screen, Variable give two groups, in first-seen order.
            return toBeReplacedItemList.Select(toBeReplacedItem => new {ItemType = toBeReplacedItem.TargetItem.ItemType.ToString(), ToBeReplaced = toBeReplacedItem})
                                    .GroupBy(a => a.ItemType)
                                    .Select(g => new Models.CrossReference.OrganizedData(System.Enum.TryParse(g.Key, out OrganizedDataType res) ? res : 0, g.Select(x => x.ToBeReplaced)))
                                    .ToList();
        }
    }
}
