/*
 * Rotates a resize cursor by an angle in degrees. Rotate normalizes the angle to 0 to 359, then
 * tries four band checks in turn. A matching band either returns the cursor unchanged (near 0 or
 * 180) or looks it up in a table that turns it one, two or three 45-degree steps clockwise on
 * screen. Cursors missing from a table come back unchanged.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace BRASANO.MiviTia.GraphicsDrawing
{
    internal static class CursorExtentions
    {
        /// <summary>
        /// Table for angles near 135 and 315, a three-step turn, for example SizeNS to SizeNWSE.
        /// </summary>
        private static readonly IDictionary<Cursor, Cursor> fourQuarterRotate = new Dictionary<Cursor, Cursor>
        {
            [Cursors.SizeNESW] = Cursors.SizeNS,
            [Cursors.SizeNS] = Cursors.SizeNWSE,
            [Cursors.SizeNWSE] = Cursors.SizeWE,
            [Cursors.SizeWE] = Cursors.SizeNESW
        };

        /// <summary>
        /// Table for angles near 90 and 270, which swaps SizeNS with SizeWE and SizeNESW with
        /// SizeNWSE.
        /// </summary>
        private static readonly IDictionary<Cursor, Cursor> threeQuarterRotate = new Dictionary<Cursor, Cursor>
        {
            [Cursors.SizeNESW] = Cursors.SizeNWSE,
            [Cursors.SizeNS] = Cursors.SizeWE,
            [Cursors.SizeNWSE] = Cursors.SizeNESW,
            [Cursors.SizeWE] = Cursors.SizeNS
        };

        /// <summary>
        /// Table for angles near 45 and 225, one step in the cycle SizeNS, SizeNESW, SizeWE,
        /// SizeNWSE and back to SizeNS.
        /// </summary>
        private static readonly IDictionary<Cursor, Cursor> twoQuarterRotate = new Dictionary<Cursor, Cursor>
        {
            [Cursors.SizeNESW] = Cursors.SizeWE,
            [Cursors.SizeNS] = Cursors.SizeNESW,
            [Cursors.SizeNWSE] = Cursors.SizeNS,
            [Cursors.SizeWE] = Cursors.SizeNWSE
        };

        /// <summary>
        /// For a normalized angle the four bands cover 0 to 359 without overlap, so only one check
        /// can succeed. Angle 100 fails the first two checks, matches ThreeQuarter, and SizeNS
        /// comes back as SizeWE.
        /// </summary>
        internal static Cursor Rotate(this Cursor cursor, int angle)
        {
            angle = Angle(angle);

            Cursor c = null;
            c = OneQuarter(cursor, angle);
            if (c != null)
            {
                return c;
            }

            c = TwoQuarter(cursor, angle);
            if (c != null)
            {
                return c;
            }

            c = ThreeQuarter(cursor, angle);
            if (c != null)
            {
                return c;
            }

            c = FourQuarter(cursor, angle);
            if (c != null)
            {
                return c;
            }

            return cursor;
        }

        /// <summary>
        /// The integer remainder keeps the sign of the input, so negative results are lifted by
        /// 360. -30 gives 330, -400 gives -40 and then 320, and 725 gives 5.
        /// </summary>
        private static int Angle(int angle)
        {
            int a = angle - (angle / 360 * 360);

            if (a < 0)
            {
                return a + 360;
            }

            return a;
        }

        private static Cursor FourQuarter(Cursor cursor, double angle)
        {
            if (!Range(112.5, angle, 157.5) && !Range(292.5, angle, 337.5))
            {
                return null;
            }

            // A cursor that is not one of the four resize shapes, such as Arrow, is returned as
            // given.
            if (fourQuarterRotate.ContainsKey(cursor))
            {
                return fourQuarterRotate[cursor];
            }

            return cursor;
        }

        /// <summary>
        /// Near 0 or 180 degrees this returns the cursor itself, not null, which ends Rotate's
        /// search with no change.
        /// </summary>
        private static Cursor OneQuarter(Cursor cursor, double angle)
        {
            if (angle <= 22.5 || angle > 337.5 || Range(157.5, angle, 202.5))
            {
                return cursor;
            }

            return null;
        }

        /// <summary>
        /// The minimum is exclusive and the maximum inclusive. With whole-degree input the .5
        /// bounds are never hit exactly, so 22 stays unrotated and 23 starts the next band.
        /// </summary>
        private static bool Range(double min, double value, double max)
        {
            return value <= max && value > min;
        }

        private static Cursor ThreeQuarter(Cursor cursor, double angle)
        {
            if (!Range(67.5, angle, 112.5) && !Range(247.5, angle, 292.5))
            {
                return null;
            }

            if (threeQuarterRotate.ContainsKey(cursor))
            {
                return threeQuarterRotate[cursor];
            }

            return cursor;
        }

        private static Cursor TwoQuarter(Cursor cursor, double angle)
        {
            if (!Range(22.5, angle, 67.5) && !Range(202.5, angle, 247.5))
            {
                return null;
            }

            if (twoQuarterRotate.ContainsKey(cursor))
            {
                return twoQuarterRotate[cursor];
            }

            return cursor;
        }
    }
}
