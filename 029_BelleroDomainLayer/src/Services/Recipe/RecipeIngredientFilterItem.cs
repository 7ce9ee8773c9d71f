/*
 * Supplies ingredient names to a chained filter: GetItem or HasItem must run first, since they
 * fill the cache from another filter's recipe groups, and GetFilterItem then matches names by
 * prefix.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services.Intellisense;


namespace Bellero.DomainLayer.Services.Recipe
{
    class RecipeIngredientFilterItem : IFilterItem
    {
        private IEnumerable<IIngredient> cache;

        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return cache.Where(x => x.Name.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // If the other filter's cache is not recipe groups, the previous cache is kept and
            // returned.
            var tmpCache = filter.GetCache() as IEnumerable<IRecipeGroup>;

            if (tmpCache != null)
            {
                cache = tmpCache.FirstOrDefault()?.Ingredients;

                // A non-empty token keeps only exact case-insensitive name matches, so "salt"
                // keeps "Salt" but not "Salted".
                if (!string.IsNullOrEmpty(token))
                    cache = cache?.Where(x => x.Name.Equals(token, StringComparison.CurrentCultureIgnoreCase));
            }

            return cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            // Refills the cache through GetItem as a side effect.
            return GetItem(token, filter).Any();
        }


    }


}
