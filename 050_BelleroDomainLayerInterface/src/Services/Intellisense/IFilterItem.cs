/*
 * Declares a filter item that can point to further items through NextItems and answers lookups by
 * search term or token. GetItem and HasItem take another filter item along with the token.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Intellisense
{
    public interface IFilterItem
    {
        IEnumerable<IFilterItem> NextItems { get; set; }

        object GetCache();

        IEnumerable<string> GetFilterItem(string searchTerm);

        IEnumerable<object> GetItem(string token, IFilterItem filter);

        bool HasItem(string token, IFilterItem filter);
    }
}
