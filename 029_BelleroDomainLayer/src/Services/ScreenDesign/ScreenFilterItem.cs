using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// Class represent the filter item of IScreen type
    /// Holds the info to get the respective screen based on the the on input.
    /// </summary>
    internal class ScreenFilterItem : IFilterItem
    {
        private readonly IScreenService _screenService;

        /// <summary>
        /// Holds the result of the last GetItem call; it is null until the first call. The next
        /// filter in the chain reads it through GetCache.
        /// </summary>
        private IEnumerable<IScreen> _cache;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenFilterItem"/> class.
        /// </summary>
        /// <param name="screenService">IScreenService instance</param>
        public ScreenFilterItem(IScreenService screenService)
        {
            this._screenService = screenService;
        }

        /// <summary>
        /// Gets or sets the next items for the selected screen
        /// Ex. IScreen - BasicScreen.Content Updating the next item with content list, as we know current screen object.
        /// </summary>
        public IEnumerable<IFilterItem> NextItems { get; set; }

        /// <summary>
        /// Implemented based on Fluent builder pattern
        /// </summary>
        /// <returns>Screen cache</returns>
        public object GetCache()
        {
            return this._cache;
        }

        /// <summary>
        /// Gets the filter item based on seach term
        /// </summary>
        /// <param name="searchTerm">SearchTerm based on which items should be filtered</param>
        /// <returns>Filtered Items</returns>
        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            if (this._cache == null)
            {
                // Before GetItem has run, there is nothing to suggest.
                return new List<string>();
            }

            // Matching is by case-insensitive prefix. The query is lazy, so it reflects _cache as
            // it is when enumerated.
            return this._cache.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
        }

        /// <summary>
        /// Gets the filtered item
        /// </summary>
        /// <param name="token">Search term</param>
        /// <param name="filter">Filtered item to which needs the current item</param>
        /// <returns>Returns the Cache which will be sent to other filter item, based on Fluent builder pattern</returns>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // Only the currently selected screen is ever a candidate, so the cache holds at most
            // one screen.
            IScreen currentScreen = this._screenService.GetSelectedScreen();
            this._cache = new List<IScreen>();
            if (currentScreen != null)
            {
                this._cache = new List<IScreen> { currentScreen };
            }

            if (!string.IsNullOrEmpty(token))
            {
                // The token must equal the screen name exactly (ignoring case). The Where stays
                // lazy and is re-evaluated each time the result is enumerated.
                this._cache = this._cache.Where(x => string.Equals(x.Name, token, System.StringComparison.CurrentCultureIgnoreCase));
            }

            return this._cache;
        }

        /// <summary>
        /// Check if the filter item is exist
        /// </summary>
        /// <param name="token">Search term</param>
        /// <param name="filter">Filtered item to which needs the current item</param>
        /// <returns>True, if next filter item is Exist</returns>
        public bool HasItem(string token, IFilterItem filter)
        {
            // This runs GetItem, so checking for an item also replaces the cache.
            return this.GetItem(token, filter).Any();
        }
    }
}
