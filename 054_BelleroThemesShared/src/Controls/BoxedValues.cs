/*
 * Keeps one shared boxed object per bool and named Visibility value, so repeated conversions hand
 * out the same instances instead of boxing anew each time.
 */
using System.Windows;

namespace Bellero.ThemesShared.Controls
{
    public static class BoxedValues
    {
        public static readonly object False = false;
        public static readonly object True = true;
        public static readonly object Visible = Visibility.Visible;
        public static readonly object Hidden = Visibility.Hidden;
        public static readonly object Collapsed = Visibility.Collapsed;

        /// <summary>
        /// Equal inputs return the same object reference.
        /// </summary>
        public static object Box(bool value)
        {
            return value ? True : False;
        }

        public static object Box(Visibility value)
        {
            switch (value)
            {
                case Visibility.Visible:
                    return Visible;
                case Visibility.Collapsed:
                    return Collapsed;
                case Visibility.Hidden:
                    return Hidden;
                default:
                    // Values outside the three named members are boxed freshly on each call.
                    return value;
            }
        }
    }
}
