using System.Windows.Controls;

namespace Bellero.Main.Views
{
	/// <summary>
	/// Interaction logic for WelcomePageView.xaml
	/// </summary>
	public partial class WelcomePageView : UserControl
	{
		public WelcomePageView()
		{
			InitializeComponent();
		}
	}
}
