/*
 * Code-behind for a screen settings menu; the constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Views {
	/// <summary>
	/// Interaction logic for ScreenSettingsMenuView.xaml
	/// </summary>
	public partial class ScreenSettingsMenuView : UserControl {
		#region ---- Constructors
		public ScreenSettingsMenuView() {
			InitializeComponent();
		}
		#endregion
	}
}
