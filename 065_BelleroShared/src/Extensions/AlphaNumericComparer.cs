using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.Shared.Extensions
{
    /// <summary>
    /// Compares the texts of items (<see cref="GetString"/>) part by part, the parts split at <c>splitChar</c>: parts that
    /// are numbers compare as numbers ("Motor.2" before "Motor.10"), the others as text, ignoring case.
    /// </summary>
    public abstract class AlphaNumericComparer<T> : IComparer<T>, IComparer
    {
        private readonly char _splitChar;

        protected AlphaNumericComparer(char splitChar = '.')
        {
            _splitChar = splitChar;
        }

        public virtual int Compare(T x, T y)
        {
            var xParts = (GetString(x) ?? string.Empty).Split(_splitChar);
            var yParts = (GetString(y) ?? string.Empty).Split(_splitChar);
            for (var i = 0; i < Math.Min(xParts.Length, yParts.Length); i++)
            {
                var result = long.TryParse(xParts[i], NumberStyles.None, CultureInfo.InvariantCulture, out var xNumber)
                             && long.TryParse(yParts[i], NumberStyles.None, CultureInfo.InvariantCulture, out var yNumber)
                    ? xNumber.CompareTo(yNumber)
                    : string.Compare(xParts[i], yParts[i], StringComparison.CurrentCultureIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }

            return xParts.Length.CompareTo(yParts.Length);
        }

        int IComparer.Compare(object x, object y) => Compare((T)x, (T)y);

        /// <summary>The text of <paramref name="x"/> that is compared.</summary>
        protected abstract string GetString(T x);
    }
}
