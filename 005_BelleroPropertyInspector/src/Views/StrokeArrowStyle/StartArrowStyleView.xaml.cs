/*
 * Code-behind for a Prism view user control whose only work is loading its XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.PropertyInspector.Views.StrokeArrowStyle
{
    /// <summary>
    /// Interaction logic for StartArrowStyleView.xaml
    /// </summary>
    public partial class StartArrowStyleView : UserControl, IView
    {
        #region CTOR

        public StartArrowStyleView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
