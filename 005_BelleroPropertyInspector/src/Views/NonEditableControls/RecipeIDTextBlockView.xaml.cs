/*
 * Code-behind for a read-only recipe ID text block view; it only loads its XAML-defined content.
 */
namespace Bellero.PropertyInspector.Views.NonEditableControls
{
    using System.Windows.Controls;

    public partial class RecipeIDTextBlockView : UserControl
    {
        #region Constructors

        public RecipeIDTextBlockView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
