/*
 * Orders boxed integers by subtraction, so 3 against 7 gives -4. Values that are not int sort
 * first and tie with each other.
 */
namespace Bellero.Modules.Alarm.ViewModels
{
    using System.Collections;

    public class ParameterComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            if(!(x is int?))
            {
                if (!(y is int?))
                {
                    return 0;
                }

                return -1;
            }

            if (!(y is int?))
            {
                return 1;
            }

            int xNumba = (int)x;
            int yNumba = (int)y;
            return xNumba - yNumba;
        }
    }
}
