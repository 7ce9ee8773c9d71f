/*
 * Pairs a fixed key with a localization key; Value looks its text up on every read, so
 * OnLanguageChanged only has to notify bindings to show the new language.
 */
using Bellero.Core.Localization;
using Prism.Mvvm;

namespace Bellero.Modules.RecipeManagement.ViewModels
{
    public class GroupEditorSelectionItem : BindableBase
    {
        public GroupEditorSelectionItem(string key, string localizationKey)
        {
            Key = key;
            LocalizationKey = localizationKey;
        }

        public string LocalizationKey { get; }

        public string Key { get; }

        public string Value => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", LocalizationKey);

        public void OnLanguageChanged() => RaisePropertyChanged(nameof(Value));
    }
}
