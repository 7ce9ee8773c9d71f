using System.Windows;
using System.Windows.Controls;

namespace Bellero.Infrastructure.PropertyMarker
{
    public partial class BindingMarker : UserControl
    {
        // Using a DependencyProperty as the backing store for IsBinding.
        public static readonly DependencyProperty IsBindingProperty =
            DependencyProperty.Register(nameof(IsBinding), typeof(bool), typeof(BindingMarker), new PropertyMetadata(true));

        /// <summary>
        /// Marker control exposing IsBinding, registered as a bool defaulting to true.
        /// </summary>
        public BindingMarker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is typed int while the registered type is bool, so these accessors convert
        /// between the two (non-zero is true).
        /// </summary>
        public int IsBinding
        {
            get => (bool)GetValue(IsBindingProperty) ? 1 : 0;
            set => SetValue(IsBindingProperty, value != 0);
        }
    }
}
