using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views {
	/// <summary>
	/// Interaction logic for ScreenDesignStatesToolBarView.xaml
	/// </summary>
	public partial class ScreenDesignStatesToolBarView : UserControl {
		/// <summary>
		/// Only loads the XAML markup; toolbar commands bind to the data context.
		/// </summary>
		public ScreenDesignStatesToolBarView() {
			InitializeComponent();
		}
	}
}
