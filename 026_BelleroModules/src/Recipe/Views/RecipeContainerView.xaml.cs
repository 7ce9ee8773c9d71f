namespace Bellero.Modules.Recipe.Views
{
    /// <summary>
    /// Interaction logic for RecipeContainerView.xaml
    /// </summary>
    public partial class RecipeContainerView
    {
        public RecipeContainerView()
        {
            // Loads the markup only.
            InitializeComponent();
        }
    }
}
