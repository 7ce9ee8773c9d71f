/*
 * BaseFilterDataProvider holds the state shared by completion providers: the current suggestions
 * in CurrentItem, which enumeration yields directly, plus the filter term, the default service and
 * a StringHelper. Subclasses implement Refresh to turn typed text into tokens and a term, call
 * FindChild, store the result and raise a collection Reset. FilterDataProvider does this for one
 * service with the default count of 15. It passes the last token as the term without removing it
 * from the tokens, and lets IgnoreKeywords adjust the list.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;

namespace Bellero.DomainLayer.Services.Intellisense
{
    public abstract class BaseFilterDataProvider : IFilterDataProvider<string>
    {
        public virtual int Count { get; set; } = 15;

        protected StringHelper Helper = new StringHelper();

        /// <summary>
        /// A single instance per provider, returned for every empty search, so callers receive the
        /// same object each time.
        /// </summary>
        public ISearchResult Empty = new SearchResult(new List<string>(), false);

        protected BaseFilterDataProvider()
        {
            CurrentItem = new List<string>();
            UpdateTextChange = true;
        }

        public bool UpdateTextChange { get; set; }

        protected string FilterTxt { get; set; }

        protected IEnumerable<string> CurrentItem { get; set; }
        protected IServiceWrapper DefaultService { get; set; }

        /// <summary>
        /// Enumeration reflects only the last Refresh. CurrentItem is replaced there, not mutated,
        /// so an enumerator already running keeps the earlier sequence.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return CurrentItem.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return CurrentItem.GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public string GetResolvedText(string text)
        {
            return Helper.GetResolvedText(text);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        protected void OnCollectionReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual ISearchResult FindChild(List<string> tokens, string searchTerm)
        {
            // A leading keyword token leaves nothing to complete. With neither tokens nor a term,
            // no query is made, so an empty box never lists the whole service.
            if (tokens.Any() && Helper.IsKeyword(tokens.FirstOrDefault()))
            {
                return Empty;
            }

            if (!tokens.Any() && string.IsNullOrEmpty(searchTerm))
            {
                return Empty;
            }

            // Count is virtual, so a subclass override changes the number requested here.
            return DefaultService.GetItem(tokens, searchTerm, Count);
        }

        public abstract string GetPostfix(string text);

        public abstract bool Refresh(string text);
    }

    public class FilterDataProvider : BaseFilterDataProvider
    {
        public FilterDataProvider(IServiceWrapper service)
        {
            DefaultService = service;
            // The base constructor sets UpdateTextChange to true; this provider turns it off.
            UpdateTextChange = false;
        }

        public override string GetPostfix(string text)
        {
            return text;
        }

        public override bool Refresh(string text)
        {
            FilterTxt = string.Empty;
            var searchText = Helper.GetSearchText(text);
            // With more than one token and a blank first one, Refresh returns false at once,
            // leaving CurrentItem unchanged and raising no event.
            if (searchText.Count > 1 && string.IsNullOrWhiteSpace(searchText.FirstOrDefault()))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(text) && !Helper.IsLastTokenKeyword(searchText))
            {
                FilterTxt = searchText.LastOrDefault();
            }

            // IgnoreKeywords receives both the full token list and the term, since the term was
            // not removed from the list first.
            searchText = Helper.IgnoreKeywords(searchText, FilterTxt);
            var child = FindChild(searchText, FilterTxt);
            CurrentItem = child?.Data ?? new List<string>();
            OnCollectionReset();
            return child?.HasMore ?? false;
        }
    }
}
