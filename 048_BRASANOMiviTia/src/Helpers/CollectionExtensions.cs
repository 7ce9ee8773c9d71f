using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Interfaces;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Defines extension methods for IEnumerable<T> collection instances.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Executes an action for each item in an enumerable collection.
        /// </summary>
        /// <typeparam name="T">The type of the T.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="action">The action.</param>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (T item in collection)
            {
                action.Invoke(item);
            }
        }

        /// <summary>
        /// Indicates that the call to Skip should enumerate the collection if
        /// it is not a list.  The behaviour is the same as normal skip with
        /// the caveat that index retreival is used in place of enumeration for lists.
        /// </summary>
        /// <typeparam name="T">The type of the T.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="count">The count.</param>
        public static IEnumerable<T> SkipConsiderList<T>(this IEnumerable<T> collection, int count)
        {
            // IList input is read by index. Any other input falls back to Enumerable.Skip.
            var list = collection as IList<T>;
            if (list == null)
                return collection.Skip(count);
            else
                return SkipList<T>(list, count);
        }
        static IEnumerable<T> SkipList<T>(IList<T> list, int count)
        {
            // Count is re-read on every step, so items added to the list during enumeration are
            // included.
            for (int idx = count; idx < list.Count; idx++)
            {
                yield return list[idx];
            }
        }

        /// <summary>
        /// グラフィック系オブジェクトの連鎖を順に列挙する
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IEnumerable<IGraphicObjectViewModel> GetAncestries(this IGraphicObjectViewModel obj)
        {
            {
                IGraphicObjectViewModel p = obj;
                while (p != default(IGraphicObjectViewModel))
                {
                    yield return p;
                    p = p.Parent;
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if the key is missing. Throws InvalidCastException if the
        /// stored value is not an IEnumerable of TValue.
        /// </summary>
        public static IEnumerable<TValue> GetChildElements<TKey, TValue>(this IDictionary<TKey, TValue> collection, TKey key)
        {
            return (IEnumerable<TValue>)collection[key];
        }

        /// <summary>
        /// IEnumerable コレクションを ObservableCollectionに変換
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> collection)
        {
            return new ObservableCollection<T>(collection);
        }
    }
}
