/*
 * Serves a grid's paged reads from any domain service by loading every object of the type, then
 * filtering, sorting and cutting in memory. Each read goes through GetFilteredAsync, which applies
 * Matches to each object and orders by the sort descriptions. The count, page, id, index and value
 * reads then work on that list, so they agree on row positions while the store is unchanged
 * between calls. GetPropertyValue reads properties for both the filters and the sort keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Shared.Extensions;
using Bellero.Shared.Helpers;
using Domain.Core.PropertySystem;

namespace Domain.Core.Common
{
    /// <summary>
    /// The paged reads of a domain service that the editors' grids make: the objects of one kind filtered by a page's
    /// filters, sorted by its sort descriptions (else in the store's order), and cut to its rows.
    /// </summary>
    public static class PagingExtensions
    {
        /// <summary>How many objects pass the filters.</summary>
        public static async Task<int> GetCountForPagingAsync<T>(this IServiceBase service, PageFilters filters, CancellationToken cancellationToken = default) where T : class =>
            (await GetFilteredAsync<T>(service, filters, null, cancellationToken).ConfigureAwait(false)).Count;

        /// <summary>The objects of the page.</summary>
        public static async Task<IList<T>> GetItemsForPagingAsync<T>(this IServiceBase service, PageRequest pageRequest, CancellationToken cancellationToken = default) where T : class
        {
            if (pageRequest == null) throw new ArgumentNullException(nameof(pageRequest));
            var all = await GetFilteredAsync<T>(service, pageRequest.Filters, pageRequest.SortDescriptions, cancellationToken).ConfigureAwait(false);
            // A negative page size takes every row from the offset on; for example, 25 objects
            // with offset 20 and size 10 give the last 5.
            return all.Skip(pageRequest.Offset).Take(pageRequest.PageSize < 0 ? all.Count : pageRequest.PageSize).ToList();
        }

        /// <summary>
        /// The ids of the rows in <paramref name="ranges"/> of the filtered, sorted list; with <paramref name="includeChildren"/> also
        /// the objects below them (whose <see cref="PropertyObject.ParentIds"/> name one of them).
        /// </summary>
        public static async Task<IList<Guid>> GetIdsByRangeAsync<T>(this IServiceBase service, PageRequest pageRequest, RangeCollection ranges, bool includeChildren = false, CancellationToken cancellationToken = default) where T : class
        {
            if (pageRequest == null) throw new ArgumentNullException(nameof(pageRequest));
            var all = await GetFilteredAsync<T>(service, pageRequest.Filters, pageRequest.SortDescriptions, cancellationToken).ConfigureAwait(false);
            var ids = new List<Guid>();
            foreach (var range in ranges ?? new RangeCollection())
            {
                // Ranges past the end are cut to the list, so a range 2..4 over 3 rows yields only
                // row 2. An id seen in an earlier range is not added again, and rows that are not
                // property objects give no id.
                for (var index = range.StartIndex; index <= range.EndIndex && index < all.Count; index++)
                {
                    if (all[index] is PropertyObject propertyObject && !ids.Contains(propertyObject.UniqueId))
                    {
                        ids.Add(propertyObject.UniqueId);
                    }
                }
            }

            if (includeChildren && ids.Count > 0)
            {
                // Children are looked for among all objects of the type, not only those that pass
                // the filters.
                var children = await service.GetByFilterAsync<T>(null, null, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);
                // The candidates are listed with ToList before AddRange, so only direct children
                // of the selected rows are added, not their children in turn.
                ids.AddRange(children.OfType<PropertyObject>().Where(c => !ids.Contains(c.UniqueId) && c.ParentIds.Any(ids.Contains)).Select(c => c.UniqueId).ToList());
            }

            return ids;
        }

        /// <summary>The row of the object in the filtered, sorted list; null when the filters leave it out.</summary>
        public static async Task<int?> GetIndexByIdAsync<T>(this IServiceBase service, PageRequest pageRequest, Guid id, CancellationToken cancellationToken = default) where T : class
        {
            if (pageRequest == null) throw new ArgumentNullException(nameof(pageRequest));
            var all = await GetFilteredAsync<T>(service, pageRequest.Filters, pageRequest.SortDescriptions, cancellationToken).ConfigureAwait(false);
            // A row that is not a property object never matches, because its id compares as null.
            var index = all.FindIndex(o => (o as PropertyObject)?.UniqueId == id);
            return index < 0 ? null : index;
        }

        /// <summary>The distinct values of <paramref name="property"/> among the objects that pass the filters (a column's filter choices).</summary>
        public static async IAsyncEnumerable<object> GetPropertyValuesAsync<T>(this IServiceBase service, string property, PageFilters filters, [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default) where T : class
        {
            var all = await GetFilteredAsync<T>(service, filters, null, cancellationToken).ConfigureAwait(false);
            // Null values are dropped and duplicates are removed by the values' own equality.
            foreach (var value in all.Select(o => GetPropertyValue(o, property)).Where(v => v != null).Distinct())
            {
                yield return value;
            }
        }

        /// <summary>Whether <paramref name="item"/> passes <paramref name="filters"/> (its search text and its filter items).</summary>
        public static bool Matches(object item, PageFilters filters)
        {
            if (filters == null)
            {
                return true;
            }

            // The search text is checked before the filter items and must pass even with UseOr,
            // which only joins the items.
            if (!string.IsNullOrEmpty(filters.SearchText))
            {
                var pattern = filters.UseWildCharSearchByDefault ? filters.SearchText.ToWildCharFilterString() : filters.SearchText;
                if (!(GetPropertyValue(item, nameof(PropertyObject.Name)) as string).MatchesWildCharFilter(pattern))
                {
                    return false;
                }
            }

            if (filters.Count == 0)
            {
                return true;
            }

            return filters.UseOr ? filters.Any(f => Matches(item, f)) : filters.All(f => Matches(item, f));
        }

        private static bool Matches(object item, PageFilterItem filter)
        {
            var value = GetPropertyValue(item, filter.PropertyName);
            // A collection-valued property (other than a string) is matched element by element; a
            // single value acts as a one-element list.
            var values = value is IEnumerable enumerable && !(value is string) ? enumerable.Cast<object>().ToList() : new List<object> { value };
            switch (filter.ConditionType)
            {
                // These pass when no filter value equals any element, so values {A, B} against a
                // property holding B fail.
                case FilterConditionType.NotIn:
                case FilterConditionType.NOT_IN:
                    return !filter.Values.Any(f => values.Any(v => AreEqual(v, f, filter.IgnoreCase)));
                // Each filter value must be among the elements: {A, B} passes a property holding
                // A, B and C, but not one holding only A.
                case FilterConditionType.ContainsAnyAnd:
                    return filter.Values.All(f => values.Any(v => AreEqual(v, f, filter.IgnoreCase)));
                // Every other condition (In, Equal, Like, Contains and the rest) passes when any
                // filter value equals any element, so an empty value list rejects every object,
                // while NotIn and ContainsAnyAnd accept it.
                default:
                    return filter.Values.Any(f => values.Any(v => AreEqual(v, f, filter.IgnoreCase)));
            }
        }

        /// <summary>A text filter value with wildcards is a pattern; other values compare by their invariant text.</summary>
        private static bool AreEqual(object value, object filterValue, bool ignoreCase)
        {
            // A filter text with * or ? is matched as a pattern against the value's text;
            // IgnoreCase applies only to the plain comparison below.
            if (filterValue is string pattern && pattern.IndexOfAny(new[] { '*', '?' }) >= 0)
            {
                return PrimitiveValueConverter.ConvertToString(value).MatchesWildCharFilter(pattern, true);
            }

            // Both sides compare as the text PrimitiveValueConverter gives, so values of different
            // types still match when their texts agree.
            return string.Equals(PrimitiveValueConverter.ConvertToString(value), PrimitiveValueConverter.ConvertToString(filterValue),
                ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>The value of a property by its dotted name; <c>[key]</c> reads the entry of a dictionary property with that key.</summary>
        public static object GetPropertyValue(object item, string propertyName)
        {
            if (item == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            // A bracketed name reads a dictionary entry: for "[Unit]" the key text Unit is looked
            // up, ignoring case, in each dictionary the object's properties hold.
            if (propertyName.StartsWith("[", StringComparison.Ordinal) && propertyName.EndsWith("]", StringComparison.Ordinal))
            {
                var key = propertyName.Substring(1, propertyName.Length - 2);
                // Only readable, non-indexed properties typed as an interface or a dictionary are
                // tried, in the order reflection lists them; the first matching entry wins.
                foreach (var property in item.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && (p.PropertyType.IsInterface || typeof(IDictionary).IsAssignableFrom(p.PropertyType))))
                {
                    if (property.GetValue(item) is IDictionary dictionary)
                    {
                        foreach (DictionaryEntry entry in dictionary)
                        {
                            if (string.Equals(PrimitiveValueConverter.ConvertToString(entry.Key), key, StringComparison.OrdinalIgnoreCase))
                            {
                                return entry.Value;
                            }
                        }
                    }
                }

                return null;
            }

            object current = item;
            // Each dotted segment is read from the value of the one before; for "Parent.Name", a
            // null Parent ends the walk with null.
            foreach (var name in propertyName.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }

                current = ClrPropertyAccessor.CreateAccessor(current.GetType()).GetValue(current, name, false);
            }

            return current;
        }

        private static async Task<List<T>> GetFilteredAsync<T>(IServiceBase service, PageFilters filters, IList<KeyValuePair<string, ListSortDirection>> sortDescriptions, CancellationToken cancellationToken) where T : class
        {
            if (service == null) throw new ArgumentNullException(nameof(service));
            // The whole type is loaded with no store-side filter, so every call here reads all
            // objects of T.
            var all = await service.GetByFilterAsync<T>(null, null, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(false);
            IEnumerable<T> result = all.Where(o => Matches(o, filters));
            IOrderedEnumerable<T> ordered = null;
            foreach (var sort in sortDescriptions ?? new List<KeyValuePair<string, ListSortDirection>>())
            {
                // Sort keys are texts, so numbers order as strings and 10 comes before 9. Each
                // loop pass has its own sort variable, so each key keeps its own property although
                // sorting runs later.
                Func<T, string> key = o => PrimitiveValueConverter.ConvertToString(GetPropertyValue(o, sort.Key));
                var descending = sort.Value == ListSortDirection.Descending;
                // The first description sets the order and later ones only break its ties; with
                // none, ordered stays null and the store's order is kept.
                ordered = ordered == null
                    ? (descending ? result.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase) : result.OrderBy(key, StringComparer.CurrentCultureIgnoreCase))
                    : (descending ? ordered.ThenByDescending(key, StringComparer.CurrentCultureIgnoreCase) : ordered.ThenBy(key, StringComparer.CurrentCultureIgnoreCase));
            }

            return (ordered ?? result).ToList();
        }

        /// <summary>The object at <paramref name="index"/> of the filtered, sorted list; null past its end.</summary>
        public static async Task<T> GetByIndexAsync<T>(this IServiceBase service, PageRequest pageRequest, int index, CancellationToken cancellationToken = default) where T : class
        {
            if (pageRequest == null) throw new ArgumentNullException(nameof(pageRequest));
            var all = await GetFilteredAsync<T>(service, pageRequest.Filters, pageRequest.SortDescriptions, cancellationToken).ConfigureAwait(false);
            // A negative index or one past the end gives null rather than an exception.
            return index >= 0 && index < all.Count ? all[index] : null;
        }
    }
}
