namespace Bellero.Modules.Converters.Views
{
  /// <summary>
  /// Interaction logic for ConvertersView.xaml
  /// </summary>
  public partial class ConvertersView : BaseGridView
  {
    public ConvertersView()
    {
      // Loads the XAML content of the grid view.
      InitializeComponent();
    }
  }
}
