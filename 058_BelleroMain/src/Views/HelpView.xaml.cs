using System.Windows.Controls;

namespace Bellero.Main.Views
{
	/// <summary>
	/// Interaction logic for HelpView.xaml
	/// </summary>
	public partial class HelpView : UserControl
	{
		/// <summary>
		/// Only loads the XAML; no code-behind logic.
		/// </summary>
		public HelpView()
		{
			InitializeComponent();
		}
	}
}
