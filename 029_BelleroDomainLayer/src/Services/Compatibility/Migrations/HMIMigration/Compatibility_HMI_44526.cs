/*
 * Looks for logged validation feedback about file or folder names on logging groups and
 * revalidates the affected properties. Migrate reads the Validations.dat JSON from the project
 * cache folder and walks its FeedbackItems list. For each LoggingGroupFeedbackItem whose
 * ErrorMessageKey is one of three matched keys, it takes the group ID and property path from the
 * item's Extension. ValidateLoggingGpErrors loads that group through a per-run cache, revalidates
 * the property, and writes the group back through the logging service when validation reports one
 * of those keys at Success level. The logging service and validator are resolved lazily from
 * DomainServiceLocator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    public class Compatibility_HMI_44526 : ICompatibilityMigrator
    {
        [NonSerialized]
        private ILoggingService loggingService;
        [NonSerialized]
        private IPropertyValidationManager validator;
        string projectPath;
        private string FileName = "Validations.dat";
        
        public Compatibility_HMI_44526(string currentProjectCachePath)
        {
            projectPath = currentProjectCachePath;
        }
        /// <summary>
        /// Resolved on first use and then kept; if DomainServiceLocator.Default is null the field
        /// stays null, so resolution is tried again on the next access.
        /// </summary>
        protected ILoggingService LoggingService { get => loggingService ?? (loggingService = DomainServiceLocator.Default?.Resolve<ILoggingService>()); }
        protected IPropertyValidationManager Validator { get => validator ?? (validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>()); }
        
        public void Migrate()
        {
            string typeName = "LoggingGroupFeedbackItem";
            // Null means the file is missing, empty or not a JSON object, and the migration then
            // does nothing.
            IDictionary<string, object> validationData = ReadValidationData(projectPath);
            // Shared by every feedback item in this run, so a logging group named by several items
            // is fetched from the logging service once and revalidated as the same instance.
            IDictionary<int, ILoggingGroup> loadedLoggingGp = new Dictionary<int, ILoggingGroup>();
            List<object> loggingGroupList = new List<object>();
            if (validationData == null)
            {
                return;
            }

            var validationDataValue = new Object();

            if (validationData.TryGetValue("FeedbackItems", out validationDataValue))
            {
                var lstFeedbackItems = validationDataValue as List<object>;
                if (lstFeedbackItems != null)
                {
                    foreach (var item in lstFeedbackItems)
                    {
                        var feedBackItem = item as IDictionary<string, object>;
                        // Entries that are not dictionaries, or that have no Type, are skipped.
                        if (feedBackItem != null && feedBackItem.TryGetValue("Type", out string type))
                        {
                            if (type == typeName)
                            {
                                IDictionary<string, object> identifier = null;
                                if (feedBackItem.TryGetValue("Identifier", out identifier))
                                {
                                    string propertyName;
                                    if (identifier.TryGetValue("ErrorMessageKey", out propertyName))
                                    {
                                        // Only the undefined, empty file name and empty folder
                                        // name keys lead to revalidation; other errors on logging
                                        // groups are left alone.
                                        if (IsErrorKeyMatched(propertyName))
                                        {
                                            IDictionary<string, object> extension;
                                            if (feedBackItem.TryGetValue("Extension", out extension))
                                            {
                                                // Check if there is any error messages before removing the HIDDEN property.
                                                ValidateLoggingGpErrors(loadedLoggingGp, extension);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain string equality, so the match is case-sensitive.
        /// </summary>
        private static bool IsErrorKeyMatched(string key)
        {
            return key == ErrorMessageKeyConstants.ERROR_MESSAGE_UNDEFINED ||
                key == ErrorMessageKeyConstants.ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY ||
                key == ErrorMessageKeyConstants.ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY;
        }

        /// <summary>
        /// The JSON ID arrives as a long and is narrowed to int; in an unchecked context, an ID
        /// above int.MaxValue wraps to a different key.
        /// </summary>
        private ILoggingGroup GetLoggingGroup(IDictionary<int, ILoggingGroup> loadedLoggingGp, long loggingGroupID)
        {
            ILoggingGroup loggingGroup;
            int loggingGroupId = (int)loggingGroupID;
            loadedLoggingGp.TryGetValue(loggingGroupId, out loggingGroup);
            // Only groups that were found go into the cache, so an ID the service cannot resolve
            // is looked up again each time it appears.
            if (loggingGroup == null)
            {
                loggingGroup = LoggingService?.FindLoggingGroupByID(loggingGroupId);
                if (loggingGroup != null)
                {
                    loadedLoggingGp.Add(loggingGroupId, loggingGroup);
                }
            }
            return loggingGroup;
        }

        private IDictionary<string, object> ReadValidationData(string ProjectFile)
        {
            // The argument is the project cache folder; the data file sits directly inside it.
            string file = System.IO.Path.Combine(ProjectFile, FileName);
            if (!File.Exists(file))
                return null;

            var fileData = string.Empty;
            using (StreamReader sr = File.OpenText(file))
            {
                fileData = sr.ReadToEnd();
                
            }

            // The 'as' cast also yields null when the JSON root is an array or a scalar rather
            // than an object.
            return string.IsNullOrEmpty(fileData) ? null :  JsonHelper.Deserialize(fileData) as IDictionary<string, object>;          
        }
        
        /// <summary>
        /// Persists the group as it stands after ValidatePropertiesCollection has run on it in
        /// ValidateLoggingGpErrors.
        /// </summary>
        private void RemoveHiddenProperty(ILoggingGroup loggingGroup)
        {           
            LoggingService.UpdateLoggingGroup(loggingGroup);
        }

        /// <summary>
        /// Returns false only when validation clears one of the matched keys (Success: the properties are hidden); in
        /// that case the group has already been written back.
        /// </summary>
        private bool ValidateLoggingGpErrors(IDictionary<int, ILoggingGroup> loadedLoggingGp, IDictionary<string, object> extension)
        {
            long loggingGroupID;
            string propertyName;
            bool pass = true;

            // Both the group ID and the property path must be present; otherwise nothing is
            // validated and the result stays true.
            if (extension.TryGetValue("LoggingGroupID", out loggingGroupID) &&
                extension.TryGetValue("PropertyName", out propertyName))
            {

                var loggingGroup = GetLoggingGroup(loadedLoggingGp, loggingGroupID);
                if (loggingGroup != null && loggingGroup is ILoggingGroup)
                {
                    // PropertyName is a dotted path, so "A.B" becomes the segments ["A", "B"] for
                    // a nested lookup.
                    IProperty property = loggingGroup.Properties?.GetProperty(propertyName.Split('.'));

                    if (property != null)
                    {
                        Dictionary<string, object> contextParameters = new Dictionary<string, object>();
                        contextParameters.Add("LoggingGroup", loggingGroup);
                        contextParameters.Add("Properties", loggingGroup.Properties);
                        // Properties wrapped in an IValueContainer are validated on their inner
                        // Data, not the wrapper; the context dictionary gives rules access to the
                        // whole group and its property collection.
                        var getErrors = Validator?.ValidateWithParameters(loggingGroup, property, property.Value is IValueContainer ? ((IValueContainer)property.Value).Data : property.Value, new ReadOnlyDictionary<string, object>(contextParameters));
                        (loggingGroup as IModelValidate)?.ValidatePropertiesCollection(new List<IProperty>() { property } );

                        // A null result, including when no validator could be resolved, leaves
                        // pass at true and writes nothing.
                        if (getErrors != null)
                        {
                            // For example, a result holding ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY
                            // at Success level makes pass false, while the same key at any other
                            // level keeps it true.
                            pass = !getErrors.Any(error => (IsErrorKeyMatched(error.ErrorMessageKey) && error.Level == ErrorLevels.Success));
                            if (!pass)
                            {
                                RemoveHiddenProperty(loggingGroup);
                            }
                        }
                    }
                }
            }
            return pass;            
        }

    }
}
