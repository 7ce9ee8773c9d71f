/*
 * Maps an alignment code to StringAlignment: 0 is Near, 2 is Far, and any other value, 1 or
 * negative included, is Center.
 */
using System.Drawing;

namespace Bellero.Infrastructure.Helpers
{
    public static class StringAlignmentConverter
    {
        public static StringAlignment Convert(int number)
        {
            if (number == 0)
                return StringAlignment.Near;

            if (number == 2)
                return StringAlignment.Far;

            return StringAlignment.Center;
        }
    }
}
