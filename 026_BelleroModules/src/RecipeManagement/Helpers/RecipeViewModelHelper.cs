using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.RecipeManagement.ViewModels;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.RecipeManagement;

namespace Bellero.Modules.RecipeManagement.Helpers
{
    using Recipe = Domain.Core.RecipeManagement.Recipe;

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
                Recipe recipe => new RecipeUpdateByPatchCommand(recipe.Name, propertyFullName, GetFamilyId(service, recipe.GroupId), recipe.GroupId, recipe.UniqueId, service, patchFactory, patchInfos),
                _ => null
            };
        }

        /// <summary>The family of the group <paramref name="groupId"/>; empty when the project holds no such group.</summary>
        private static System.Guid GetFamilyId(IServiceBase service, System.Guid groupId) =>
            service.GetByIdsAsync<RecipeGroup>(new[] { groupId }, null).FirstOrDefaultAsync().AsTask().GetAwaiter().GetResult()?.FamilyId ?? System.Guid.Empty;

        /// <summary>Asks for the recipe file to import, under the title <paramref name="titleKey"/>; the context's result is false when the user cancelled.</summary>
        public static Bellero.Core.ImportExport.ImportDialogContext PopulateImportChildContext(Bellero.Core.ApplicationServices.IDialogService dialogService, string titleKey) =>
            dialogService.ShowImportFileDialog(GetLocalizationText(titleKey, "Bellero.Recipe.Localization"),
                new Domain.Core.ImportExport.ImportInfoParams(Domain.Core.ImportExport.ImportOption.Import, ObjectType.Recipe));

        /// <summary>Whether a family import succeeded and, when not, the message to show (in a family's or a group's words).</summary>
        public static (bool, RecipeImportErrorInfo) OnImportCompleted(RecipeImportResultStatus response, bool isFamilyImport) =>
            response == RecipeImportResultStatus.Success
                ? (true, null)
                : (false, new RecipeImportErrorInfo(response == RecipeImportResultStatus.FailedDueToMaximumStringLengthExceededOfVariableName
                    ? "ERROR_MESSAGE_MAXIMUM_STRING_LENGTH_EXCEEDED"
                    : isFamilyImport ? "ERROR_MESSAGE_UNSUCCESS_IMPORT" : "ERROR_MESSAGE_RECIPE_IMPORT"));

        /// <summary>Tells the user that the import of the recipe files succeeded.</summary>
        public static void ShowMessageBoxOnImport(RecipeImportResultStatus response, IApplicationLimits applicationLimits, Bellero.Core.ApplicationServices.IMessageDialogService messageDialogService)
        {
            if (response != RecipeImportResultStatus.Success)
            {
                return;
            }

            messageDialogService.ShowMessageDialog(Bellero.Core.ApplicationServices.MessageDialogInfo.CreateWithLocalization("INFO_RECIPE_IMPORT_SUCCESSFUL", "BTN_IMPORT",
                Bellero.Core.ApplicationServices.MessageDialogImage.Information, Bellero.Core.ApplicationServices.MessageDialogButtonGroup.OK, "Bellero.Recipe.Localization"));
        }
    }

    /// <summary>Why an import failed: the key of the message to show.</summary>
    internal sealed class RecipeImportErrorInfo
    {
        public RecipeImportErrorInfo(string errorMessageKey) => ErrorMessageKey = errorMessageKey;

        public string ErrorMessageKey { get; }
    }
}
