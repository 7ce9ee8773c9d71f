/*
 * Code-behind for a Prism view user control whose only work is loading its XAML-defined layout
 * through InitializeComponent.
 */
using Microsoft.Practices.Prism.Mvvm;
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views.PropertyMarkerMenuItems
{
    public partial class LanguageTableTextMenuItemView : UserControl, IView
    {
        #region CTOR

        public LanguageTableTextMenuItemView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
