/*
 * Orders objects for sorting so that values that are not bool come first, then false, then true.
 * Any two values that are not bool count as equal.
 */
using System.Collections;

namespace Bellero.Modules.Recipe.ViewModels
{
    public class BoolComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            // A null is not bool either, so Compare(null, true) returns -1 and Compare(null, "a")
            // returns 0.
            if (x is bool == false)
            {
                if (y is bool == false)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y is bool == false)
                {
                    return 1;
                }
            }

            // Both values are known to be bool here, so these casts cannot fail.
            bool _x = (bool)x;
            bool _y = (bool)y;

            // Puts false before true: Compare(true, false) returns 1 and Compare(false, true)
            // returns -1.
            if (_x == true) {
                if (_y == true)
                {
                    return 0;
                }
                else {
                    return 1;
                }
            }
            else
            {
                if (_y == true)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
