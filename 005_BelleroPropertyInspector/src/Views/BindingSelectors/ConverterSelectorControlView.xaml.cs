/*
 * Code-behind for a plain UserControl whose content comes entirely from its XAML; the constructor
 * only loads that markup.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.BindingSelectors
{
    /// <summary>
    /// Interaction logic for ConverterSelectorControlView.xaml
    /// </summary>
    public partial class ConverterSelectorControlView : UserControl
    {
        public ConverterSelectorControlView()
        {
            InitializeComponent();
        }

    }
}
