/*
 * A lookless control whose look comes from a default style keyed to its own type. It exposes an
 * accent brush that defaults to light gray, a bindable property object and a title for that
 * template to bind to, and it takes no keyboard focus.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.Utilities;

namespace Bellero.Infrastructure.PropertyMarker
{
    [CoverageExclude]
    public class PropertyMarker : Control
    {
        // Using a DependencyProperty as the backing store for AccentBrush.
        public static readonly DependencyProperty AccentBrushProperty = DependencyProperty.Register(
            nameof(AccentBrush),
            typeof(Brush), typeof(PropertyMarker), new PropertyMetadata(Brushes.LightGray));

        public static readonly DependencyProperty BindablePropertyObjectProperty = DependencyProperty.Register(
            nameof(BindablePropertyObject),
            typeof(IBindablePropertyObject), typeof(PropertyMarker), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for Title.
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title),
            typeof(string), typeof(PropertyMarker), new PropertyMetadata(string.Empty));

        static PropertyMarker()
        {
            // Without this override WPF would apply the base Control style; with it, the theme
            // style keyed to PropertyMarker is used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyMarker),
                new FrameworkPropertyMetadata(typeof(PropertyMarker)));
        }

        public PropertyMarker()
        {
            Focusable = false;
            // Pixel snapping keeps the marker's edges crisp.
            SnapsToDevicePixels = true;

            // This switch is process-wide: every construction limits WPF data-binding trace output
            // for the whole application to critical messages, not just for this control.
            PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;
        }

        public Brush AccentBrush
        {
            get => (Brush) GetValue(AccentBrushProperty);
            set => SetValue(AccentBrushProperty, value);
        }

        public IBindablePropertyObject BindablePropertyObject
        {
            get => (IBindablePropertyObject) GetValue(BindablePropertyObjectProperty);
            set => SetValue(BindablePropertyObjectProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }
}
