/*
 * Templated control that holds its color in the SelectedColor dependency property, which starts
 * black and binds two-way by default. Its change callback turns each change into a bubbling
 * SelectedColorChanged routed event. The look comes from the default style that the static
 * constructor points at.
 */
namespace Bellero.CommonControls.ColorControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// The HSV field of ColorPicker (template part "hsvControl"). SelectedColorChanged reports
    /// each change of SelectedColor with its old and new value.
    /// </summary>
    public class HsvControl : Control
    {
        /// <summary>
        /// BindsTwoWayByDefault means a binding without an explicit Mode writes colors set inside
        /// the control back to its source.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(
                "SelectedColor",
                typeof(Color),
                typeof(HsvControl),
                new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent(
                "SelectedColorChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<Color>),
                typeof(HsvControl));

        static HsvControl()
        {
            // Makes WPF look up the default style keyed by HsvControl's type rather than Slider's
            // or Control's. Without it no template applies.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HsvControl), new FrameworkPropertyMetadata(typeof(HsvControl)));
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value really changes, so setting the same color again
        /// raises no event.
        /// </summary>
        private static void OnSelectedColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var hsvControl = obj as HsvControl;

            if (hsvControl == null)
            {
                return;
            }

            hsvControl.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }
    }
}
