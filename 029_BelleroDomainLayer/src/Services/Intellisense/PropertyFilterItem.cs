/*
 * Suggests property names for the object or property list held by the preceding filter step, then
 * narrows them to a typed name. When that property holds a nested collection, it switches to the
 * children and installs a fresh PropertyFilterItem as the next step. Dotted paths can then descend
 * one level per token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Intellisense
{
    internal class PropertyFilterItem : IFilterItem
    {
        #region Fields

        private readonly FilterHelper _helper;
        private IEnumerable<IProperty> _cache;

        #endregion

        #region Constructors and Destructors

        public PropertyFilterItem() : this(new FilterHelper())
        {
        }

        public PropertyFilterItem(FilterHelper filterHelper)
        {
            _helper = filterHelper;
        }

        #endregion

        #region Properties

        public IEnumerable<IFilterItem> NextItems { get; set; }

        #endregion

        #region Public Methods

        public object GetCache()
        {
            return _cache;
        }

        public IEnumerable<string> GetFilterItem(string searchTerm)
        {
            // Matches the prefix ignoring case but leaves out an exact case-sensitive match. With
            // "Level" and "LevelMax", typing "Level" suggests only "LevelMax".
            return _cache == null
                ? new List<string>()
                : _cache.Where(x => x.Name.StartsWith(searchTerm, StringComparison.CurrentCultureIgnoreCase) && !x.Name.Equals(searchTerm)).Select(x => x.Name);
        }

        public IEnumerable<object> GetItem(string token, IFilterItem filter)
        {
            // For a sequence of IPropertyObject, only the first object is used. A sequence of
            // IProperty, such as the children left by an earlier PropertyFilterItem, is filtered
            // with no owning object. Any other cache returns empty and leaves _cache as it was.
            switch (filter.GetCache())
            {
                case IEnumerable<IPropertyObject> objects:
                    var propertyObject = objects.FirstOrDefault();
                    if (propertyObject == null)
                    {
                        return Enumerable.Empty<object>();
                    }

                    _cache = propertyObject.Properties.Where(x => _helper.CanShowProperty(propertyObject, x));
                    break;
                case IEnumerable<IProperty> cache:
                    _cache = cache.Where(x => _helper.CanShowProperty(null, x));
                    break;
                default:
                    return Enumerable.Empty<object>();
            }

            if (token != string.Empty)
            {
                // Exact, case-sensitive name match; ToList fixes the result so the checks below do
                // not run the query again.
                _cache = _cache.Where(x => x.Name.Equals(token, StringComparison.CurrentCulture)).ToList();

                if (_cache.Any())
                {
                    // Only the first match is inspected. NextItems is replaced here and never
                    // reset, so the new step stays in place on later calls.
                    if (_cache.First().Value is IPropertyCollectionCore childProperties)
                    {
                        _cache = childProperties;
                        this.NextItems = new List<IFilterItem> { new PropertyFilterItem(_helper) };
                    }
                }
            }

            return _cache ?? Enumerable.Empty<object>();
        }

        public bool HasItem(string token, IFilterItem filter)
        {
            return GetItem(token, filter).Any();
        }

        #endregion
    }
}
