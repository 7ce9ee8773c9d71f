/*
 * A WPF user control whose code-behind only loads its XAML layout and exposes a bindable string
 * dependency property, PropertyName.
 */
using Bellero.SharedInterfaces.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Controls
{
    /// <summary>
    /// Interaction logic for StructValueControl.xaml
    /// </summary>
    public partial class StructValueControl : UserControl
    {
        /// <summary>
        /// Registered with an empty-string default, so an unset PropertyName reads as an empty
        /// string rather than null.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register(nameof(PropertyName), typeof(string), typeof(StructValueControl),
                new PropertyMetadata(string.Empty));

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public StructValueControl()
        {
            // This loads the XAML layout, so elements named in the markup can only be used after
            // it runs.
            this.InitializeComponent();
        }
    }
}
