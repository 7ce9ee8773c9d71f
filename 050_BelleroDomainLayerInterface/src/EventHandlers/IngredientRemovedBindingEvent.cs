/*
 * Read-only payload naming a family and a group and listing the ingredients involved. The list is
 * stored as the same instance passed in, so later changes to it show through.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Recipe;

namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class IngredientRemovedBindingEvent : IEventSubscribeBase
    {
        public IngredientRemovedBindingEvent(string familyName, string groupName, List<IIngredient> ingredients)
        {
            this.FamilyName = familyName;
            this.GroupName = groupName;
            this.Ingredients = ingredients;
        }

        public string FamilyName { get; }

        public string GroupName { get; }

        public List<IIngredient> Ingredients { get; }
    }
}
