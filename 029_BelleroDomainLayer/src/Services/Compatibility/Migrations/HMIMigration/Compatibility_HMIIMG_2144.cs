/*
 * Adds a target-not-supported error to the project's validation feedback when the runtime series
 * and model recorded in the target .dat file are not supported. Migrate returns early if that file
 * is missing. AddValidationErrorForKanpaiTarget reads the series and model from the TargetInfo
 * property and asks TargetHelper.CanSupportModel. Only a negative answer leads
 * CreateSystemArchitectureFeedbackError to append the error and write the validation data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.DomainLayer.Services.Target;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// The migrators for HMIIMG-2144
    /// </summary>
    internal class Compatibility_HMIIMG_2144 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string _currentProjectCachePath;
        private readonly string _targetDatFilePath;

        public Compatibility_HMIIMG_2144(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            // With a null cache path both fields stay null; File.Exists(null) returns false, so
            // Migrate then does nothing.
            if (currentProjectCachePath != null)
            {
                _targetDatFilePath = Path.Combine(currentProjectCachePath, TargetDefines.FileName);
                _currentProjectCachePath = currentProjectCachePath;
            }
        }

        public void Migrate()
        {
            if (!File.Exists(_targetDatFilePath)) return;
            AddValidationErrorForKanpaiTarget();
        }

        private void AddErrorFromFeedbackItems(ICollection<object> actualFeedbackItem, IDictionary<string, object> systemArchitectureError)
        {
            actualFeedbackItem.Add(systemArchitectureError);
        }

        private void AddValidationErrorForKanpaiTarget()
        {
            var jsonData = File.ReadAllText(_targetDatFilePath);
            
            // Each failed lookup ends the migration silently: data that is not a JSON object, no
            // Properties list, no TargetInfo entry, or no Value list in it.
            if (!(JsonHelper.Deserialize(jsonData) is IDictionary<string, object> serializedData)) return;
            if (!serializedData.TryGetValue("Properties", out IList<object> projectProperries)) return;

            // name is shared by the lambdas below as the out target of each Name lookup. An entry
            // is taken only when its Name equals the wanted constant.
            var name = string.Empty;
            if (!(projectProperries.FirstOrDefault(x => x is IDictionary<string, object> && ((IDictionary<string, object>)x).TryGetValue("Name", out name) && name.Equals(TargetDefines.TargetInfo)) is IDictionary<string, object> projectPropertiesAsDictionary)) return;
            if (!projectPropertiesAsDictionary.TryGetValue("Value", out IList<object> targetInfo)) return;

            // A missing series or model leaves an empty string, which is still passed to
            // CanSupportModel rather than skipping the check.
            var runTimeS =string.Empty;
            var runTimeSeries= targetInfo.FirstOrDefault(x => x is IDictionary<string, object> && ((IDictionary<string, object>)x).TryGetValue("Name", out name) && name.Equals(TargetDefines.RuntimeSeries)) as IDictionary<string, object>;
            if (runTimeSeries != null && runTimeSeries.TryGetValue("Value", out string seriesValue))
                runTimeS = seriesValue;

            var runTimeModel =string.Empty;
            var runTimeModels= targetInfo.FirstOrDefault(x => x is IDictionary<string, object> && ((IDictionary<string, object>)x).TryGetValue("Name", out name) && name.Equals(TargetDefines.RuntimeModel)) as IDictionary<string, object>;
            if (runTimeModels != null && runTimeModels.TryGetValue("Value", out string modelValue))
                runTimeModel = modelValue;

            if (TargetHelper.CanSupportModel(runTimeS, runTimeModel)) return;

            CreateSystemArchitectureFeedbackError();
        }

        private void CreateSystemArchitectureFeedbackError()
        {
            var targetNotSupportedFeedbackItem = new SystemArchitectureFeedbackItem(
                new ErrorIdentifier(ErrorLevels.Error, "BUILD_ERROR_MESSAGE_TARGET_NOT_SUPPORTED"),
                ServiceType.SystemArchitectureService, "Target", 0, 0, "TargetInfo.RuntimeSeries")
                .GetSaveDictionary();

            var serializedFeedbackItems =
                ValidationCompatibilityHelpers.ReadValidationData(_currentProjectCachePath);
            // Missing or empty validation data is replaced by a model with an empty FeedbackItems
            // list, so the error can still be recorded.
            if (serializedFeedbackItems == null || serializedFeedbackItems.Count == 0)
            {
                serializedFeedbackItems = new Dictionary<string, object>()
                {
                    {"FeedbackItems", new List<object>()}
                };
            }

            var feedbackItems = ValidationCompatibilityHelpers.TryGetFeedbackItems(serializedFeedbackItems, out var hasValidationDataFeedbackItems);
            if (!hasValidationDataFeedbackItems)
            {
                return;
            }

            // The error is appended without checking for an existing one, so running this
            // migration twice on an unsupported target records it twice.
            AddErrorFromFeedbackItems(feedbackItems, targetNotSupportedFeedbackItem);

            ScreenMigrator.Write("Validations.dat", serializedFeedbackItems);
        }
    }
}
