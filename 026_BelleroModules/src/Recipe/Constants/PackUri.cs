/*
 * Holds a pack URI to a XAML file in Bellero.CommonControls and the icon names for recipe tree
 * items; the family and generic directory icons both use Folder.
 */
namespace Bellero.Modules.Recipe.Constants
{
    public static class PackUri
    {
        public static string DataFilterStyle = "pack://application:,,,/Bellero.CommonControls;component/DataGrid/CustomDataFilterControl.xaml";
        public static string RecipeFamilyIcon = "Folder";
        public static string RecipeGroupIcon = "RecipeGroup";
        public static string RecipesIcon = "Recipes";
        public static string RecipeControlIcon = "RecipeControl";
        public static string GenericDirectoryIcon = "Folder";
    }
}
