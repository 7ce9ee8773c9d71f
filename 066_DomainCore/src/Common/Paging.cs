using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Core.Common
{
    /// <summary>The rows from <see cref="StartIndex"/> to <see cref="EndIndex"/> (both counted) of a paged list.</summary>
    public readonly struct Range
    {
        public Range(int startIndex, int endIndex)
        {
            StartIndex = Math.Min(startIndex, endIndex);
            EndIndex = Math.Max(startIndex, endIndex);
        }

        public int StartIndex { get; }

        public int EndIndex { get; }
    }

    /// <summary>Several row ranges of a paged list, as a grid's selection gives them.</summary>
    public class RangeCollection : List<Range>
    {
        public RangeCollection()
        {
        }

        public RangeCollection(IEnumerable<Range> ranges)
            : base(ranges)
        {
        }
    }

    /// <summary>How a filter compares an object's property with the filter's values.</summary>
    public enum FilterConditionType
    {
        /// <summary>The value is one of the values.</summary>
        In,
        NotIn,
        NOT_IN,
        Equal,
        Equals,
        Equal_to,
        One,
        Any,
        /// <summary>The text matches one of the patterns (<c>*</c> any text, <c>?</c> one character).</summary>
        Like,
        Contains,
        /// <summary>The text matches every pattern.</summary>
        ContainsAnyAnd
    }

    /// <summary>One filter of a paged list: the property (a name, or <c>[key]</c> for an entry of a dictionary property) and its values.</summary>
    public class PageFilterItem
    {
        public PageFilterItem(string propertyName, IEnumerable values, FilterConditionType conditionType = FilterConditionType.In, bool ignoreCase = false)
        {
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            Values = values?.Cast<object>().ToList() ?? new List<object>();
            ConditionType = conditionType;
            IgnoreCase = ignoreCase;
        }

        public string PropertyName { get; }

        public IList<object> Values { get; }

        public FilterConditionType ConditionType { get; }

        public bool IgnoreCase { get; }
    }

    /// <summary>The filters of a paged list, with its search text; an object passes all filters, or one with <see cref="UseOr"/>.</summary>
    public class PageFilters : List<PageFilterItem>
    {
        public PageFilters()
        {
        }

        public PageFilters(IEnumerable<PageFilterItem> items)
            : base(items ?? Enumerable.Empty<PageFilterItem>())
        {
        }

        /// <summary>Text an object's name must hold; null or empty for all.</summary>
        public string SearchText { get; set; }

        /// <summary>The parents whose children are listed below them; null for none.</summary>
        public IList<Guid> IncludeChildrenFor { get; set; }

        public bool UseOr { get; set; }

        /// <summary>The search text matches anywhere in the name unless it holds its own wildcards.</summary>
        public bool UseWildCharSearchByDefault { get; set; } = true;
    }

    /// <summary>One page of a filtered, sorted list: its first row and its number of rows.</summary>
    public class PageRequest
    {
        public PageRequest(int offset, int pageSize, IList<KeyValuePair<string, ListSortDirection>> sortDescriptions, IEnumerable<PageFilterItem> filters)
        {
            Offset = Math.Max(0, offset);
            PageSize = pageSize;
            SortDescriptions = sortDescriptions ?? new List<KeyValuePair<string, ListSortDirection>>();
            Filters = filters as PageFilters ?? new PageFilters(filters);
        }

        public int Offset { get; }

        public int PageSize { get; }

        public IList<KeyValuePair<string, ListSortDirection>> SortDescriptions { get; }

        public PageFilters Filters { get; }
    }
}
