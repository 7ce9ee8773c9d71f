using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Services.Target
{
    /// <summary>
    /// Offers the project's target for autocomplete, as the first step of a target expression; the
    /// property filter that follows it offers the target's properties.
    /// </summary>
    internal class TargetFilterItem : IFilterItem
    {
        private readonly ITargetService _targetService;
        /// <summary>
        /// Holds at most one item, the target, and is refilled by every GetItem call.
        /// </summary>
        private List<IPropertyObject> cache = new List<IPropertyObject>();

        public TargetFilterItem(ITargetService targetService)
        {
            _targetService = targetService;
        }

        public IEnumerable<IFilterItem> NextItems { get; set; }

        public object GetCache()
        {
            return cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // Works on the result of the last GetItem and is empty before the first call. This
            // match is a case-insensitive prefix; a null search term throws.
            return cache.Where(x => x.Name.StartsWith(searchTerm, System.StringComparison.CurrentCultureIgnoreCase)).Select(x => x.Name);
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            var target = _targetService.Target;
            cache = target == null ? new List<IPropertyObject>() : new List<IPropertyObject> { target };
            if (!string.IsNullOrEmpty(token))
            {
                // An exact, case-sensitive name match; an empty token keeps the target.
                cache = cache.Where(x => x.Name.Equals(token, System.StringComparison.CurrentCulture)).ToList();
            }

            return cache;
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            // Also refreshes the cache as a side effect.
            return GetItem(token, filter).Any();
        }
    }
}
