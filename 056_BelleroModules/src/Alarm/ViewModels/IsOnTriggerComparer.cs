/*
 * Orders boxed bool values for grid sorting: false before true, and non-bool values before any
 * bool while comparing equal to each other.
 */
using System.Collections;

namespace Bellero.Modules.Alarm.ViewModels
{
    public class IsOnTriggerComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if (!(x is bool))
            {
                if (!(y is bool))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is bool))
            {
                return 1;
            }

            bool isBoolX = (bool)x;
            bool isBoolY = (bool)y;
            // Example: x true and y false returns 1, so false rows come first in ascending order.
            if (isBoolX)
            {
                if (isBoolY)
                {
                    return 0;
                }

                return 1;
            }

            if (isBoolY)
            {
                return -1;
            }

            return 0;
        }
    }
}
