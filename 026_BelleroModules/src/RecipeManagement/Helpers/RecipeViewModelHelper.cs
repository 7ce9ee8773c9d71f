using Bellero.Core.Localization;

namespace Bellero.Modules.RecipeManagement.Helpers
{
    /// <summary>What the recipe views and their undo steps share.</summary>
    internal static class RecipeViewModelHelper
    {
        /// <summary>The text of <paramref name="key"/> in the resource <paramref name="resource"/> in the application's language.</summary>
        public static string GetLocalizationText(string key, string resource) =>
            LocalizationTextProvider.Default.GetLocalizedText(resource, key);
    }
}
