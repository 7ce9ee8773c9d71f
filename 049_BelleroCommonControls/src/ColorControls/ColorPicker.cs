/*
 * Edits a WPF Color through a templated HsvControl and SpectrumSlider, and mirrors the color as a
 * hex string in ColorCode. SelectedColor and ColorCode feed each other: a new color writes its hex
 * form, and parseable hex text sets the color. Colors picked in the HSV part flow into
 * SelectedColor. Mouse capture on either part sets two flags so that ColorChanging fires while a
 * drag is in progress.
 */
namespace Bellero.CommonControls.ColorControls
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using Bellero.CommonControls.Utility;
    using Control = System.Windows.Controls.Control;

    public class ColorPicker : Control
    {
        public static readonly DependencyProperty ColorCodeProperty;
        public static readonly DependencyProperty SelectedColorProperty;
        private HsvControl hsvControl;
        /// <summary>
        /// Set on mouse capture and cleared by the first HSV color change, so that first change of
        /// a drag does not raise ColorChanging.
        /// </summary>
        private bool isColorChangeStarted;
        /// <summary>
        /// True from mouse capture until capture is lost.
        /// </summary>
        private bool isColorChanging;
        private SpectrumSlider spectrumSlider;

        static ColorPicker()
        {
            ColorCodeProperty = DependencyProperty.Register(
                "ColorCode",
                typeof(string),
                typeof(ColorPicker), new PropertyMetadata(string.Empty, OnColorCodeTextChanged));

            SelectedColorProperty = DependencyProperty.Register(
                "SelectedColor",
                typeof(Color),
                typeof(ColorPicker),
                new PropertyMetadata(Colors.Black, OnColorChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
        }

        public event EventHandler ColorChanging;

        public event EventHandler SelectedColorChanged;

        public string ColorCode
        {
            get { return (string)GetValue(ColorCodeProperty); }
            set { SetValue(ColorCodeProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Handlers are removed from the previous template parts before the new parts are
            // looked up, so replaced parts no longer drive this picker.
            if (hsvControl != null)
            {
                hsvControl.SelectedColorChanged -= OnHsvControlColorChanged;
                hsvControl.GotMouseCapture -= OnGotMouseCapture;
                hsvControl.LostMouseCapture -= OnLostMouseCapture;
            }

            if (spectrumSlider != null)
            {
                spectrumSlider.GotMouseCapture -= OnGotMouseCapture;
                spectrumSlider.LostMouseCapture -= OnLostMouseCapture;
            }

            hsvControl = GetTemplateChild("hsvControl") as HsvControl;
            spectrumSlider = GetTemplateChild("spectrumSlider") as SpectrumSlider;

            if (hsvControl != null)
            {
                // Seeds the HSV part before subscribing, so this initial value is not reported
                // back as a change.
                hsvControl.SelectedColor = SelectedColor;
                hsvControl.SelectedColorChanged += OnHsvControlColorChanged;
                hsvControl.GotMouseCapture += OnGotMouseCapture;
                hsvControl.LostMouseCapture += OnLostMouseCapture;
            }

            if (spectrumSlider != null)
            {
                spectrumSlider.GotMouseCapture += OnGotMouseCapture;
                spectrumSlider.LostMouseCapture += OnLostMouseCapture;
            }
        }

        protected virtual void OnSelectedColorChanged()
        {
            SelectedColorChanged?.Invoke(this, EventArgs.Empty);
            // Color.ToString gives "#AARRGGBB"; dropping three characters removes '#' and the
            // alpha pair, e.g. Colors.Red "#FFFF0000" becomes "FF0000".
            ColorCode = SelectedColor.ToString().Substring(3);
        }

        private static void OnColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker colorPicker = obj as ColorPicker;

            if (colorPicker == null)
            {
                return;
            }

            if (e.NewValue == null)
            {
                colorPicker.ApplyTemplate();

                return;
            }

            var selectedColor = (Color)e.NewValue;

            // Before the template is applied, a new color updates ColorCode and raises
            // SelectedColorChanged; the HSV field picks it up when the template is applied.
            if (colorPicker.hsvControl == null)
            {
                colorPicker.OnSelectedColorChanged();
                return;
            }

            // Skipping an equal color avoids writing back to the HSV part when the change came
            // from it.
            if (colorPicker.hsvControl.SelectedColor != selectedColor)
            {
                colorPicker.hsvControl.SelectedColor = selectedColor;
            }

            colorPicker.OnSelectedColorChanged();
        }

        private static void OnColorCodeTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker colorPicker = obj as ColorPicker;

            if (colorPicker == null)
            {
                return;
            }

            Color color;

            // The stored code has no '#', so one is added before parsing; text that fails to parse
            // leaves SelectedColor unchanged.
            if (ColorUtility.TryToColorFromHtml(FormattableString.Invariant($"#{e.NewValue}"), out color))
            {
                // When the parsed color equals the current one, WPF runs no change callback, which
                // ends the color-to-text-to-color round trip.
                colorPicker.SelectedColor = color;
            }
        }

        private void OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            isColorChangeStarted = true;
            isColorChanging = true;
        }

        private void OnHsvControlColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            if (SelectedColor == e.NewValue)
            {
                return;
            }

            if (isColorChanging && !isColorChangeStarted && ColorChanging != null)
            {
                ColorChanging(this, EventArgs.Empty);
            }

            SelectedColor = e.NewValue;
            isColorChangeStarted = false;
        }

        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            // Clearing both flags means HSV changes made without mouse capture never raise
            // ColorChanging.
            isColorChangeStarted = false;
            isColorChanging = false;
        }
    }
}
