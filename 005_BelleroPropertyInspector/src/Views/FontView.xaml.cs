/*
 * User control whose code-behind loads its XAML and adds one string dependency property,
 * PropertyName, defaulting to an empty string, for the markup or its host to bind.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    public partial class FontView : UserControl
    {
        public FontView()
        {
            InitializeComponent();
        }

        public string PropertyName
        {
            get { return (string)this.GetValue(PropertyNameProperty); }
            set { this.SetValue(PropertyNameProperty, value); }
        }

        public static readonly DependencyProperty PropertyNameProperty =
          DependencyProperty.Register("PropertyName", typeof(string), typeof(FontView), new PropertyMetadata(string.Empty));

    }
}
