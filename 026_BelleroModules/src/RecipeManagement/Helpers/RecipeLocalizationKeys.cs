/*
 * Supplies the string keys that recipe-management views use for labels and tooltips, each as a
 * static read-only property that returns a fixed literal on every call. The class holds no state
 * and resolves nothing itself; turning a key into display text is left to its callers.
 */
#region Directives

using Domain.Core.Common;

#endregion

namespace Bellero.Modules.RecipeManagement.Helpers
{
    internal static class RecipeLocalizationKeys
    {
        /// <summary>
        /// For the family, group, ingredient and recipe pairs, the label key is the bare entity key
        /// and the tooltip key is the one carrying ADD, so property names do not mirror the key
        /// strings one to one.
        /// </summary>
        public static string AddFamilyLabel   => "BTN_FAMILY_LABEL";
        public static string AddFamilyToolTip => "BTN_ADDFAMILY_LABEL";
        public static string AddGroupLabel    => "BTN_GROUP_LABEL";
        public static string AddGroupToolTip  => "BTN_ADDGROUP_LABEL";

        public static string AddIngredientLabel   => "BTN_INGREDIENT_LABEL";
        public static string AddIngredientToolTip => "BTN_ADDINGREDIENT_LABEL";

        /// <summary>
        /// The plain insert key uses the BTN prefix, while the upper, lower and copied variants use
        /// TBL.
        /// </summary>
        public static string InsertLabel => "BTN_INSERT_LABEL";
        public static string InsertUpperLabel => "TBL_INSERT_UPPER_LABEL";
        public static string InsertLowerLabel => "TBL_INSERT_LOWER_LABEL";
        public static string InsertCopiedUpperLabel => "TBL_INSERT_COPIED_UPPER_LABEL";
        public static string InsertCopiedLowerLabel => "TBL_INSERT_COPIED_LOWER_LABEL";

        /// <summary>
        /// Move tooltips put TOOLTIP before the action, unlike the label keys, which end in LABEL.
        /// </summary>
        public static string MoveUpToolTip     => "BTN_TOOLTIP_MOVEUP";
        public static string MoveDownToolTip   => "BTN_TOOLTIP_MOVEDOWN";

        public static string InsertStoredTooltip => "BTN_TOOLTIP_INSERT_STORED";
        public static string InsertTooltip       => "BTN_TOOLTIP_INSERT";

        public static string ImportLabel   => "BTN_IMPORT_LABEL";
        public static string ImportTooltip => "BTN_TOOLTIP_IMPORT";
        public static string ExportLabel   => "BTN_EXPORT_LABEL";

        public static string IngredientsLabel => "TXT_RECIPE_INGREDIENTS";
        public static string AddLabel         => "BTN_ADD_LABEL";

        public static string AddRecipeLabel   => "BTN_RECIPE_LABEL";
        public static string AddRecipeToolTip => "BTN_ADDRECIPE_LABEL";

        public static string RecipesLabel => "TXT_RECIPE_RECIPES";

        /// <summary>
        /// Keys are returned exactly as written, including the mixed casing in the all-groups key.
        /// </summary>
        public static string GroupLabel    => "TBL_GROUP_LABEL";
        public static string AllGroupLabel => "TBL_AllGROUPS_LABEL";

        /// <summary>
        /// These keys draw on several prefixes, RG and TXT, rather than one per group.
        /// </summary>
        public static string IdLabel     => "RG_ID_LABEL";
        public static string NameLabel   => "TXT_NAME";
        public static string LabelText   => "RG_LABEL_LABEL";
        public static string DescriptionText => "RG_DESCRIPTION_LABEL";
        public static string GroupsLabel     => "TXT_RECIPE_GROUPS";

        public static string IngredientText => "TBL_TOOLBAR_LABEL_INGREDIENT";
        public static string RecipeText     => "TBL_TOOLBAR_LABEL_RECIPE";
        public static string ValueText      => "TXT_RECIPE_RECIPEVALUE";
        /// <summary>
        /// Input mode, range, min and max keys use the PI and RI prefixes rather than the TXT
        /// prefix of the value key.
        /// </summary>
        public static string InputModeText  => "PI_INPUTMODE";
        public static string RangeText      => "RI_INPUTRANGE_LABEL";
        public static string MinInputText   => "RI_MIN_LABEL";
        public static string MaxInputText   => "RI_MAX_LABEL";

        /// <summary>
        /// Unlike every other key here, these three are plain words with no prefix or upper-case
        /// convention.
        /// </summary>
        public static string FamilyText => "Family";
        public static string GroupText  => "Group";
        public static string Control    => "Control";
    }
}
