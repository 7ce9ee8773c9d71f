/*
 * Hides the properties impacted by the project-settings condition while Enable is set on the
 * settings, and shows them again when it is cleared.
 */
namespace Bellero.Modules.Project.ViewModels.Project
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Project;
    using Bellero.PropertyInspector.ViewModels;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

    /// <summary>
    /// PasswordSettingsConditionExecutor
    /// </summary>
    public class PasswordSettingsConditionExecutor : IConditionExecutor
    {
        /// <summary>
        /// Executes the specified condition determiner.
        /// </summary>
        /// <param name="conditionDeterminer">The condition determiner.</param>
        /// <param name="conditionImpactedProperties">The condition impacted properties.</param>
        public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
        {
            // The determiner is cast directly and throws if it is not an
            // AbstractPropertyViewModel. Only its TargetObject is checked softly against
            // IProjectSettings.
            var projectSettings = ((AbstractPropertyViewModel)conditionDeterminer).TargetObject as IProjectSettings;
            // Any other target leaves every impacted property's visibility unchanged.
            if (projectSettings != null)
            {
                // Enable true sets each impacted property to hidden and Enable false sets it to
                // visible. An empty list does nothing.
                foreach (var condition in conditionImpactedProperties)
                {
                    ((AbstractPropertyViewModel)condition).IsPropertyVisible = !projectSettings.Enable;
                }
            }
        }
    }
}
