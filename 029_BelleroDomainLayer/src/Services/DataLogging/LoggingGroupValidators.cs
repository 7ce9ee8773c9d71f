/*
 * Validates the properties of a data logging group. Each property key maps to a function that
 * takes the new value and a dictionary of context objects and returns ErrorIdentifier entries,
 * with each check reporting its error key at Critical or at Success level. A static constructor
 * fills two static lookup tables once. Callers fetch one function by property name through
 * GetValidationFunction or take a whole table. Besides reporting errors, the name and trigger
 * validators set Hidden on the related properties and run ValidationHelper binding validation on
 * them.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.DataLogging
{
    public class LoggingGroupValidators
    {
        #region Fields

        /// <summary>
        /// Holds only the DataLocation validator, a subset of validationFunctions, and is exposed
        /// through GetAllLoggingValidationFunctions.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> allLoggingValidationFunctions;

        /// <summary>
        /// Added to the platform's invalid file-name characters, so ';' and ',' are also rejected
        /// in names checked by GetInvalidCharacters.
        /// </summary>
        private static char[] invalidFileNameChars = ";,".ToCharArray();

        /// <summary>
        /// Added to the platform's invalid path characters for folder names, so a drive-qualified
        /// path such as "C:\logs" fails because of ':'.
        /// </summary>
        private static char[] invalidPathChars = "?*:;,".ToCharArray();

        /// <summary>
        /// Keyed by property path, such as "ExportData.FolderName". Lookups use the default
        /// case-sensitive string comparer.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// Separators that ValidateFolderName checks one at a time: a folder name may not end in
        /// one, and no segment between them may be blank or end in a space.
        /// </summary>
        private static char[] validPathChars = @"\/.".ToCharArray();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Runs once before any static member is used, so both tables are filled before the first
        /// lookup.
        /// </summary>
        static LoggingGroupValidators()
        {
            SetValidationFunctions();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shared by ExportData.FolderName and ExportData.FileName. The "PropertyName" entry of
        /// arg2 chooses which checks apply, and "Properties" supplies the export settings. The
        /// checks run only while export is enabled.
        /// </summary>
        public static IEnumerable<ErrorIdentifier> ValidateName(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errors = new List<ErrorIdentifier>();
            string newValue = Convert.ToString(arg1, CultureInfo.InvariantCulture);
            string propertyName = string.Empty;
            arg2.TryGetValue("PropertyName", out propertyName);
            IPropertyCollection properties = null;
            arg2.TryGetValue("Properties", out properties);
            var exportEnabled = false;
            // Any missing link in the chain hands null to bool.TryParse, which returns false, so a
            // missing Enabled property counts as export disabled.
            bool.TryParse((properties?.GetProperty("ExportData", "Enabled")?.Value as IValueContainer)?.Data?.ToString(), out exportEnabled);
            // folderNameProp is read from ExportData/FileName and fileNameProp from
            // ExportData/FolderName. The empty-value checks below test each property's binding
            // through these variables as assigned here.
            IProperty folderNameProp = properties?.GetProperty("ExportData", "FileName");
            IProperty fileNameProp = properties?.GetProperty("ExportData", "FolderName");
            if (exportEnabled)
            {
                // Clear all name validation errors
                ClearNameErrors(errors);
                // Export is enabled, so both name properties are made visible again before they
                // are checked.
                ResetHiddenProperty(folderNameProp);
                ResetHiddenProperty(fileNameProp);

                // The checks below run only when the value has at least one non-whitespace
                // character. Blank values go to the empty checks instead.
                if (!string.IsNullOrEmpty(newValue) && !string.IsNullOrWhiteSpace(newValue))
                {
                    // Check string length
                    if (newValue.Length > 256)
                    {
                        // Reached for 257 characters or more. A 256-character value takes the
                        // Success branch.
                        errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_STRINGLENGTHOVER"));
                    }
                    else
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_STRINGLENGTHOVER"));
                    }

                    // Check invalid characters

                    if (propertyName == "ExportData.FolderName")
                    {
                        // Folder names go through ValidateFolderName, which checks separators and
                        // trailing spaces as well as characters.
                        if (!ValidateFolderName(newValue))
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_INVALIDCHARACTERS"));
                        }
                        else
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALIDCHARACTERS"));
                        }
                    }
                    else
                    {
                        // Any name other than exactly "FolderName", such as "ExportData.FileName",
                        // gets the file-name character set plus ';' and ','.
                        var invalidChars = GetInvalidCharacters(propertyName);

                        if (newValue.IndexOfAny(invalidChars) >= 0)
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_INVALIDCHARACTERS"));
                        }
                        else
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALIDCHARACTERS"));
                        }
                    }
                }
                else
                {
                    // A blank file name is Critical only if folderNameProp exists and its value is
                    // not a binding. A blank value that matches neither branch adds nothing beyond
                    // the Success entries from ClearNameErrors.
                    if (propertyName == "ExportData.FileName" &&
                        string.IsNullOrWhiteSpace(newValue) &&
                        folderNameProp != null &&
                        !ValidationHelper.IsBinding(folderNameProp.Value))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY"));
                    }

                    if (propertyName == "ExportData.FolderName" &&
                        string.IsNullOrWhiteSpace(newValue) &&
                        fileNameProp != null &&
                        !ValidationHelper.IsBinding(fileNameProp.Value))
                    {
                        errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY"));
                    }
                }
                // Binding values of both properties are validated after the name checks, whether
                // or not any Critical entry was added.
                OnValidateBindingValue(folderNameProp);
                OnValidateBindingValue(fileNameProp);
            }
            else
            {
                // With export disabled, the generic binding keys and all name keys are reported at
                // Success. Both name properties are hidden, so nothing in the value is checked.
                GetGenricErrors(errors);
                // Clear all name validation errors
                ClearNameErrors(errors);
                SetHiddenProperty(folderNameProp);
                SetHiddenProperty(fileNameProp);
            }
            return errors;
        }

        /// <summary>
        /// Adds Success entries for the four name keys. In the enabled path, later checks may add a
        /// Critical entry for the same key, so the list can hold both, Success first.
        /// </summary>
        private static void ClearNameErrors(List<ErrorIdentifier> errors)
        {
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY"));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY"));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALIDCHARACTERS"));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_STRINGLENGTHOVER"));
        }

        /// <summary>
        /// Reports the six binding and converter keys at Success level with an empty argument.
        /// </summary>
        private static void GetGenricErrors(List<ErrorIdentifier> errors)
        {
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_SOURCE_BINDABLE", string.Empty));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_SOURCE_TWOWAYBINDING", string.Empty));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_TARGET_BINDABLE", string.Empty));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_UNDEFINED", string.Empty));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_TYPE_MISMATCH", string.Empty));
            errors.Add(new ErrorIdentifier(ErrorLevels.Success, "FEEDBACKZONE_INVALID_CONVERTERMODE", string.Empty));
        }

        /// <summary>
        /// name must not be null, since Equals is called on it. Only the exact string "FolderName"
        /// selects the path set. Every other name gets the file-name set.
        /// </summary>
        private static char[] GetInvalidCharacters(string name)
        {
            if (name.Equals("FolderName"))
            {
                return Path.GetInvalidPathChars().Concat(invalidPathChars).ToArray();
            }
            return Path.GetInvalidFileNameChars().Concat(invalidFileNameChars).ToArray();
        }

        /// <summary>
        /// Validates only values that ValidationHelper recognises as bindings. Null properties and
        /// plain values are skipped.
        /// </summary>
        private static void OnValidateBindingValue(IProperty newProperty)
        {
            if (newProperty != null && ValidationHelper.IsBinding(newProperty.Value))
            {
                ValidationHelper.ValidateBinding(newProperty.Value);
            }
        }

        /// <summary>
        /// ResetHiddenProperty and SetHiddenProperty ignore a null property, so callers can pass
        /// lookups that found nothing.
        /// </summary>
        private static void ResetHiddenProperty(IProperty property)
        {
            if (property != null)
            {
                property.Hidden = false;
            }
        }

        private static void SetHiddenProperty(IProperty property)
        {
            if (property != null)
            {
                property.Hidden = true;
            }
        }

        /// <summary>
        /// Sets the validation functions.
        /// </summary>
        private static void SetValidationFunctions()
        {
            // Six property keys are registered. Adding a duplicate key would throw
            // ArgumentException in the static constructor and make the class unusable.
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            allLoggingValidationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            // FREQUENCY Logging Control Properties.
            validationFunctions.Add("Frequency", ValidateFrequency);
            validationFunctions.Add("TriggerVariable", ValidateTriggerVariable);
            validationFunctions.Add("ExportData.FolderName", ValidateName);
            validationFunctions.Add("ExportData.FileName", ValidateName);
            validationFunctions.Add("DataLocation", ValidateDataLocation);
            validationFunctions.Add("ExportData.WriteDataTo", ValidateDataStorage);

            allLoggingValidationFunctions.Add("DataLocation", ValidateDataLocation);
        }

        /// <summary>
        /// Location 1 needs an SD card and 2 needs a USB port. Other integers, non-integer values,
        /// a missing TargetService or null device info all produce only the Success entry.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateDataLocation(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errors = new List<ErrorIdentifier>();
            ITargetService targetService = null;
            if (arg2.TryGetValue("TargetService", out targetService))
            {
                if (targetService.Target?.TargetDeviceInfo != null)
                {
                    bool hasSdCard = targetService.Target.TargetDeviceInfo.SDCard > 0;
                    bool hasUsbMemory = targetService.Target.TargetDeviceInfo.UsbPortCount > 0;
                    var location = -1;
                    // ConvertValue parses the invariant-culture string. Only a value it parses as
                    // an int is checked.
                    if (ValidationHelper.ConvertValue<int>(Convert.ToString(arg1, CultureInfo.InvariantCulture), out location))
                    {
                        // Example: location 2 on a device with UsbPortCount 0 gives Critical.
                        // Location 1 with SDCard 3 passes.
                        if ((location == 2 && !hasUsbMemory) || (location == 1 && !hasSdCard))
                        {
                            errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_INVALID_STORAGE", string.Empty));
                        }
                    }
                }
            }
            if (errors.Any() == false)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_STORAGE", null));
            }

            return errors;
        }

        /// <summary>
        /// Uses a different numbering from ValidateDataLocation, as listed below. An unavailable
        /// target only counts as an error while export is enabled.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateDataStorage(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errors = new List<ErrorIdentifier>();
            ITargetService targetService = null;
            IPropertyCollection properties = null;
            if (arg2.TryGetValue("TargetService", out targetService) && arg2.TryGetValue("Properties", out properties))
            {
                if (targetService.Target?.TargetDeviceInfo != null)
                {
                    // The cast throws if the "ExportData;Enabled" entry is missing or does not
                    // hold a bool.
                    var exportEnabled = (bool)properties["ExportData;Enabled"];
                    bool hasSdCard = targetService.Target.TargetDeviceInfo.SDCard > 0;
                    bool hasUsbMemory = targetService.Target.TargetDeviceInfo.UsbPortCount > 0;

                    var seriesName = targetService.Target.TargetDeviceInfo.SeriesName;
                    // Internal memory is assumed present only for the series names "HMIST6" and
                    // "ST6000".
                    var hasInternalMemory = (seriesName == "HMIST6" || seriesName == "ST6000");
                    var location = -1;
                    if (ValidationHelper.ConvertValue<int>(Convert.ToString(arg1, CultureInfo.InvariantCulture), out location))
                    {
                        /*
                         * internal Memory : 2
                         * Usb   : 1
                         * Sd    : 0
                         */
                        if (((location == 2 && !hasInternalMemory) || (location == 1 && !hasUsbMemory) || (location == 0 && !hasSdCard)) && exportEnabled)
                        {
                            // Example: location 0 with SDCard 0 and export enabled gives Critical.
                            // The same setting with export disabled passes.
                            errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_INVALID_STORAGE", string.Empty));
                        }
                    }
                }
            }
            // Every path that adds no Critical entry ends with one Success entry for
            // ERROR_INVALID_STORAGE.
            if (errors.Any() == false)
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_INVALID_STORAGE", null));
            }

            return errors;
        }

        /// <summary>
        /// Returns false on the first rule broken: a trailing space, a trailing separator, a blank
        /// but non-empty segment, a segment ending in a space, or a forbidden path character.
        /// </summary>
        private static bool ValidateFolderName(string folderName)
        {
            if (folderName.EndsWith(" ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            foreach (char validationChar in validPathChars)
            {
                if (folderName.EndsWith(validationChar.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                // Empty segments are allowed, so "a\\b" and "..\x" pass this loop. "a\ \b" fails
                // on its " " segment, and "a \b" fails because "a " ends in a space.
                string[] folderNameArray = folderName.Split(validationChar);
                if (folderNameArray.Any(x => string.IsNullOrWhiteSpace(x) && x != string.Empty) ||
                    folderNameArray.Any(x => x.EndsWith(" ", StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }
            }

            if (folderName.IndexOfAny(GetInvalidCharacters("FolderName")) >= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the condition type and trigger variable from the "LoggingGroup" entry. A missing
        /// group gives a null condition type, which takes the non-periodic branch.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateTriggerVariable(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errors = new List<ErrorIdentifier>();
            ILoggingGroup loggingGroup;
            arg2.TryGetValue("LoggingGroup", out loggingGroup);
            IPropertyCollection properties;
            arg2.TryGetValue("Properties", out properties);
            var conditionType = loggingGroup?.ConditionType;
            IProperty property = properties?.FirstOrDefault(lst => lst.Name == "TriggerVariable");

            if (conditionType == ConditionTypes.Periodic)
            {
                ResetHiddenProperty(property);
                // An empty trigger variable returns at once with a Critical entry, so binding
                // validation is skipped.
                if (string.IsNullOrEmpty(loggingGroup.TriggerVariable))
                {
                    errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_MESSAGE_VALIDATE_TRIGGERVARIABLE", "ConditionType", conditionType));
                    return errors;
                }
                // validate binding for trigger variable property.
                OnValidateBindingValue(property);
            }
            else
            {
                // Generic errors
                GetGenricErrors(errors);
                errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_VALIDATE_TRIGGERVARIABLE", string.Empty));
                // Outside the periodic case the trigger variable is hidden and all its keys are
                // reported at Success.
                SetHiddenProperty(property);
                return errors;
            }
            // Reached only after the Periodic check found a non-empty trigger variable, so the
            // list is empty and one Success entry is added.
            if (!errors.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_VALIDATE_TRIGGERVARIABLE", string.Empty));
            }
            return errors;
        }

        /// <summary>
        /// Valid range is 1 to 100 inclusive: 0 and 101 give Critical, while 1 and 100 pass. The
        /// range is checked only when a "LoggingGroup" entry is present.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateFrequency(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errors = new List<ErrorIdentifier>();
            IValueContainer valueContainer = value as IValueContainer;
            ILoggingGroup loggingGroup;
            // The value, or the container's Data, must be a boxed int. The cast runs before the
            // LoggingGroup check, so it throws for other types even when no range check follows.
            var newValue = valueContainer != null ? (int)(valueContainer).Data : (int)value;
            if (parameter.TryGetValue("LoggingGroup", out loggingGroup))
            {
                if (newValue <= 0 || newValue > 100)
                {
                    string propertyName = "Frequency";
                    errors.Add(new ErrorIdentifier(ErrorLevels.Critical, "ERROR_MESSAGE_RANGE", propertyName, 1, 100));
                }
            }
            if (!errors.Any())
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Success, "ERROR_MESSAGE_RANGE", string.Empty));
            }
            return errors;
        }

        /// <summary>
        /// Returns null for a property name with no registered validator, so callers must check the
        /// result before invoking it.
        /// </summary>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function;
            validationFunctions.TryGetValue(propertyName, out function);
            return function;
        }

        /// <summary>
        /// Returns the live static dictionary itself, so changes a caller makes to it affect every
        /// later lookup.
        /// </summary>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllLoggingValidationFunctions()
        {
            return allLoggingValidationFunctions;
        }

        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            return validationFunctions;
        }

        #endregion Methods
    }
}
