/*
 * Serves the recipe groups of a family chosen by a preceding filter item. GetItem takes the groups
 * of the first family in that filter's cache and narrows them to a case-insensitive exact name
 * match.
 */
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Recipe
{
    class RecipeGroupFilterItem : IFilterItem
    {
        public IEnumerable<IFilterItem> NextItems { get; set; }
         /// <summary>
         /// Null until GetItem has been called with a filter whose cache holds families.
         /// </summary>
         IEnumerable<IRecipeGroup> cache;
        public RecipeGroupFilterItem()
        {

        }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return cache
                .Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase))
                .Select(x => x.Name);
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // When the previous filter's cache holds something other than families, cache keeps
            // its earlier contents.
            if (filter.GetCache() is IEnumerable<Interface.Models.Recipe.IRecipeFamily> families)
            {
                cache = families.First().Groups;
                if (!string.IsNullOrEmpty(token))
                    cache = cache?.Where(x => x.Name.Equals(token, System.StringComparison.CurrentCultureIgnoreCase));
            }
            return (IEnumerable<object>)cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            // Calls GetItem, so a check also replaces cache.
            return (GetItem(token, filter)).Any();
        }
    }
}
