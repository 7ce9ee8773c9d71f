/*
 * Sorts level strings by their numeric value. Null, non-string and empty values sort before
 * everything else and tie with each other.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;

    public class LevelComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (string.IsNullOrEmpty(x as string))
            {
                if (string.IsNullOrEmpty(y as string))
                {
                    return 0;
                }

                return -1;
            }

            if (string.IsNullOrEmpty(y as string))
            {
                return 1;
            }

            // Text that does not parse as a double counts as 0, so "abc" ties with "0". Because
            // the comparison is numeric, "10" sorts after "9".
            if (!double.TryParse((string)x, out var xResult))
            {
                xResult = 0;
            }

            if (!double.TryParse((string)y, out var yResult))
            {
                yResult = 0;
            }

            if (xResult > yResult)
            {
                return 1;
            }

            if (xResult < yResult)
            {
                return -1;
            }

            return 0;
        }
    }
}
