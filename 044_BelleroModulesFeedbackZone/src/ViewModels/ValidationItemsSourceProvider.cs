using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Domain.Core.Common;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    /// <summary>
    /// The rows of the feedback zone: the validation findings that pass the search text and the level filters, read from
    /// the validation data source. A refresh reads the count and the rows again and then runs the caller's callback.
    /// </summary>
    public class ValidationItemsSourceProvider : BindableBase
    {
        private readonly IPagedDataProviderService _service;
        private int _count;

        public ValidationItemsSourceProvider(IPagedDataProviderService service)
        {
            _service = service ?? throw new ArgumentNullException(nameof(service));
        }

        public PageFilters PageFilters { get; } = new PageFilters();

        public string SearchText
        {
            get => PageFilters.SearchText;
            set
            {
                PageFilters.SearchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>The rows read by the last refresh.</summary>
        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public int Count
        {
            get => _count;
            private set => SetProperty(ref _count, value);
        }

        public void AddAdditionalFilter(PageFilterItem filterItem) => PageFilters.Add(filterItem ?? throw new ArgumentNullException(nameof(filterItem)));

        public void ClearAdditionalFilters() => PageFilters.Clear();

        /// <summary>Reads the count and the rows again; then runs <paramref name="callback"/>.</summary>
        public async void RequestRefresh(Action callback = null, bool deferInvoke = false)
        {
            await RefreshAsync().ConfigureAwait(true);
            callback?.Invoke();
        }

        public async Task RefreshAsync()
        {
            var filters = new PageFilters(PageFilters) { SearchText = PageFilters.SearchText, UseWildCharSearchByDefault = PageFilters.UseWildCharSearchByDefault };
            var count = await _service.GetCountAsync(filters).ConfigureAwait(true);
            var rows = await _service.GetItemsAsync(new PageRequest(0, count, new List<KeyValuePair<string, ListSortDirection>>(), filters)).ConfigureAwait(true);
            Items.Clear();
            rows.Cast<object>().ToList().ForEach(Items.Add);
            Count = count;
        }
    }
}
