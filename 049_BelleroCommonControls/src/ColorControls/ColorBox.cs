/*
 * A control with no behavior of its own; its static constructor keys its default style to its own
 * type, so a theme style supplies its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.CommonControls.ColorControls
{
    public class ColorBox : Control
    {
        #region Public Constructors

        static ColorBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorBox), new FrameworkPropertyMetadata(typeof(ColorBox)));
        }

        #endregion Public Constructors
    }
}
