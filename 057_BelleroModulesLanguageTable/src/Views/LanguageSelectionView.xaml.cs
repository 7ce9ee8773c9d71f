using System.Windows.Controls;

namespace Bellero.Modules.LanguageTable.Views
{
	/// <summary>
	/// Interaction logic for LanguageSelectionView.xaml
	/// </summary>
	public partial class LanguageSelectionView : UserControl
	{
		/// <summary>
		/// All content comes from the XAML; the combo box has no code-behind wiring.
		/// </summary>
		public LanguageSelectionView ()
		{
			InitializeComponent ();
		}
	}
}
