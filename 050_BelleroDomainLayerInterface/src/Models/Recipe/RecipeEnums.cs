/*
 * Groups the enumerations used across the recipe model: import choices, ingredient and recipe
 * update kinds, control status, data direction, export and import storage place, and recipe object
 * kinds. Some members carry Description attribute strings, which is why System.ComponentModel is
 * imported.
 */
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models.Recipe
{
    public static class RecipeEnums
    {
        /// <summary>
        /// Members take the values 0 to 4 in declaration order, so CreateNewGroups is 0 and None is
        /// 4; inserting a member shifts every later value.
        /// </summary>
        public enum ImportGroupChoice
        {
            CreateNewGroups,
            ReplaceExisting,
            AddToExisting,
            CreateNewGroup,
            /// <summary>Imports nothing into a recipe that already exists.</summary>
            None
        }

        public enum IngredientUpdateType
        {
            Removed,
            AddIngredients,
            InsertIngredients,
            InsertIngredientsRedo
        }

        public enum RecipeControlStatus
        {
            /// <summary>
            /// Only NotRunning and Running carry a Description attribute; Production has none.
            /// </summary>
            [Description("PI_NOTRUNNING")]
            NotRunning,
            [Description("PI_RUNNING")]
            Running,
            /// <summary>The status a new recipe control starts in (the recipe property factory's default).</summary>
            Production
        }

        public enum RecipeDataDirectionType
        {
            [Description("PI_INGREDIENT_RECIPE")]
            Ingredient_Recipe,
            [Description("PI_RECIPE_INGREDIENT")]
            Recipe_Ingredient
        }

        public enum RecipeExportImportDataLocation
        {
            [Description("PI_SAVEIN_SDCARD")]
            SDCard,
            [Description("PI_SAVEIN_USB")]
            USBStorage,
            [Description("PI_DATALOCATION_LOCALSTORAGE")]
            LocalStorage
        }

        /// <summary>
        /// Values run from RecipeControl as 0 to Ingredient as 4.
        /// </summary>
        public enum RecipeObjectTypes
        {
            RecipeControl,
            RecipeFamily,
            RecipeGroup,
            Recipe,
            Ingredient
        }

        public enum RecipeUpdateType
        {
            ReloadAll, 
            Update, 
            Removed, 
            Added
        }
    }
}
