/*
 * Code-behind for a plain user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Bellero.PropertyInspector.Views
{
    public partial class ScreenAndContentPropertyView : UserControl
    {
        #region CTOR

        public ScreenAndContentPropertyView()
        {
            InitializeComponent();
        }
        #endregion 
    }
}
