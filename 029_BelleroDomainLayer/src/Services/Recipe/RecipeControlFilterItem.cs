using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Recipe;
using System;
using Bellero.DomainLayer.Interface.Services;


namespace Bellero.DomainLayer.Services.Recipe
{
    /// <summary>
    /// Intellisense filter item over the single recipe control of the recipe service.
    /// </summary>
    internal class RecipeControlFilterItem : IFilterItem
    {
        /// <summary>
        /// GetItem replaces this with a filtered sequence, so later calls only see what earlier
        /// tokens matched.
        /// </summary>
        private IEnumerable<IRecipeControl> cache;

        public RecipeControlFilterItem(IRecipeService recipeService)
        {
            cache = new List<IRecipeControl>() { recipeService.RecipeControl };
        }

        public IEnumerable<IFilterItem> NextItems { get; set; }

        /// <summary>
        /// Gets the cache on which current filter item is working on.
        /// </summary>
        public object GetCache()
        {
            return cache;
        }

        /// <summary>
        /// Gets text set of data that can be shown in intellisense based on search term.
        /// </summary>
        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // Case-insensitive prefix match under the current culture; a null search term throws.
            return cache.Where(x => x.Name.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
        }

        /// <summary>
        /// Filter cache based on token and return the list
        /// </summary>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // A null or empty token leaves the cache unfiltered.
            if (!string.IsNullOrEmpty(token))
            {
                // The narrowing is lazy and stacks, so each call adds another filter to the
                // previous ones.
                cache = cache?.Where(x => x.Name.Equals(token, StringComparison.CurrentCultureIgnoreCase));
            }
            return cache ??Enumerable.Empty<object>();
        }

        /// <summary>
        /// Checks if current filter item has the key or not.
        /// </summary>
        public bool HasItem(string token, IFilterItem filter)
        {
            // Calls GetItem, so checking for a token also narrows the cache.
            return GetItem(token, filter).Any();
        }
    }
}
