/*
 * Holds a search's key text and its SearchType. The backing fields are internal, so code in the
 * same assembly can set them without going through the properties.
 */
using Bellero.DomainLayer.Interface;

namespace Bellero.Infrastructure.Search
{
    public class SearchParams : ISearchParams
    {
        internal string _searchKey;
        public string SearchKey
        {
            get
            {
                return this._searchKey;
            }
            set
            {
                this._searchKey = value;
            }
        }

        /// <summary>
        /// A search uses OR unless the type is set otherwise.
        /// </summary>
        internal SearchType _searchType = SearchType.OR;
        public SearchType SearchType
        {
            get
            {
                return this._searchType;
            }
            set
            {
                this._searchType = value;
            }
        }
    }
}
