/*
 * Serves language regions as filter candidates. The region list is fetched once in the constructor
 * and kept in a field that GetItem narrows in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Language;

namespace Bellero.DomainLayer.Services.Language
{
	internal class LanguageTableFilterItem : IFilterItem
	{
		public LanguageTableFilterItem(ILanguageService languageService)
		{
			_cache = languageService.GetLanguageRegions();
		}

		public IEnumerable<IFilterItem> NextItems { get; set; }

		public object GetCache()
		{
			return _cache;
		}

		public IEnumerable<string> GetFilterItem(string searchTerm)
		{
			// Matches the region name by prefix, case-insensitively under the current culture, so
			// "en" matches "English".
			return this._cache.Where(x => x.Name.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
		}

		public IEnumerable<object> GetItem(string token, IFilterItem filter)
		{
			if (!string.IsNullOrEmpty(token))
			{
				// Reassigns the cache, so later calls to any method, including HasItem, work only
				// on the narrowed set. A null or empty token keeps the cache as it is.
				this._cache = this._cache?.Where(x => x.Name.Equals(token, StringComparison.CurrentCultureIgnoreCase));
			}
			return this._cache ?? Enumerable.Empty<object>();
		}

		public bool HasItem(string token, IFilterItem filter)
		{
			return this.GetItem(token, filter).Any();
		}

		private IEnumerable<ILanguageRegion> _cache = null;
	}
}
