/*
 * Supplies localized names and navigation targets for the language undo and redo commands,
 * choosing table or text wording by whether the type argument is LanguageTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.Core.Events;
using Bellero.Core.Localization;
using Domain.Core.Common;
using Domain.Core.LanguageManagement;

namespace Bellero.Modules.LanguageTable.UndoRedo
{
    internal static class LanguageUndoRedoHelper
    {
        private static string GetLocalizationText(string name)
            => LocalizationTextProvider.Default.GetLocalizedText("Bellero.LanguageTable.Localization", name);

        public static string GetName<T>(ICollection<T> models)
        {
            // Any type other than LanguageTable is cast to LanguageText and named by the first
            // item's Id. Cast fails on other element types, and First fails on an empty
            // collection.
            if (typeof(T) != typeof(Domain.Core.LanguageManagement.LanguageTable))
            {
                return models.Cast<LanguageText>().First().Id.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }

            return models.Cast<Domain.Core.LanguageManagement.LanguageTable>().First().Name;
        }

        public static string GetModuleDescriptionSingular<T>()
        {
            // The singular and plural keys are both read from the language table localization
            // resource.
            var description = typeof(T) == typeof(Domain.Core.LanguageManagement.LanguageTable)
                ? "TAB_LANGUAGETABLE_TITLE"
                : "LANGUAGETEXT_TITLE";
            return GetLocalizationText(description);
        }

        public static string GetModuleDescriptionPlural<T>()
        {
            var description = typeof(T) == typeof(Domain.Core.LanguageManagement.LanguageTable)
                ? "TAB_LANGUAGETABLES_TITLE"
                : "LANGUAGETEXTS_TITLE";
            return GetLocalizationText(description);
        }

        public static NavigateToViewEventArgs GetNavigationArgs(Guid? textId = null, string? propertyFullName = null)
        {
            var navigateToViewEventArgs = new NavigateToViewEventArgs("LanguageTableEditor");
            // Without a text id, the arguments open the editor view with nothing selected. With
            // one, they add a LanguageText target that carries the optional property name.
            if (textId != null)
            {
                var identifier = new NavigationObjectIdentifier(ObjectType.LanguageText, null, textId.Value, null, propertyFullName);
                navigateToViewEventArgs.ObjectsToNavigate.Add(identifier);
            }
            return navigateToViewEventArgs;
        }
    }
}
