/*
 * Reads a project's Validations.dat as JSON and passes each feedback item of a requested Type to a
 * callback. The path overload loads the file and delegates to the dictionary overload. That
 * overload gets the FeedbackItems list through TryGetFeedbackItems and calls the action on every
 * dictionary entry whose Type matches.
 */
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
using Bellero.DomainLayer.Interface;

    internal static class ValidationCompatibilityHelpers
    {
        internal static void MigrateFeedbackItem(string feedbackItemType, string projectPath, Action<IDictionary<string, object>> action)
        {
            IDictionary<string, object> validationData = ValidationCompatibilityHelpers.ReadValidationData(projectPath);
            ValidationCompatibilityHelpers.MigrateFeedbackItem(feedbackItemType, validationData, action);
        }

        /// <summary>
        /// A null dictionary, as produced when the file is missing or empty, makes the call do
        /// nothing.
        /// </summary>
        internal static void MigrateFeedbackItem(string feedbackItemType, IDictionary<string, object> validationDat, Action<IDictionary<string, object>> action)
        {
            if (validationDat == null)
            {
                return;
            }

            bool result;
            List<object> feedBacks = ValidationCompatibilityHelpers.TryGetFeedbackItems(validationDat, out result);

            if (result && feedBacks != null)
            {
                foreach (object feedback in feedBacks)
                {
                    if (feedback is IDictionary<string, object> feedbackItem)
                    {
                        // Type must equal the requested name exactly; items of other types and
                        // non-dictionary entries are skipped.
                        if (feedbackItem.TryGetValue("Type", out string type) && type == feedbackItemType)
                        {
                            action(feedbackItem);
                        }
                    }
                }
            }
        }

        internal static IDictionary<string, object> ReadValidationData(string ProjectFile)
        {
            string validationFilePath = Path.Combine(ProjectFile, "Validations.dat");

            // A missing file and empty content both yield null rather than an exception.
            if (!File.Exists(validationFilePath))
            {
                return null;
            }

            string fileContent = string.Empty;

            using (StreamReader reader = File.OpenText(validationFilePath))
            {
                fileContent = reader.ReadToEnd();
            }

            if (string.IsNullOrEmpty(fileContent))
            {
                return null;
            }

            // If the JSON root is not an object dictionary, the cast gives null.
            return JsonHelper.Deserialize(fileContent) as IDictionary<string, object>;
        }

        /// <summary>
        /// result is true only when FeedbackItems holds a List&lt;object&gt;. A null input or a
        /// missing key returns an empty list with false, and a value of another type returns null
        /// with false.
        /// </summary>
        internal static List<object> TryGetFeedbackItems(IDictionary<string, object> validationData, out bool result)
        {
            object value = new object();
            List<object> feedbackItems = new List<object>();

            result = false;
            if (validationData == null)
            {
                return feedbackItems;
            }

            if (validationData.TryGetValue("FeedbackItems", out value))
            {
                feedbackItems = value as List<object>;
                result = feedbackItems != null;
            }

            return feedbackItems;
        }
    }
}
