/*
 * Treats values as equal when their runtime types match, two nulls included, so Distinct keeps one
 * per type.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Helpers
{
    internal sealed class ObjectTypeComparer<T> : IEqualityComparer<T>
    {
        public bool Equals(T x, T y)
        {
            return x?.GetType() == y?.GetType();
        }

        public int GetHashCode(T obj)
        {
            return obj.GetType().GetHashCode();
        }
    }
}
