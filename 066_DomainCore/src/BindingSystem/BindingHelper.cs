using System;

namespace Domain.Core.BindingSystem
{
    public static class BindingHelper
    {
        private const string EquipmentQualifier = nameof(BindingType.Equipment) + ".";

        /// <summary>The text of a binding to an equipment ("Equipment.PLC1") without its qualifier ("PLC1"); other texts as they are.</summary>
        public static string TrimEquipmentNameFromBinding(string bindingText) =>
            bindingText != null && bindingText.StartsWith(EquipmentQualifier, StringComparison.OrdinalIgnoreCase)
                ? bindingText.Substring(EquipmentQualifier.Length)
                : bindingText;
    }
}
