/*
 * Rewrites the validation feedback list stored in Validations.dat. Migrate reads the file through
 * ScreenMigrator and walks each entry of its FeedbackItems list. It renames the bound property of
 * logging-group items to its ExportData form and drops converter items that Migrate_HMIIMG_2435
 * picks out. It writes the dictionary back through ScreenMigrator only when at least one entry
 * changed, so a file without FeedbackItems, or whose FeedbackItems isn't a List<object>, stays as
 * it was.
 */
using System.Collections.Generic;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System;
    using Bellero.DomainLayer.Interface;
    using Bellero.Infrastructure.Interfaces.Compatibility;
    using JetBrains.Annotations;

    internal class Compatibility_HMIIMG_124 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private const string FileName = "Validations.dat";

        public Compatibility_HMIIMG_124([NotNull] string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        public void Migrate()
        {
            IDictionary<string, object> deserializedDictionary = ScreenMigrator.Read(FileName);
            // A null result means there is nothing to migrate, so the method ends without writing
            // anything.
            if (deserializedDictionary == null)
            {
                return;
            }

            // Set by every rename or removal below; it alone decides whether the file is written
            // back at the end.
            bool isFileModified = false;

            object deserializedFeedbackItems;
            if (deserializedDictionary.TryGetValue("FeedbackItems", out deserializedFeedbackItems))
            {
                if (deserializedFeedbackItems is List<object> feedbackItems)
                {
                    // Matching items are collected here and removed after the loop, because
                    // removing from a List<T> while a foreach enumerates it throws
                    // InvalidOperationException.
                    List<object> itemsToRemove = new List<object>();
                    foreach (object deserializedFeedbackItem in feedbackItems)
                    {
                        if (deserializedFeedbackItem is IDictionary<string, object> feedbackItem)
                        {
                            if (feedbackItem.TryGetValue("Type", out string typeName))
                            {
                                if (typeName.Equals("LoggingGroupFeedbackItem"))
                                {
                                    if (feedbackItem.TryGetValue("Extension", out IDictionary<string, object> extension))
                                    {
                                        if (extension.TryGetValue("PropertyName", out string propertyName))
                                        {
                                            // Only the exact values FileName and FolderName are
                                            // moved under ExportData, e.g. FileName becomes
                                            // ExportData.FileName. Any other name, including one
                                            // that already has the prefix, stays as it is, so a
                                            // second run changes nothing here.
                                            if (propertyName.Equals("FileName"))
                                            {
                                                extension["PropertyName"] = "ExportData.FileName";
                                                isFileModified = true;
                                            }
                                            else if (propertyName.Equals("FolderName"))
                                            {
                                                extension["PropertyName"] = "ExportData.FolderName";
                                                isFileModified = true;
                                            }
                                        }
                                    }
                                }
                                else if (typeName == "ConverterFeedbackItem")
                                {
                                    // A converter item is dropped from FeedbackItems only when its
                                    // Identifier carries the range error key checked below.
                                    if (Migrate_HMIIMG_2435(feedbackItem))
                                    {
                                        itemsToRemove.Add(deserializedFeedbackItem);
                                        isFileModified = true;
                                    }
                                }
                            }
                        }
                    }

                    itemsToRemove.ForEach(x => feedbackItems.Remove(x));
                }
            }

            // Write modified file
            if (isFileModified)
            {
                ScreenMigrator.Write(FileName, deserializedDictionary);
            }
        }

        /// <summary>
        /// Returns true only for an item whose Identifier dictionary holds ErrorMessageKey equal to
        /// ERROR_MESSAGE_RANGE. A missing Identifier, a missing key or any other key yields false,
        /// and the item is kept.
        /// </summary>
        private bool Migrate_HMIIMG_2435(IDictionary<string, object> feedbackItem)
        {
            if (feedbackItem.TryGetValue("Identifier", out IDictionary<string, object> identifier))
            {
                if (identifier.TryGetValue("ErrorMessageKey", out string errorMessageKey))
                {
                    if (errorMessageKey == "ERROR_MESSAGE_RANGE")
                        return true;
                }
            }

            return false;
        }
    }
}
