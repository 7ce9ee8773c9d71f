using Bellero.SharedInterfaces.Interfaces;
using Xceed.Wpf.Toolkit;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// Interaction logic for StructListControl.xaml
    /// </summary>
    public partial class StructListControl : UserControl
    {
        public IPropertyValue Value
        {
            get { return (IPropertyValue)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(IPropertyValue), typeof(StructListControl), new PropertyMetadata(null));

        public StructListControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Pushes the current Value back to the bound source each time the up-down's value changes.
        /// If Value has no binding, GetBindingExpression returns null and nothing is written.
        /// </summary>
        private void OnIntegerUpDownValueChanged(object sender, RoutedEventArgs e)
        {
            this.GetBindingExpression(ValueProperty)?.UpdateSource();
        }
    }
}
