/*
 * Code-behind for a read-only numeric text block view; it only loads its XAML-defined content.
 */
namespace Bellero.PropertyInspector.Views.NonEditableControls
{
    using System.Windows.Controls;

    public partial class NumericTextBlockView : UserControl
    {
        #region Constructors

        public NumericTextBlockView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
