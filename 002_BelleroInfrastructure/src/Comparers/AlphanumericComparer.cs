using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.Infrastructure.Comparers
{
    /// <summary>
    /// Orders names the way a user reads them: runs of digits compare by their number, so "Alarm2"
    /// comes before "Alarm10"; other text compares without regard to case. Nulls come first. Grid
    /// columns use it as their sort comparer, so values of any type are compared by their text.
    /// </summary>
    public class AlphanumericComparer : IComparer, IComparer<string>
    {
        public int Compare(object x, object y)
        {
            return Compare(
                x == null ? null : Convert.ToString(x, CultureInfo.InvariantCulture),
                y == null ? null : Convert.ToString(y, CultureInfo.InvariantCulture));
        }

        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0;
            int j = 0;
            while (i < x.Length && j < y.Length)
            {
                int result;
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i;
                    int startY = j;
                    while (i < x.Length && char.IsDigit(x[i]))
                    {
                        i++;
                    }

                    while (j < y.Length && char.IsDigit(y[j]))
                    {
                        j++;
                    }

                    // Leading zeros do not change the number; a longer run of significant digits is
                    // the larger number, whatever its length.
                    string numberX = x.Substring(startX, i - startX).TrimStart('0');
                    string numberY = y.Substring(startY, j - startY).TrimStart('0');
                    result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                }
                else
                {
                    result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    i++;
                    j++;
                }

                if (result != 0)
                {
                    return result;
                }
            }

            // One name is the start of the other: the shorter rest comes first, and names equal
            // but for case or leading zeros are told apart by their plain text.
            int rest = (x.Length - i).CompareTo(y.Length - j);
            return rest != 0 ? rest : string.CompareOrdinal(x, y);
        }
    }
}
