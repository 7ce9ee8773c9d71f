using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Models
{
    public class SearchItems
    {
        internal string _searchKey;
        internal bool CaseSensitive;
        internal SearchType _searchType = SearchType.OR;

        public SearchItems(ISearchParams searchItem)
        {
            if (searchItem != null)
            {
                _searchKey = searchItem.SearchKey;
                _searchType = searchItem.SearchType;
            }
        }

        public bool HasSearchKey
        {
            get { return !string.IsNullOrEmpty(_searchKey); }
        }

        /// <summary>
        /// Contains needs a non-blank key and looks for it as one substring. Exact only passes when the
        /// whole string equals the key. Otherwise the key is split on single spaces and each word
        /// is tested on its own.
        /// </summary>
        public bool DoesStringMatch(string searchString)
        {
            if (_searchType == SearchType.Contains)
            {
                if (string.IsNullOrWhiteSpace(_searchKey))
                {
                    return false;
                }
                return searchString.IndexOf(_searchKey, CaseSensitive ? System.StringComparison.CurrentCulture : System.StringComparison.CurrentCultureIgnoreCase) >= 0;
            }

            if (_searchType == SearchType.ExactMatch)
            {
                // Equal length together with containment means the key covers the whole string, so
                // "abc" matches "ABC" but not "abcd" unless CaseSensitive is set.
                if (searchString.Length != this._searchKey.Length)
                {
                    return false;
                }
                return searchString.IndexOf(_searchKey, CaseSensitive ? System.StringComparison.CurrentCulture : System.StringComparison.CurrentCultureIgnoreCase) >= 0;
            }

            // Splitting on single spaces turns two spaces in a row into an empty word, and an
            // empty word is found in every string.
            foreach (string source in this._searchKey.Split(new char[1] { ' ' }))
            {
                var containsCurrentSearchItem = searchString.IndexOf(source, CaseSensitive ? System.StringComparison.CurrentCulture : System.StringComparison.CurrentCultureIgnoreCase) >= 0;
                if (containsCurrentSearchItem && _searchType == SearchType.OR)
                {
                    return true;
                }
                if (!containsCurrentSearchItem && _searchType == SearchType.AND)
                {
                    return false;
                }
            }

            // Reached only when no word returned early. For AND that means every word was found,
            // and for OR it means none was.
            return _searchType == SearchType.AND;
        }

    }
}
