/*
 * Offers a fixed property name, LogCount, as a filter suggestion following an alarm filter.
 * GetFilterItem matches names by prefix ignoring case. GetItem and HasItem return results only
 * when the preceding filter's cache is a string list whose first element is "Alarm".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Alarm
{
    class AlarmPropertyFilterItem : IFilterItem
    {
        private List<string> _cache = new List<string>();
        public AlarmPropertyFilterItem()
        {
            _cache.Add("LogCount");
        }
        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return _cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            return _cache.Where(x => x.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // The previous filter item decides eligibility: any other cache type or first element
            // yields an empty result.
            if (!(filter.GetCache() is List<string>))
            {
                return Enumerable.Empty<object>();
            }
            else if((filter.GetCache() as List<string>)?.First().Equals("Alarm") == false)
            {
                return Enumerable.Empty<object>();
            }

            // An empty or null token returns the whole list; otherwise only exact, case-sensitive
            // matches.
            if (!string.IsNullOrEmpty(token))
            {
                return _cache.Where(x => x.Equals(token, StringComparison.CurrentCulture)).ToList();
            }
            return _cache;
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return GetItem(token, filter).Any();
        }
    }
}
