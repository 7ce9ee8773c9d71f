using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.TabManagement;
using Domain.Core.Common;

namespace Bellero.Core.DataVirtualization
{
    /// <summary>
    /// The rows of an editor's grid, read page by page from the domain service of the store: the objects of type
    /// <typeparamref name="T"/> that pass the search text and the filters, in the grid's sort order, each as the row that
    /// the editor creates for it. A refresh reads the count and the rows again and then runs the caller's callback.
    /// </summary>
    public class ItemsSourceProvider<T, TService> : BindableBase
        where T : class
        where TService : class, IServiceBase
    {
        private readonly IServiceClientFactory _serviceClientFactory;
        private readonly Func<T, GridViewItem> _createItem;
        private int _count;

        public ItemsSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<T, GridViewItem> createItem, bool showValidationErrors = false)
        {
            StoreInfo = storeInfo;
            _serviceClientFactory = serviceClientFactory ?? throw new ArgumentNullException(nameof(serviceClientFactory));
            AppEnvService = appEnvService;
            _createItem = createItem ?? throw new ArgumentNullException(nameof(createItem));
            ShowValidationErrors = showValidationErrors;
        }

        public StoreInfo StoreInfo { get; set; }

        protected IAppEnvService AppEnvService { get; }

        /// <summary>Whether the rows show the validation errors of their objects.</summary>
        public bool ShowValidationErrors { get; }

        /// <summary>The service of the store, asked for on each read so that it is always the store's current one.</summary>
        protected TService Service => ScreenId.HasValue ? _serviceClientFactory.GetInstance<TService>(StoreInfo, ScreenId.Value) : _serviceClientFactory.GetInstance<TService>(StoreInfo);

        /// <summary>How many rows a page holds.</summary>
        public int PageSize { get; set; } = 200;

        /// <summary>The search text and the filters the editor added.</summary>
        public PageFilters PageFilters { get; } = new PageFilters();

        public IList<KeyValuePair<string, ListSortDirection>> SortDescriptions { get; } = new List<KeyValuePair<string, ListSortDirection>>();

        public string SearchText
        {
            get => PageFilters.SearchText;
            set
            {
                PageFilters.SearchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>An object passes when it passes one filter instead of all.</summary>
        public bool UseOr
        {
            get => PageFilters.UseOr;
            set => PageFilters.UseOr = value;
        }

        /// <summary>The rows read by the last refresh.</summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        /// <summary>How many rows the filters leave.</summary>
        public int Count
        {
            get => _count;
            private set => SetProperty(ref _count, value);
        }

        public void AddAdditionalFilter(PageFilterItem filterItem) => PageFilters.Add(filterItem ?? throw new ArgumentNullException(nameof(filterItem)));

        /// <summary>Drops the filters of the property.</summary>
        public void RemoveAdditionalFilter(string propertyName) => PageFilters.RemoveAll(f => f.PropertyName == propertyName);

        public void ClearAdditionalFilters() => PageFilters.Clear();

        /// <summary>Adds the filter of <paramref name="propertyName"/> on <paramref name="values"/>.</summary>
        public void AddAdditionalFilter(string propertyName, IEnumerable values, FilterConditionType conditionType) =>
            AddAdditionalFilter(new PageFilterItem(propertyName, values, conditionType));

        /// <summary>The request for all rows that pass the filters, in the grid's sort order.</summary>
        public PageRequest GetPageRequest() => new PageRequest(0, Math.Max(Count, PageSize), SortDescriptions.ToList(), GetPageFilters());

        public Task<int> GetCountAsync(PageFilters filters) => GetCountOverrideAsync(filters);

        /// <summary>The row of the object; null when the filters leave it out.</summary>
        public Task<int?> GetIndexByIdAsync(Guid id) => Service.GetIndexByIdAsync<T>(GetPageRequest(), id);

        /// <summary>The rows of one page.</summary>
        public Task<IList> GetItemsAsync(PageRequest pageRequest, CancellationToken cancellationToken = default) => GetItemsOverrideAsync(pageRequest, cancellationToken);

        /// <summary>The values that a column's filter offers.</summary>
        public Task<ICollection<object>> GetPropertyValuesAsync(string property, CancellationToken cancellationToken = default) =>
            GetPropertyValuesOverrideAsync(GetPageFilters(), property, cancellationToken);

        /// <summary>Reads the count and the rows again; then runs <paramref name="postAction"/>.</summary>
        public async void RequestRefresh(Action postAction = null, bool deferInvoke = false)
        {
            await RefreshAsync().ConfigureAwait(true);
            postAction?.Invoke();
        }

        /// <summary>Reads the count and every page of rows.</summary>
        public async Task RefreshAsync(CancellationToken cancellationToken = default)
        {
            var filters = GetPageFilters();
            var count = await GetCountOverrideAsync(filters).ConfigureAwait(true);
            var items = new List<object>();
            for (var offset = 0; offset < count; offset += PageSize)
            {
                var page = await GetItemsOverrideAsync(new PageRequest(offset, PageSize, SortDescriptions.ToList(), filters), cancellationToken).ConfigureAwait(true);
                if (page.Count == 0)
                {
                    break;
                }

                items.AddRange(page.Cast<object>());
            }

            Items.Clear();
            items.ForEach(Items.Add);
            Count = count;
        }

        private PageFilters GetPageFilters()
        {
            var filters = GetPageFiltersOverride();
            return filters as PageFilters ?? new PageFilters(filters)
            {
                SearchText = PageFilters.SearchText,
                IncludeChildrenFor = PageFilters.IncludeChildrenFor,
                UseOr = PageFilters.UseOr,
                UseWildCharSearchByDefault = PageFilters.UseWildCharSearchByDefault
            };
        }

        protected virtual IEnumerable<PageFilterItem> GetPageFiltersOverride() => PageFilters;

        protected virtual Task<int> GetCountOverrideAsync(PageFilters filters) =>
            HasRequiredParentFilter(filters) ? Service.GetCountForPagingAsync<T>(filters) : Task.FromResult(0);

        protected virtual async Task<IList> GetItemsOverrideAsync(PageRequest pageRequest, CancellationToken cancellationToken = default)
        {
            if (!HasRequiredParentFilter(pageRequest.Filters))
            {
                return new List<object>();
            }

            var models = await Service.GetItemsForPagingAsync<T>(pageRequest, cancellationToken).ConfigureAwait(true);
            return models.Select(_createItem).ToList();
        }

        protected virtual async Task<ICollection<object>> GetPropertyValuesOverrideAsync(PageFilters filters, string property, CancellationToken cancellationToken = default) =>
            await Service.GetPropertyValuesAsync<T>(property, filters, cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);

        /// <summary>A source that also names whether deleted objects are shown and the project whose objects it reads (null: every project).</summary>
        public ItemsSourceProvider(StoreInfo storeInfo, IServiceClientFactory serviceClientFactory, IAppEnvService appEnvService, Func<T, GridViewItem> createItem, bool showDeleted, Guid? projectId)
            : this(storeInfo, serviceClientFactory, appEnvService, createItem)
        {
            ShowDeleted = showDeleted;
            ProjectId = projectId;
        }

        public bool ShowDeleted { get; }

        public Guid? ProjectId { get; }

        /// <summary>Reads the count and the rows again; this source keeps no page cache, so every refresh reads the service.</summary>
        public void RequestRefresh(bool forceQueryServer) => RequestRefresh();

        /// <summary>Whether rows are read only under a filter on their parent (the editor adds it): without one the grid stays empty.</summary>
        public bool IsParentFilterRequired { get; set; }

        private bool HasRequiredParentFilter(PageFilters filters) => !IsParentFilterRequired || filters?.Count > 0;

        /// <summary>The screen whose service (its local variables, for instance) the rows are read from; null for the store's own.</summary>
        public Guid? ScreenId { get; protected set; }
    }
}
