using System.Windows;

namespace JaldeMex.BrandIdentity.Controls.Extensions
{
    /// <summary>
    /// The size the icons inside a control are drawn at; the icons of its template and of the elements below it read it
    /// (it is inherited). NaN leaves the icon's own size.
    /// </summary>
    public static class ControlExtensions
    {
        public static readonly DependencyProperty IconHeightProperty = DependencyProperty.RegisterAttached(
            "IconHeight", typeof(double), typeof(ControlExtensions),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty IconWidthProperty = DependencyProperty.RegisterAttached(
            "IconWidth", typeof(double), typeof(ControlExtensions),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static double GetIconHeight(DependencyObject element) => (double)element.GetValue(IconHeightProperty);

        public static void SetIconHeight(DependencyObject element, double value) => element.SetValue(IconHeightProperty, value);

        public static double GetIconWidth(DependencyObject element) => (double)element.GetValue(IconWidthProperty);

        public static void SetIconWidth(DependencyObject element, double value) => element.SetValue(IconWidthProperty, value);
    }
}
