using System.Collections.Generic;
using System.Linq;
using Domain.Core.Scripting;
using Domain.Core.TargetManagement;

namespace Bellero.Modules.ScreenDesign.Helpers
{
    /// <summary>What the script editors are told when they start about the target the project is made for.</summary>
    internal static class TextScriptEditorInitMessageHelper
    {
        /// <summary>
        /// The names of the trigger blocks that the target (its operating system and type) does not run; the brand
        /// of a block is not this list's concern, so each block is checked for its own brand.
        /// </summary>
        public static IList<string> GetNonTargetSupportedItems(string targetOs, string targetType, IScriptDefinitionStore scriptDefinitionStore)
        {
            var targetInfo = new TargetDeviceInfo { TargetOS = targetOs, TargetType = targetType };
            return scriptDefinitionStore.GetScriptDefinitions(ScriptBlockType.TriggerBlock)
                                        .Where(definition => !ScreenHelper.IsScriptBlockAvailable(definition, targetInfo, definition.AvailabilityInfo?.SupportedBrand, false))
                                        .Select(definition => definition.Name)
                                        .ToList();
        }
    }
}
