using System.Collections.Generic;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.Helpers
{
    /// <summary>What the recipe views and their undo steps share.</summary>
    internal static class RecipeViewModelHelper
    {
        /// <summary>The text of <paramref name="key"/> in the resource <paramref name="resource"/> in the application's language.</summary>
        public static string GetLocalizationText(string key, string resource) =>
            LocalizationTextProvider.Default.GetLocalizedText(resource, key);

        /// <summary>
        /// The undo step that sets <paramref name="propertyFullName"/> of a recipe family, group or the recipe control
        /// to <paramref name="value"/> through a patch; null for another object. A group changed in the family editor
        /// (<paramref name="updateFromEditor"/>) goes back there on undo.
        /// </summary>
        public static UndoCommand GetRecipePatchCommand(IServiceBase service, IPatchFactory patchFactory, PropertyObject propertyObject, string propertyFullName, object value, bool updateFromEditor = false)
        {
            var patchInfos = new List<PatchInfo> { PatchInfo.Create(propertyObject, propertyFullName, value) };
            return propertyObject switch
            {
                RecipeFamily family => new FamilyUpdateByPatchCommand(family.Name, propertyFullName, service, patchFactory, patchInfos),
                RecipeGroup group => new GroupUpdateByPatchCommand(group.Name, propertyFullName, group.FamilyId, service, patchFactory, patchInfos, updateFromEditor),
                RecipeControl control => new RecipeControlUpdateByPatchCommand(control.Name, propertyFullName, service, patchFactory, patchInfos),
                _ => null
            };
        }
    }
}
