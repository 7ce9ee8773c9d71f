/*
 * Equality comparer for path strings: Equals resolves both values with Path.GetFullPath and
 * compares them case-insensitively, so "a\..\B.txt" and "b.txt" match when resolved from the same
 * working directory; GetHashCode hashes the upper-invariant full path, so such matches also share
 * a hash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Bellero.DomainLayer.Helpers
{
    internal class CaseInsensitiveEqualityComparer<T> : IEqualityComparer<T>
    {
        public CaseInsensitiveComparer comparer;

        public CaseInsensitiveEqualityComparer()
        {
            comparer = CaseInsensitiveComparer.DefaultInvariant;
        }

        public CaseInsensitiveEqualityComparer(CultureInfo culture)
        {
            comparer = new CaseInsensitiveComparer(culture);
        }

        public bool Equals(T x, T y)
        {
            string xx = Path.GetFullPath(x as string);
            string yy = Path.GetFullPath(y as string);

            return comparer.Compare(xx, yy) == 0;
        }

        public int GetHashCode(T obj)
        {
            return Path.GetFullPath(obj as string).ToUpperInvariant().GetHashCode();
        }
    }
}
