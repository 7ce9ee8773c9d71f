using System;

namespace BRASANO.MiviTia.Helpers
{
    /// <summary>
    /// Turns computed coordinates and sizes into the whole pixels that properties hold.
    /// </summary>
    public static class NumberExtensions
    {
        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero (2.5 gives 3, -2.5 gives -3).
        /// </summary>
        public static int ToInt(this double value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        public static int ToInt(this int value)
        {
            return value;
        }
    }
}
