using System.Windows.Controls;
namespace Bellero.Modules.RecipeManagement.Views
{
    /// <summary>
    /// The group editor (view key GroupEditorView of the type register): the choice between the group's ingredient and
    /// recipe editors above the chosen one.
    /// </summary>
    public partial class GroupEditorView : UserControl
    {
        public GroupEditorView()
        {
            InitializeComponent();
        }
    }
}
