using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Bellero.Core.Controls
{
    /// <summary>The search box above a grid or a tree: what the user types is the <see cref="SearchText"/> the view model filters by.</summary>
    public class SearchControl : TextBox
    {
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            nameof(SearchText), typeof(string), typeof(SearchControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public SearchControl()
        {
            SetBinding(TextProperty, new Binding(nameof(SearchText)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }
    }
}
