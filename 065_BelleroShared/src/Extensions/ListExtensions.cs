using System;
using System.Collections.Generic;

namespace Bellero.Shared.Extensions
{
    public static class ListExtensions
    {
        /// <summary>The index of the first item that matches; -1 when none does.</summary>
        public static int IndexOf<T>(this IList<T> items, Func<T, bool> match)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            for (var i = 0; i < items.Count; i++)
            {
                if (match(items[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>The index of the last item that matches; -1 when none does.</summary>
        public static int LastIndexOf<T>(this IList<T> items, Func<T, bool> match)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            for (var i = items.Count - 1; i >= 0; i--)
            {
                if (match(items[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
