namespace Bellero.SharedInterfaces.Interfaces
{
    /// <summary>
    /// Enum value item as it is read from the localization file
    /// </summary>
    public interface IEnumValueItem
    {
        /// <summary>
        /// Default displayed (not localized) value
        /// </summary>
        string DefaultDisplayText { get; }

        /// <summary>
        /// Value that is displayed in the UI
        /// </summary>
        string DisplayText { get; }

        /// <summary>
        /// Localization key to look up the translated string
        /// </summary>
        string LocalizationKey { get; }

        /// <summary>
        /// Resource path where the resource keys are stored in
        /// </summary>
        string ResourcePath { get; }

        /// <summary>
        /// Underlaying value that can be stored during serialization for the actual enum list item
        /// </summary>
        int Value { get; }

        /// <summary>
        /// update items when localization happens
        /// </summary>
        void UpdateEnumItemsOnLocaleChange();
    }
}
