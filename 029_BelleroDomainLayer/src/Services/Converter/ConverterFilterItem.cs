/*
 * Supplies converter names for search and completion. It works on the converter list taken from
 * the converter service when the item is built.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Converter
{
    internal class ConverterFilterItem : IFilterItem
    {
        private IEnumerable<Interface.Models.Converter.IConverterData> cache;

        public ConverterFilterItem(IConverterService converterService)
        {
            cache = converterService.QueryProvider.GetAllConverters();
        }

        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // Matches by prefix, ignoring case under the current culture; for example "te" matches
            // "Temp" and "TEST".
            var cache = this.cache.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase));

            return cache?.Select(x => x.Name);
        }

        /// <summary>
        /// A non-empty token replaces the cache with the converters whose name equals it. That
        /// narrowing stays for later calls of GetCache, GetFilterItem, GetItem and HasItem.
        /// </summary>
        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            if (!string.IsNullOrEmpty(token))
            {
                this.cache = this.cache?.Where(x => x.Name.Equals(token, System.StringComparison.CurrentCultureIgnoreCase));
            }

            return cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return GetItem(token, filter).Any();
        }
    }
}
