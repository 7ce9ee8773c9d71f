/*
 * Pairs a raw string value with a localization key so that a bound view can show a translated
 * label for that value.
 */
namespace Bellero.Modules.Recipe.ViewModels
{
    using System.Linq.Expressions;
    using Bellero.Infrastructure.Constants;
    using Microsoft.Practices.Prism.Mvvm;
    using WPFLocalizeExtension.Extensions;

    public class RecipeBoolValue : BindableBase
    {
        private readonly string _localizationKey;

        public RecipeBoolValue(string value, string localizationKey)
        {
            Value = value;
            _localizationKey = localizationKey;
        }

        public string Value { get; set; }

        public string DisplayValue
        {
            get
            {
                // The key is appended to the recipe resource prefix and looked up again on every
                // read, so no translated text is cached between language switches.
                return LocExtension.GetLocalizedValue<string>(Localization.RecipeLocalizationAssembly + _localizationKey);
            }
        }

        public void OnLanguageChange()
        {
            // Nothing else raises a change for DisplayValue, so callers must invoke this after a
            // language switch for bindings to fetch the new text.
            OnPropertyChanged(() => DisplayValue);
        }
    }
}
