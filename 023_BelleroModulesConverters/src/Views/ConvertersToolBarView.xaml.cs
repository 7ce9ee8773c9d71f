using System.Windows.Controls;

namespace Bellero.Modules.Converters.Views
{
  /// <summary>
  /// Interaction logic for ConvertersToolBarView.xaml
  /// </summary>
  public partial class ConvertersToolBarView : UserControl
  {
    public ConvertersToolBarView()
    {
      // Loads the XAML-defined QuickSearch button.
      InitializeComponent();
    }
  }
}
