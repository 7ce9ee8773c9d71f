/*
 * Code-behind for the corner style view, with no logic beyond loading its XAML-defined content at
 * construction.
 */
namespace Bellero.PropertyInspector.Views.CornerStyle
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CornerStyleView
    /// </summary>
    public partial class CornerStyleView : UserControl
    {
        #region Constructors

        public CornerStyleView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
