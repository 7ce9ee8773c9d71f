/*
 * Holds five attached properties for progress-bar templates: a brush given as a color string, a
 * description text with its visibility, a unit label, and the visibility of the value. All are
 * registered with AffectsRender, so changing one invalidates rendering of the element it is set
 * on. String getters return null for a null element, visibility getters return Collapsed, and
 * setters ignore a null element.
 */
using System.Windows;

namespace Bellero.ThemesShared {
    public static class ProgressBarAttachedProperties {
        /// <summary>
        /// Stored as a string, not a Brush, with the ARGB text "#FF000000" as default. A consumer
        /// has to turn it into a brush itself.
        /// </summary>
        public static readonly DependencyProperty ProgressBrush =
            DependencyProperty.RegisterAttached(
                "ProgressBrush",
                typeof(string),
                typeof(ProgressBarAttachedProperties),
                new FrameworkPropertyMetadata("#FF000000", FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Returns null for a null element through the null-conditional call and the cast.
        /// </summary>
        public static string GetProgressBrush(UIElement element) => (string)element?.GetValue(ProgressBarAttachedProperties.ProgressBrush);

        public static void SetProgressBrush(UIElement element, string value) => element?.SetValue(ProgressBarAttachedProperties.ProgressBrush, value);

        /// <summary>
        /// Defaults to the empty string rather than null, but the getter still returns null for a
        /// null element.
        /// </summary>
        public static readonly DependencyProperty ProgressDescription =
            DependencyProperty.RegisterAttached(
                "ProgressDescription",
                typeof(string),
                typeof(ProgressBarAttachedProperties),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public static string GetProgressDescription(UIElement element) => (string)element?.GetValue(ProgressBarAttachedProperties.ProgressDescription);

        public static void SetProgressDescription(UIElement element, string value) => element?.SetValue(ProgressBarAttachedProperties.ProgressDescription, value);

        /// <summary>
        /// Hidden by default, so the description keeps its layout space while invisible.
        /// </summary>
        public static readonly DependencyProperty ProgressDescriptionVisibility =
            DependencyProperty.RegisterAttached(
                "ProgressDescriptionVisibility",
                typeof(Visibility),
                typeof(ProgressBarAttachedProperties),
                new FrameworkPropertyMetadata(
                    Visibility.Hidden,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// For a null element this returns Collapsed, not the registered Hidden default.
        /// </summary>
        public static Visibility GetProgressDescriptionVisibility(UIElement element) {
            if (element == null) {
                return Visibility.Collapsed;
            }

            return (Visibility)element.GetValue(ProgressBarAttachedProperties.ProgressDescriptionVisibility);
        }

        public static void SetProgressDescriptionVisibility(UIElement element, Visibility value) => element?.SetValue(ProgressBarAttachedProperties.ProgressDescriptionVisibility, value);

        /// <summary>
        /// The unit label defaults to "%"; the getter returns null for a null element.
        /// </summary>
        public static readonly DependencyProperty ProgressUnit =
            DependencyProperty.RegisterAttached(
                "ProgressUnit",
                typeof(string),
                typeof(ProgressBarAttachedProperties),
                new FrameworkPropertyMetadata("%", FrameworkPropertyMetadataOptions.AffectsRender));

        public static string GetProgressUnit(UIElement element) => (string)element?.GetValue(ProgressBarAttachedProperties.ProgressUnit);

        public static void SetProgressUnit(UIElement element, string value) => element?.SetValue(ProgressBarAttachedProperties.ProgressUnit, value);

        /// <summary>
        /// The value text is Visible by default, unlike the description, which starts Hidden.
        /// </summary>
        public static readonly DependencyProperty ProgressValueVisibility =
            DependencyProperty.RegisterAttached(
                "ProgressValueVisibility",
                typeof(Visibility),
                typeof(ProgressBarAttachedProperties),
                new FrameworkPropertyMetadata(
                    Visibility.Visible,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// A null element yields Collapsed even though the registered default is Visible.
        /// </summary>
        public static Visibility GetProgressValueVisibility(UIElement element) {
            if (element == null) {
                return Visibility.Collapsed;
            }

            return (Visibility)element.GetValue(ProgressBarAttachedProperties.ProgressValueVisibility);
        }

        public static void SetProgressValueVisibility(UIElement element, Visibility value) => element?.SetValue(ProgressBarAttachedProperties.ProgressValueVisibility, value);
    }
}
