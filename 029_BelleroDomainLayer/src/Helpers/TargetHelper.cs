using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Services.Target;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// Contains  the helper methods around target
    /// </summary>
    public static class TargetHelper
    {
        /// <summary>
        /// Checks the target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The boolean value</returns>
        private static bool CheckTarget(ITarget target)
        {
            var isModelRequired = false;
            // The device opts in through OutputModelName holding the text "true"
            // (case-insensitive); a missing target or unparsable text means no model.
            if (bool.TryParse(target?.TargetDeviceInfo?.OutputModelName, out bool status) && status)
            {
                isModelRequired = true;
            }

            return isModelRequired;
        }

        /// <summary>
        /// Sets target model name to Preference.
        /// </summary>
        /// <param name="preference">The preference.</param>
        /// <param name="target">The target.</param>
        public static void SetTargetModelValue(IPropertyCollectionCore preference, ITarget target)
        {
            // The indexer is read before target is checked, so preference must not be null. With a
            // null target and an unset preference, nothing is written.
            if (preference[TargetDefines.ModelName] != null || target != null)
            {
                var isModelRequired = CheckTargetModel(target);

                SetPreferenceModelName(preference, isModelRequired, target);
            }
        }

        /// <summary>
        /// Checks the target model.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>The check status of the Target Model</returns>
        private static bool CheckTargetModel(ITarget target)
        {
            return CheckTarget(target);
        }

        /// <summary>
        /// Sets the name of the preference model.
        /// </summary>
        /// <param name="preference">The preference.</param>
        /// <param name="isModelRequired">if set to <c>true</c> [is model required].</param>
        /// <param name="target">The target.</param>
        private static void SetPreferenceModelName(IPropertyCollectionCore preference, bool isModelRequired, ITarget target)
        {
            if (isModelRequired)
            {
                // This runs only when CheckTarget returned true, and that in turn needs target and
                // TargetDeviceInfo to be non-null.
                preference[TargetDefines.ModelName] = target.TargetDeviceInfo.BaseboardId;
            }
            else
            {
                // When no model is required the stored value is cleared to empty rather than left
                // unchanged.
                preference[TargetDefines.ModelName] = string.Empty;
            }
        }
    }
}
