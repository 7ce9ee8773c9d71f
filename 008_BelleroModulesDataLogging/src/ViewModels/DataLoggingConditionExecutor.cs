/*
 * A condition executor set up with one DataLoggingConditionTypes value. Its helper shows or hides
 * a property view model and its target property together.
 */
using Bellero.PropertyInspector.ViewModels;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo;

namespace Bellero.Modules.DataLogging.ViewModels
{
    public partial class DataLoggingConditionExecutor : IConditionExecutor
    {
        /// <summary>
        /// The condition kind passed to the constructor.
        /// </summary>
        private DataLoggingConditionTypes recipeConditionType;

        public DataLoggingConditionExecutor(DataLoggingConditionTypes conditionType)
        {
            recipeConditionType = conditionType;
        }

        /// <summary>
        /// Keeps three flags consistent, so that visible means not hidden on both the view model
        /// and its TargetProperty. TargetProperty must be non-null.
        /// </summary>
        private void SetPropertyVisible(AbstractPropertyViewModel abstractPropertyViewModel, bool isPeriodic)
        {
            abstractPropertyViewModel.IsPropertyVisible = isPeriodic;
            abstractPropertyViewModel.Hidden = !isPeriodic;
            abstractPropertyViewModel.TargetProperty.Hidden = !isPeriodic;
        }

        public enum DataLoggingConditionTypes
        {
            ExportData,
            DataLocation,
            ConditionalType,
            All
        }
    }
}
