/*
 * Names the view keys the recipe screens handle and splits them into three explorer keys and four
 * editor keys. IsSupported accepts a key from either set; IsEditor accepts only editor keys.
 */
using System.Collections.Generic;

namespace Bellero.Modules.RecipeManagement
{
    internal static class ViewKeys
    {
        public const string RecipeControlExplorer = "RecipeControlExplorer";
        public const string RecipeFamilyExplorer = "RecipeFamilyExplorer";
        public const string RecipeGroupExplorer = "RecipeGroupExplorer";
        public const string RecipeFamilyEditor = "RecipeFamilyEditor";
        public const string RecipeGroupEditor = "RecipeGroupEditor";
        public const string RecipeEditor = "RecipeEditor";
        public const string IngredientEditor = "IngredientEditor";
        private static readonly HashSet<string> ExplorerKeys = new HashSet<string> { RecipeControlExplorer, RecipeFamilyExplorer, RecipeGroupExplorer };
        private static readonly HashSet<string> EditorKeys = new HashSet<string> { RecipeFamilyEditor, RecipeGroupEditor, RecipeEditor, IngredientEditor };
        /// <summary>
        /// Both sets use the default string comparer, so matching is ordinal and case-sensitive,
        /// and a null key returns false.
        /// </summary>
        public static bool IsSupported(string key) => ExplorerKeys.Contains(key) || EditorKeys.Contains(key);

        public static bool IsEditor(string key) => EditorKeys.Contains(key);
    }
}
