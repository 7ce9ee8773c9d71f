using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views {
	/// <summary>
	/// Interaction logic for DuplicateDeviceAddressView.xaml
	/// </summary>
	public partial class DuplicateDeviceAddressView : UserControl {
		/// <summary>
		/// Only loads the XAML markup; all behaviour comes from the bound data context.
		/// </summary>
		public DuplicateDeviceAddressView() {
			InitializeComponent();
		}
	}
}
