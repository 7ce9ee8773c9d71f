/*
 * Code-behind for the canvas variant of a screen duplicate view; the constructor only loads the
 * XAML content, and any behaviour comes from the markup and its bindings.
 */
using System.Windows.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.ThemesShared.Controls;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.Views
{
	/// <summary>
	/// Interaction logic for ScreenDuplicateCanvasView.xaml
	/// </summary>
	public partial class ScreenDuplicateCanvasView : UserControl
	{
        #region ---- Constructors

        public ScreenDuplicateCanvasView(){
            InitializeComponent();
        }

        #endregion
    }
}
