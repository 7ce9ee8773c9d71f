/*
 * Orders boxed int sizes ascending by their difference, placing any int after a non-int value and
 * treating two non-int values as equal.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System.Collections;

    public class SizeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (x is int)
            {
                if (y is int)
                {
                    return (int)x - (int)y;
                }

                return 1;
            }

            if (y is int)
            {
                return -1;
            }

            return 0;
        }
    }
}
