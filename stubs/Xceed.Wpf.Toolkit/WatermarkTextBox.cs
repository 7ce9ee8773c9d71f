// Stand-in for Xceed.Wpf.Toolkit.WatermarkTextBox (outside library, not served by NuGet): a TextBox that shows a
// watermark (a hint) while its text is empty; the up-downs edit their text in one.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox), new UIPropertyMetadata(null, OnWatermarkChanged));

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (string.IsNullOrEmpty(Text) && Watermark != null && !IsKeyboardFocused)
            {
                // Draws Watermark's ToString() as gray text, whereas the toolkit control shows
                // Watermark as content in its template and honours WatermarkTemplate.
                var text = new FormattedText(
                    Watermark.ToString(),
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection,
                    new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    FontSize,
                    Brushes.Gray,
                    VisualTreeHelper.GetDpi(this).PixelsPerDip);
                drawingContext.DrawText(text, new Point(Padding.Left + BorderThickness.Left + 2, Padding.Top + BorderThickness.Top));
            }
        }

        private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WatermarkTextBox)d).InvalidateVisual();
        }
    }
}
