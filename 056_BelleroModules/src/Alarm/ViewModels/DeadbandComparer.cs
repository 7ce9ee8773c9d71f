/*
 * Orders boxed int deadbands for grid sorting. Non-int values sort before ints and compare equal
 * to each other.
 */
using System.Collections;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class DeadbandComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (!(x is int))
            {
                if (!(y is int))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is int))
            {
                return 1;
            }

            int intX = (int)x;
            int intY = (int)y;

            // The sign of the difference gives the order; for example, 3 against 7 gives -4, so 3
            // comes first.
            return intX - intY;
        }
    }
}
