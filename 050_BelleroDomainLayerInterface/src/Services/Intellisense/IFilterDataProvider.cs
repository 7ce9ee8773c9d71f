/*
 * Declares a filter provider that is an enumerable of T, covariant in T, and raises collection
 * change notifications. Refresh takes text and returns a bool, and the other two methods map text
 * to a postfix or to resolved text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Bellero.DomainLayer.Interface.Services.Intellisense
{
    public interface IFilterDataProvider<out T> : IEnumerable<T>, INotifyCollectionChanged
    {
        string GetPostfix(string text);

        string GetResolvedText(string text);

        bool Refresh(string text);
    }
}
