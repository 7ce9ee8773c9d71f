/*
 * Pairs an enumeration's integer value with a display text that is localized when a key is given
 * and falls back to the default text otherwise. The text is worked out in the constructor and
 * again on each locale change, and that second call raises change notifications for bindings.
 */
using System;
using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.ScriptServices.Services.Helper
{
    [Serializable]
    public class EnumValueItem : IEnumValueItem, IEquatable<EnumValueItem>, INotifyPropertyChanged
    {
        private string defaultDisplayText;
        private string displayText;

        public EnumValueItem(int value, string defaultText, string localizationKey = null)
        {
            Value = value;

            LocalizationKey = localizationKey;
            defaultDisplayText = defaultText;
            // Set through the private setter, so no notification is raised during construction.
            DisplayText = GetEnumDisplayText();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string LocalizationKey { get; private set; }

        public string DefaultDisplayText => defaultDisplayText;

        /// <summary>
        /// Where the localization key is looked up.
        /// </summary>
        public string ResourcePath => Constants.StringConstants.PropertyInspectorLocalizationAssembly;

        public string DisplayText
        {
            get => displayText;
            private set => displayText = value;
        }

        public int Value { get; private set; }

        public bool Equals(EnumValueItem other)
        {
            if (other == null)
            {
                return false;
            }

            // The display text takes part in equality, so two items can stop being equal after a
            // locale change; the hash uses only Value and does not change.
            return Value == other.Value && DisplayText == other.DisplayText;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EnumValueItem);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public void UpdateEnumItemsOnLocaleChange()
        {
            DisplayText = GetEnumDisplayText();
            OnPropertyChanged(nameof(DisplayText));
            // Both names are raised, although only the display text has changed.
            OnPropertyChanged(nameof(LocalizationKey));
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string GetLocalizedDisplayText(string localizationKey)
        {
            return LocExtension.GetLocalizedValue<string>("Bellero.PropertyInspector.Localization:LocalizedStrings:" + localizationKey);
        }

        private string GetEnumDisplayText()
        {
            // Spaces are removed from the key before lookup, e.g. "Very High" is looked up as
            // "VeryHigh"; a missing key or a null lookup result gives the default text.
            return LocalizationKey == null ? defaultDisplayText : GetLocalizedDisplayText(LocalizationKey.Replace(" ", string.Empty)) ?? defaultDisplayText;
        }
    }
}
