/*
 * Collects attached properties that control templates read for styling details: image width and
 * height, separate left and right corner radii, a control orientation, border brushes for the
 * decrease and increase icons of up-down controls, and a preview-tab flag. Every one is registered
 * with AffectsRender, so a change invalidates rendering of the element. Value-type getters return
 * a fixed fallback for a null element, the two Brush getters return null, and every setter ignores
 * a null element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Bellero.ThemesShared {
    public static class StylesAttachedProperties {
        #region Image Padding

        /// <summary>
        /// Registered as double with a boxed (double)0 default. A plain 0 would box as int and fail
        /// the property's type check at registration.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.RegisterAttached(
                "ImageHeight",
                typeof(double),
                typeof(StylesAttachedProperties),
                new FrameworkPropertyMetadata(
                    (double)0,
                    FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// A null element yields 0, the same as the registered default.
        /// </summary>
        public static double GetImageHeight(UIElement element) {
            if (element == null) {
                return 0;
            }

            return (double)element.GetValue(StylesAttachedProperties.ImageHeightProperty);
        }

        /// <summary>
        /// Setting on a null element does nothing, through the null-conditional call.
        /// </summary>
        public static void SetImageHeight(UIElement element, double value)
                => element?.SetValue(StylesAttachedProperties.ImageHeightProperty, value);

        /// <summary>
        /// Has the same shape as ImageHeight: double, zero default, AffectsRender.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.RegisterAttached(
                "ImageWidth",
                typeof(double),
                typeof(StylesAttachedProperties),
                new FrameworkPropertyMetadata(
                    (double)0,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A null element yields 0, which matches the default, so an explicit zero and an unset
        /// width read the same here.
        /// </summary>
        public static double GetImageWidth(UIElement element) {
            if (element == null) {
                return 0;
            }

            return (double)element.GetValue(StylesAttachedProperties.ImageWidthProperty);
        }

        public static void SetImageWidth(UIElement element, double value) => element?.SetValue(StylesAttachedProperties.ImageWidthProperty, value);

        #endregion

        #region Selective Corner Radius Control

        /// <summary>
        /// Left and right radii are kept as two properties, so one side of a control can be rounded
        /// independently of the other. Both default to new CornerRadius(), with all four corners at
        /// zero.
        /// </summary>
        public static readonly DependencyProperty
            SelectiveLeftCornerRadiusProperty =
                DependencyProperty.RegisterAttached(
                     "SelectiveLeftCornerRadius",
                     typeof(CornerRadius),
                     typeof(StylesAttachedProperties),
                     new FrameworkPropertyMetadata(
                         new CornerRadius(),
                         FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// A null element yields a zero CornerRadius, which matches the default.
        /// </summary>
        public static CornerRadius GetSelectiveLeftCornerRadius(
            UIElement element) {
            if (element == null) {
                return new CornerRadius();
            }

            return (CornerRadius)element.GetValue(
                StylesAttachedProperties.SelectiveLeftCornerRadiusProperty);
        }

        /// <summary>
        /// A null element is ignored.
        /// </summary>
        public static void SetSelectiveLeftCornerRadius(
            UIElement element, CornerRadius value) => element?.SetValue(
                StylesAttachedProperties.SelectiveLeftCornerRadiusProperty,
                value);

        /// <summary>
        /// This field is named without the Property suffix that its left-hand counterpart uses, so
        /// code must refer to it as SelectiveRightCornerRadius.
        /// </summary>
        public static readonly DependencyProperty
            SelectiveRightCornerRadius =
                DependencyProperty.RegisterAttached(
                     "SelectiveRightCornerRadius",
                     typeof(CornerRadius),
                     typeof(StylesAttachedProperties),
                     new FrameworkPropertyMetadata(
                         new CornerRadius(),
                         FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// A null element yields a zero CornerRadius.
        /// </summary>
        public static CornerRadius GetSelectiveRightCornerRadius(
            UIElement element) {
            if (element == null) {
                return new CornerRadius();
            }

            return (CornerRadius)element.GetValue(
                StylesAttachedProperties.SelectiveRightCornerRadius);
        }

        public static void SetSelectiveRightCornerRadius(
            UIElement element, CornerRadius value) => element?.SetValue(
                StylesAttachedProperties.SelectiveRightCornerRadius,
                value);

        #endregion

        #region Orientation Control

        /// <summary>
        /// Defaults to Horizontal, and the getter also returns Horizontal for a null element, so
        /// null and unset read the same.
        /// </summary>
        public static readonly DependencyProperty ControlOrientationProperty =
            DependencyProperty.RegisterAttached(
                "ControlOrientation",
                typeof(Orientation),
                typeof(StylesAttachedProperties),
                new FrameworkPropertyMetadata(
                    Orientation.Horizontal,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static Orientation GetControlOrientation(UIElement element) {
            if (element == null) {
                return Orientation.Horizontal;
            }

            return (Orientation)element.GetValue(
                StylesAttachedProperties.ControlOrientationProperty);
        }

        public static void SetControlOrientation(UIElement element,
                                                 Orientation value)
                => element?.SetValue(
                    StylesAttachedProperties.ControlOrientationProperty,
                    value);

        #endregion

        #region UpDown Controls

        /// <summary>
        /// The default is the shared Brushes.Transparent instance, which is frozen and cannot be
        /// modified in place.
        /// </summary>
        public static readonly DependencyProperty
            UpDownControlDecreaseIconBorderBrushProperty =
                DependencyProperty.RegisterAttached(
                    "UpDownControlDecreaseIconBorderBrush",
                    typeof(Brush),
                    typeof(StylesAttachedProperties),
                    new FrameworkPropertyMetadata(
                        Brushes.Transparent,
                        FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Unlike the value-type getters, this returns null for a null element rather than the
        /// Transparent default.
        /// </summary>
        public static Brush
            GetUpDownControlDecreaseIconBorderBrush(UIElement element)
                => (Brush)element?.GetValue(
                    StylesAttachedProperties
                        .UpDownControlDecreaseIconBorderBrushProperty);

        public static void SetUpDownControlDecreaseIconBorderBrush(
            UIElement element, Brush value) => element?.SetValue(
                StylesAttachedProperties
                    .UpDownControlDecreaseIconBorderBrushProperty,
                value);

        /// <summary>
        /// The increase-icon counterpart of the decrease brush, with the same Transparent default.
        /// </summary>
        public static readonly DependencyProperty
            UpDownControlIncreaseIconBorderBrushProperty =
                DependencyProperty.RegisterAttached(
                    "UpDownControlIncreaseIconBorderBrush",
                    typeof(Brush),
                    typeof(StylesAttachedProperties),
                    new FrameworkPropertyMetadata(
                        Brushes.Transparent,
                        FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Also returns null for a null element.
        /// </summary>
        public static Brush
            GetUpDownControlIncreaseIconBorderBrush(UIElement element)
                => (Brush)element?.GetValue(
                    StylesAttachedProperties
                        .UpDownControlIncreaseIconBorderBrushProperty);

        public static void SetUpDownControlIncreaseIconBorderBrush(
            UIElement element, Brush value) => element?.SetValue(
                StylesAttachedProperties
                    .UpDownControlIncreaseIconBorderBrushProperty,
                value);

        #endregion

        #region AvalonDock

        /// <summary>
        /// A boolean flag, false by default, that a template can read per element.
        /// </summary>
        public static readonly DependencyProperty IsPreviewTabProperty =
            DependencyProperty.RegisterAttached(
                "IsPreviewTab",
                typeof(bool),
                typeof(StylesAttachedProperties),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A null element yields false, which matches the default.
        /// </summary>
        public static bool GetIsPreviewTab(UIElement element) {
            if (element == null) {
                return false;
            }

            return (bool)element.GetValue(StylesAttachedProperties.IsPreviewTabProperty);
        }

        /// <summary>
        /// A null element makes the set do nothing.
        /// </summary>
        public static void
        SetIsPreviewTab(UIElement element, bool value) => element?.SetValue(StylesAttachedProperties.IsPreviewTabProperty, value);

        #endregion

    }
}
