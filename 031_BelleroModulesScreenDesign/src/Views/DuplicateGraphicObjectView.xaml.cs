/*
 * Code-behind for a duplicate-graphic-object view; the constructor only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using BelleRo.ScreenDesigner.Core.Extensions;

namespace Bellero.Modules.ScreenDesign.Views {
	public partial class DuplicateGraphicObjectView : UserControl {
		public DuplicateGraphicObjectView() {
			InitializeComponent();
		}
	}
}
