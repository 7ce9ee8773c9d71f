/*
 * Pairs a key with a localization key and exposes display text looked up from the localization
 * resources, re-announcing that text when the UI language changes so bound controls refresh.
 */
using Bellero.Infrastructure.Constants;
using Microsoft.Practices.Prism.Mvvm;
using System.Diagnostics;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    [DebuggerDisplay("LocalizedValue - {Value}, Value - {Key}")]
    public class EnumValueModel<T> : BindableBase
    {
        public EnumValueModel(T key, string localizationKey)
        {
            this.Key = key;
            this.LocalizationKey = localizationKey;
        }

        public string LocalizationKey { get; }

        public T Key { get; }

        /// <summary>
        /// An empty localization key yields an empty string; otherwise the assembly prefix plus the
        /// key is looked up, and a missing entry falls back to Key's own text.
        /// </summary>
        public string Value =>
            string.IsNullOrEmpty(this.LocalizationKey) ? string.Empty
                : LocExtension.GetLocalizedValue<string>($@"{Localization.PropertyInspectorLocalizationAssembly}{this.LocalizationKey}") ?? this.Key?.ToString();

        public void OnLanguageChanged()
        {
            this.OnPropertyChanged("Value");
        }
    }
}
