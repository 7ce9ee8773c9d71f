/*
 * Recomputes IsTextTrimmed whenever the text changes or the control is resized, by measuring the
 * whole text in the control's font and comparing that width with the room left inside the padding.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// TextBlock that tells through IsTextTrimmed whether its text is cut by TextTrimming, so a
    /// tool tip can show the whole text only when part of it is hidden.
    /// </summary>
    public class TextBlockAdvanced : TextBlock
    {
        /// <summary>
        /// The key is private, so only this class can set the flag, while the public property below
        /// lets XAML bind to it.
        /// </summary>
        private static readonly DependencyPropertyKey IsTextTrimmedPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(IsTextTrimmed), typeof(bool), typeof(TextBlockAdvanced), new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedPropertyKey.DependencyProperty;

        static TextBlockAdvanced()
        {
            // Replacing TextProperty's metadata adds a change callback, so every new text value is
            // measured again; the default stays an empty string.
            TextProperty.OverrideMetadata(typeof(TextBlockAdvanced), new FrameworkPropertyMetadata(string.Empty, (d, e) => ((TextBlockAdvanced)d).UpdateIsTextTrimmed()));
        }

        public TextBlockAdvanced()
        {
            // A new width changes the room the text has, so widening the control can clear the
            // flag again.
            SizeChanged += (s, e) => UpdateIsTextTrimmed();
        }

        public bool IsTextTrimmed
        {
            get { return (bool)GetValue(IsTextTrimmedProperty); }
            private set { SetValue(IsTextTrimmedPropertyKey, value); }
        }

        private void UpdateIsTextTrimmed()
        {
            // Without trimming nothing is cut, and a width of zero or less means the control has
            // not been laid out yet.
            if (TextTrimming == TextTrimming.None || string.IsNullOrEmpty(Text) || ActualWidth <= 0)
            {
                IsTextTrimmed = false;
                return;
            }

            var formattedText = new FormattedText(
                Text,
                CultureInfo.CurrentCulture,
                FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);

            // Only the width is compared: for text 120 wide, ActualWidth 110 and padding 5 on each
            // side, the room is 100, so the flag is true.
            IsTextTrimmed = formattedText.Width > ActualWidth - Padding.Left - Padding.Right;
        }
    }
}
