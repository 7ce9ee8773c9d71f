using System;
using System.Globalization;
using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.PropertySystem;
using Domain.Core.ValidationSystem;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    /// <summary>
    /// Provides some helper methods for script block view functionality.
    /// </summary>
    public static class ScriptBlockHelper
    {
        /// <summary>
        /// Applies actions for specified <see cref="BlockPropertyItem"/>.
        /// </summary>
        /// <param name="propertyItem">Property item to process whach must have proper property object as <see cref="BlockPropertyItem.Property"/>.</param>
        /// <param name="actions">Condition action to apply to property item.</param>
        public static void ApplyActionsForBlockItems(BlockPropertyItem propertyItem, PropertyConditionActions actions)
        {
            if (propertyItem is null)
            {
                throw new ArgumentNullException(nameof(propertyItem));
            }

            if (actions is null)
            {
                throw new ArgumentNullException(nameof(actions));
            }

            // Actions are applied in order, so a later action overrides an earlier one on the same
            // flag.
            actions.ForEach(action =>
            {
                switch (action.ActionType)
                {
                    case ConditionActionType.Visible:
                        propertyItem.IsVisible = true;
                        break;
                    case ConditionActionType.NotVisible:
                        propertyItem.IsVisible = false;
                        break;
                    case ConditionActionType.Editable:
                        propertyItem.IsEditable = true;
                        break;
                    case ConditionActionType.NotEditable:
                        propertyItem.IsEditable = false;
                        break;
                    // This only hides the item. The allowed enums are not changed here.
                    case ConditionActionType.NotVisibleAllowedEnum:
                        propertyItem.IsVisible = false;
                        break;
                    // Update reloads the item's state through Refresh.
                    case ConditionActionType.Update:
                        propertyItem.Refresh();
                        break;
                    // Any other action type is ignored.
                    case ConditionActionType.SetAllowedEnum:
                        SetAllowedEnumAction(propertyItem, action);
                        break;
                }
            });
        }

        /// <summary>
        /// Handles action and applies IncludedEnums/ExcludedEnums to specified propertyItem
        /// </summary>
        /// <param name="propertyItem">PropertyItem to which restrictions should be applied.</param>
        /// <param name="action">Action to apply.</param>
        private static void SetAllowedEnumAction(BlockPropertyItem propertyItem, ConditionAction action)
        {
            if ((propertyItem is BlockEnumPropertyItem enumPropertyItem))
            {
                // For a non-enum item this does nothing. If the action carries no allowed list,
                // the item gets an empty supported set instead of keeping its old one.
                enumPropertyItem.SupportedEnums = (action as SetAllowedValueAction)?.AllowedEnums ?? Array.Empty<EnumValueDefinition>();
            }
        }

        public static string GetCommandDescription(string blockLocalizationKey, string msgLocalizationKey, string localizationKey)
        {
            // With no block key, the plain message for localizationKey is returned. Otherwise the
            // block's localized name is put into the msgLocalizationKey format text.
            if (string.IsNullOrEmpty(blockLocalizationKey))
            {
                return LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", localizationKey);
            }

            var msgLocalizedText = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.ScreenDesign.Localization", msgLocalizationKey);
            var blockText = LocalizationTextProvider.Default.GetLocalizedText(
                "Bellero.ScreenDesign.Localization", blockLocalizationKey);

            return string.Format(CultureInfo.CurrentCulture, msgLocalizedText, blockText);
        }

        /// <summary>
        /// The internal names of the equipment that a save action can write to. No driver catalogue of the project
        /// names them, so the list is empty and the equipment selector offers every equipment.
        /// </summary>
        public static string[] SupportedSaveActionsEquipmentInternalNames { get; } = Array.Empty<string>();
    }
}
