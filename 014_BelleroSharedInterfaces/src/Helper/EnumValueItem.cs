/*
 * A display item for one enum value whose text comes from the localization lookup when a key is
 * set, else from the default text. The constructor resolves the text once.
 * UpdateEnumItemsOnLocaleChange resolves it again and notifies bindings.
 */
using System;
using System.ComponentModel;
using Bellero.SharedInterfaces.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.SharedInterfaces.Helper
{
    /// <summary>
    /// A display item for one enumeration value. Its text comes from the localization key, looked up
    /// in the given resource path (the property inspector's strings when none is given), else from the
    /// default text.
    /// </summary>
    [Serializable]
    public class EnumValueItem : IEnumValueItem, IEquatable<EnumValueItem>, INotifyPropertyChanged
    {
        private readonly string resourcePath;

        public EnumValueItem(int value, string defaultText, string localizationKey = null, string resourcePath = null)
        {
            Value = value;
            DefaultDisplayText = defaultText;
            LocalizationKey = localizationKey;
            this.resourcePath = resourcePath;
            DisplayText = GetEnumDisplayText();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string DefaultDisplayText { get; private set; }

        public string DisplayText { get; private set; }

        public string LocalizationKey { get; private set; }

        /// <summary>
        /// A null path passed to the constructor falls back to the property inspector's resource
        /// constant.
        /// </summary>
        public string ResourcePath => resourcePath ?? StringConstants.PropertyInspectorLocalizationAssembly;

        public int Value { get; private set; }

        public bool Equals(EnumValueItem other)
        {
            // Equal items always share Value, so a hash of Value alone stays consistent with this
            // equality.
            return other != null && Value == other.Value && DisplayText == other.DisplayText;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EnumValueItem);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        /// <summary>
        /// Call after the culture changes; DisplayText is otherwise fixed from construction.
        /// </summary>
        public void UpdateEnumItemsOnLocaleChange()
        {
            DisplayText = GetEnumDisplayText();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayText)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LocalizationKey)));
        }

        private string GetEnumDisplayText()
        {
            if (string.IsNullOrEmpty(LocalizationKey))
            {
                return DefaultDisplayText;
            }

            // Spaces are stripped from the key: key "Very High" is looked up as ResourcePath +
            // "VeryHigh". A null lookup result falls back to the default text.
            return LocExtension.GetLocalizedValue<string>(ResourcePath + LocalizationKey.Replace(" ", string.Empty)) ?? DefaultDisplayText;
        }
    }
}
