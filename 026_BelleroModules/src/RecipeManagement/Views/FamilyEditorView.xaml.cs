using Bellero.Core.Controls;
namespace Bellero.Modules.RecipeManagement.Views
{
    /// <summary>The family editor's grid of the family's groups (view key FamilyEditorView of the type register).</summary>
    public partial class FamilyEditorView : BaseGridView
    {
        public FamilyEditorView()
        {
            InitializeComponent();
        }
    }
}
