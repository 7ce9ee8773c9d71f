/*
 * Holds four attached properties for split-button styles: whether the drop-down part shows
 * (default true), whether the button sits in a toolbar (default false), and separate border
 * thicknesses for the primary and drop-down parts (default zero on all sides). Each getter returns
 * a fixed fallback for a null element, and each setter ignores a null element.
 */
using System.Windows;

namespace Bellero.ThemesShared {
    public static class MenuSplitButtonProperties {
        /// <summary>
        /// Defaults to true, so an element without an explicit value reports the drop-down as
        /// visible.
        /// </summary>
        public static readonly DependencyProperty IsDropDownVisibleProperty =
            DependencyProperty.RegisterAttached(
                "IsDropDownVisible",
                typeof(bool),
                typeof(MenuSplitButtonProperties),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// A null element yields false, which differs from the registered default of true.
        /// </summary>
        public static bool GetIsDropDownVisible(FrameworkElement element) {
            if (element == null) {
                return false;
            }

            return (bool)element.GetValue(MenuSplitButtonProperties.IsDropDownVisibleProperty);
        }

        /// <summary>
        /// A null element makes the call do nothing, through the null-conditional operator.
        /// </summary>
        public static void
        SetIsDropDownVisible(FrameworkElement element, bool value) => element?.SetValue(MenuSplitButtonProperties.IsDropDownVisibleProperty, value);

        public static readonly DependencyProperty IsToolbarControlProperty =
            DependencyProperty.RegisterAttached(
                "IsToolbarControl",
                typeof(bool),
                typeof(MenuSplitButtonProperties),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// A null element yields false, the same as the registered default.
        /// </summary>
        public static bool GetIsToolbarControl(FrameworkElement element) {
            if (element == null) {
                return false;
            }

            return (bool)element.GetValue(MenuSplitButtonProperties.IsToolbarControlProperty);
        }

        public static void
        SetIsToolbarControl(FrameworkElement element, bool value) => element?.SetValue(MenuSplitButtonProperties.IsToolbarControlProperty, value);

        /// <summary>
        /// The primary and drop-down thicknesses are registered separately, so each half can carry
        /// its own border. Both start at new Thickness(0).
        /// </summary>
        public static readonly DependencyProperty PrimaryButtonBorderThicknessProperty =
            DependencyProperty.RegisterAttached(
                "PrimaryButtonBorderThickness",
                typeof(Thickness),
                typeof(MenuSplitButtonProperties),
                new FrameworkPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// A null element yields new Thickness(0), which matches the registered default.
        /// </summary>
        public static Thickness
        GetPrimaryButtonBorderThickness(FrameworkElement element) {
            if (element == null) {
                return new Thickness(0);
            }

            return (Thickness)element.GetValue(
                MenuSplitButtonProperties.PrimaryButtonBorderThicknessProperty);
        }

        public static void SetPrimaryButtonBorderThickness(
                FrameworkElement element, Thickness value) => element?.SetValue(
                    MenuSplitButtonProperties
                        .PrimaryButtonBorderThicknessProperty,
                    value);

        /// <summary>
        /// Has the same shape as the primary-button thickness: Thickness type, zero default, and a
        /// zero fallback for null in the getter.
        /// </summary>
        public static readonly DependencyProperty
            DropDownButtonBorderThicknessProperty =
                DependencyProperty.RegisterAttached(
                    "DropDownButtonBorderThickness",
                    typeof(Thickness),
                    typeof(MenuSplitButtonProperties),
                    new FrameworkPropertyMetadata(new Thickness(0)));

        public static Thickness GetDropDownButtonBorderThickness(
            FrameworkElement element) {
            if (element == null) {
                return new Thickness(0);
            }

            return (Thickness)element.GetValue(
                MenuSplitButtonProperties
                    .DropDownButtonBorderThicknessProperty);
        }

        public static void SetDropDownButtonBorderThickness(
                FrameworkElement element, Thickness value) => element?.SetValue(
                    MenuSplitButtonProperties
                        .DropDownButtonBorderThicknessProperty,
                    value);
    }
}
