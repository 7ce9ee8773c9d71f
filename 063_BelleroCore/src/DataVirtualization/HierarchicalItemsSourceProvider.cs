using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.DataVirtualization
{
    /// <summary>
    /// The rows of a grid whose rows hold rows below them (the members of a structure, the elements of an array): a row
    /// shows when it is a top row (no parent, or a parent that the grid does not show as a row) or when the row above
    /// it shows and is expanded. Count and pages are those of the rows that show.
    /// </summary>
    public class HierarchicalItemsSourceProvider<T, TService> : ItemsSourceProvider<T, TService>
        where T : class
        where TService : class, IServiceBase
    {
        private readonly HashSet<Guid> _expandedIds = new HashSet<Guid>();
        private readonly HashSet<Guid> _expandedWithChildrenIds = new HashSet<Guid>();

        public HierarchicalItemsSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<T, GridViewItem> createItem, bool showValidationErrors = false)
            : base(storeInfo, serviceClientFactory, appEnvService, createItem, showValidationErrors)
        {
        }

        /// <summary>A source of the rows of one screen's service (<paramref name="screenId"/>; null: the store's).</summary>
        public HierarchicalItemsSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<T, GridViewItem> createItem, bool showValidationErrors, Guid? screenId)
            : this(storeInfo, serviceClientFactory, appEnvService, createItem, showValidationErrors)
        {
            ScreenId = screenId;
        }

        /// <summary>The parents whose children count as top rows (the folder the grid shows).</summary>
        public ICollection<Guid> InvisibleParentIds { get; set; } = Array.Empty<Guid>();

        /// <summary>The rows that show the rows below them.</summary>
        public IReadOnlyCollection<Guid> ExpandedIds => _expandedIds;

        /// <summary>The row of <paramref name="id"/> shows its children after the next refresh.</summary>
        public void AddItemToExpand(Guid id) => _expandedIds.Add(id);

        /// <summary>
        /// Expands the rows of <paramref name="ids"/> (after collapsing all, when <paramref name="clearExisting"/>; with every row below
        /// them, when <paramref name="markChildrenExpanded"/>), reads the rows again and runs <paramref name="postAction"/>.
        /// </summary>
        public void MarkItemsExpanded(IEnumerable<Guid> ids, Action postAction, bool clearExisting = false, bool refresh = true, bool markChildrenExpanded = false)
        {
            if (clearExisting)
            {
                _expandedIds.Clear();
                _expandedWithChildrenIds.Clear();
            }

            foreach (var id in ids ?? Enumerable.Empty<Guid>())
            {
                _expandedIds.Add(id);
                if (markChildrenExpanded)
                {
                    _expandedWithChildrenIds.Add(id);
                }
            }

            if (refresh)
            {
                RequestRefresh(postAction);
            }
            else
            {
                postAction?.Invoke();
            }
        }

        /// <summary>Collapses every row, reads the rows again and runs <paramref name="postAction"/>.</summary>
        public void MarkAllItemsCollapsed(Action postAction = null)
        {
            _expandedIds.Clear();
            _expandedWithChildrenIds.Clear();
            RequestRefresh(postAction);
        }

        protected override async Task<int> GetCountOverrideAsync(PageFilters filters) =>
            (await GetVisibleRowsAsync(new PageRequest(0, -1, SortDescriptions.ToList(), filters), CancellationToken.None).ConfigureAwait(true)).Count;

        protected override async Task<IList> GetItemsOverrideAsync(PageRequest pageRequest, CancellationToken cancellationToken = default)
        {
            var rows = await GetVisibleRowsAsync(new PageRequest(0, -1, pageRequest.SortDescriptions, pageRequest.Filters), cancellationToken).ConfigureAwait(true);
            return rows.Skip(pageRequest.Offset).Take(pageRequest.PageSize < 0 ? rows.Count : pageRequest.PageSize).ToList();
        }

        /// <summary>The rows of every object that passes the filters, each child right below its parent, when that shows and is expanded.</summary>
        private async Task<List<GridViewItem>> GetVisibleRowsAsync(PageRequest request, CancellationToken cancellationToken)
        {
            var rows = (await base.GetItemsOverrideAsync(request, cancellationToken).ConfigureAwait(true)).Cast<GridViewItem>().ToList();
            var ids = new HashSet<Guid>(rows.Select(r => r.UniqueId));
            var children = rows.OfType<IHierarchicalRow>().Where(r => r.ParentId.HasValue && ids.Contains(r.ParentId.Value) && !InvisibleParentIds.Contains(r.ParentId.Value))
                .ToLookup(r => r.ParentId.Value);
            var visible = new List<GridViewItem>();
            foreach (var row in rows.Where(r => !(r is IHierarchicalRow h) || !h.ParentId.HasValue || !ids.Contains(h.ParentId.Value) || InvisibleParentIds.Contains(h.ParentId.Value)))
            {
                AddWithChildren(row, children, visible, false);
            }

            return visible;
        }

        private void AddWithChildren(GridViewItem row, ILookup<Guid, IHierarchicalRow> children, List<GridViewItem> visible, bool expandedAbove)
        {
            visible.Add(row);
            if (expandedAbove || _expandedIds.Contains(row.UniqueId))
            {
                foreach (var child in children[row.UniqueId].OfType<GridViewItem>())
                {
                    AddWithChildren(child, children, visible, expandedAbove || _expandedWithChildrenIds.Contains(row.UniqueId));
                }
            }
        }

        /// <summary>Expands the row of <paramref name="id"/>, as <see cref="MarkItemsExpanded"/> does.</summary>
        public void MarkItemExpanded(Guid id, Action postAction, bool clearExisting = false, bool refresh = true) =>
            MarkItemsExpanded(new[] { id }, postAction, clearExisting, refresh);
    }
}
