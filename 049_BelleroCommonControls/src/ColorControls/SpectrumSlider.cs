namespace Bellero.CommonControls.ColorControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The hue slider of ColorPicker (template part "spectrumSlider"); ColorPicker follows its
    /// mouse capture to tell a drag from a single change.
    /// </summary>
    public class SpectrumSlider : Slider
    {
        static SpectrumSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpectrumSlider), new FrameworkPropertyMetadata(typeof(SpectrumSlider)));
        }
    }
}
