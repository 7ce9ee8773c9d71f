/*
 * Holds validators for operation-log settings in a static dictionary keyed by property path,
 * filled once by the static constructor. Callers fetch one validator by key through
 * GetValidationFunction, which returns null for an unknown key, or fetch the whole map. Each
 * validator takes a value and a parameter dictionary and returns ErrorIdentifier entries. When it
 * finds no error it returns a single Success entry, so the list is never empty. The two storage
 * validators read "TargetService" (and "Properties") from the parameters and compare the chosen
 * storage index with the device's SD card count, USB port count or series.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding.Validator;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Resources.Alarm;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Bellero.DomainLayer.Services.Alarm
{
    /// <summary>
    /// OperationLogging Validators
    /// </summary>
    public class OperationLoggingValidators
    {
        /// <summary>
        /// GetAllValidationFunctions returns this same instance, so any change a caller makes to it
        /// is also seen by GetValidationFunction.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        static OperationLoggingValidators()
        {
            SetValidationFunction();
        }

        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            return validationFunctions;
        }

        /// <summary>
        /// Destination Folder
        /// </summary>
        /// <param name="value"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private static IEnumerable<ErrorIdentifier> DestinationFolderValidation(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errList = new List<ErrorIdentifier>();
            // Any value that is neither a string container nor a string gives null here, and the
            // Length check then throws NullReferenceException.
            var valueString = value is IValueContainer<string> ? (value as IValueContainer<string>).Data : value as string;

            // For example, a 513-character folder produces one Error for "DestinationFolder
            // length" with the range 0 to 512; exactly 512 passes.
            if (valueString.Length > 512)
            {
                var propertyName = "DestinationFolder";
                errList.Add(new ErrorIdentifier(ErrorLevels.Error, ErrorStrings.ERROR_MESSAGE_RANGE, propertyName + " length", 0, 512));
            }

            if (!errList.Any())
            {
                errList.Add(new ErrorIdentifier(ErrorLevels.Success, ErrorStrings.ERROR_MESSAGE_RANGE, string.Empty));
            }

            return errList;
        }

        private static void SetValidationFunction()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            // Keys use dots, as in "Operation Log.SRAMRecords", whereas the Lua generator reads
            // values with semicolon keys. A duplicate Add here would throw inside the static
            // constructor and make the class unusable.
            validationFunctions.Add("Operation Log.SRAMRecords", SRAMRecordValidator);
            validationFunctions.Add("DestinationFolder", DestinationFolderValidation);
            validationFunctions.Add("DataLocation", ValidateDataLocation);
            validationFunctions.Add("ExportData.WirteDataTo", ValidateDataStorage);
            // The folder and file names share one name validator.
            validationFunctions.Add("ExportData.FolderName", LoggingGroupValidators.ValidateName);
            validationFunctions.Add("ExportData.OutputFileName", LoggingGroupValidators.ValidateName);
        }

        private static IEnumerable<ErrorIdentifier> SRAMRecordValidator(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errList = new List<ErrorIdentifier>();
            // The value is unwrapped from IValueContainer<int> or unboxed directly; any other type
            // throws InvalidCastException. ValidateRange checks it against 100 and 500 and adds
            // any error to errList.
            ValidationHelper.ValidateRange(value is IValueContainer<int> ? (value as IValueContainer<int>).Data : (int)value, 100, 500, "SRAMRecords", errList);

            if (!errList.Any())
            {
                errList.Add(new ErrorIdentifier(ErrorLevels.Success, ErrorStrings.ERROR_MESSAGE_RANGE, string.Empty));
            }

            return errList;
        }

        /// <summary>
        /// Validate Datalocation
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        private static IEnumerable<ErrorIdentifier> ValidateDataLocation(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errList = new List<ErrorIdentifier>();
            ITargetService target = null;

            // If the target service, its Target or its device info is missing, no check runs and
            // the Success entry is returned.
            if (arg2.TryGetValue("TargetService", out target))
            {
                if (target.Target != null)
                {
                    if (target.Target.TargetDeviceInfo != null)
                    {
                        bool isSDCardAvailable = target.Target.TargetDeviceInfo.SDCard > 0;
                        bool isUSBPortAvailable = target.Target.TargetDeviceInfo.UsbPortCount > 0;

                        int value = -1;
                        // The value is passed through a string to ConvertValue; if parsing fails,
                        // no error is added.
                        bool result = ValidationHelper.ConvertValue(Convert.ToString(arg1, System.Globalization.CultureInfo.InvariantCulture), out value);

                        if (result == true)
                        {
                            // Index 2 needs a USB port and index 1 needs an SD card; for example,
                            // 1 on a device with SDCard 0 gives ERROR_INVALID_STORAGE, and any
                            // other index passes.
                            if ((value == 2 && !isUSBPortAvailable) || (value == 1 && !isSDCardAvailable))
                            {
                                errList.Add(new ErrorIdentifier(ErrorLevels.Error, ErrorStrings.ERROR_INVALID_STORAGE, string.Empty));
                            }
                        }
                    }
                }
            }
            if (!errList.Any())
            {
                errList.Add(new ErrorIdentifier(ErrorLevels.Success, ErrorStrings.ERROR_INVALID_STORAGE, null));
            }
            return errList;
        }

        private static IEnumerable<ErrorIdentifier> ValidateDataStorage(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errList = new List<ErrorIdentifier>();
            ITargetService target = null;
            IPropertyCollection properties;

            // Both the target service and the property collection are needed; without either one,
            // the value passes.
            if (arg2.TryGetValue("TargetService", out target) && arg2.TryGetValue("Properties", out properties))
            {
                if (target.Target != null)
                {
                    if (target.Target.TargetDeviceInfo != null)
                    {
                        // This read uses the semicolon key form, and the cast throws if the stored
                        // value is not a bool.
                        bool exportEnabled = (bool)properties["ExportData;Enabled"];

                        var isSDCardAvailable = target.Target.TargetDeviceInfo.SDCard > 0;
                        var isUSBPortAvailable = target.Target.TargetDeviceInfo.UsbPortCount > 0;

                        var stSeries = target.Target.TargetDeviceInfo.SeriesName;
                        var supportSdCardSeries = stSeries == TargetSeries.ST6000 || stSeries == TargetSeries.HMIST6;

                        int value = -1;
                        bool result = ValidationHelper.ConvertValue(Convert.ToString(arg1, System.Globalization.CultureInfo.InvariantCulture), out value);

                        if (result == true)
                        {
                            // The mapping here differs from ValidateDataLocation: 0 needs an SD
                            // card, 1 needs a USB port and 2 needs an ST6000 or HMIST6 series. An
                            // error is reported only while export is enabled, so index 1 with no
                            // USB port and export disabled passes.
                            if ((value == 2 && !supportSdCardSeries) || (value == 1 && !isUSBPortAvailable) || (value == 0 && !isSDCardAvailable))
                            {
                                if (exportEnabled == true)
                                {
                                    errList.Add(new ErrorIdentifier(ErrorLevels.Error, ErrorStrings.ERROR_INVALID_STORAGE, string.Empty));
                                }
                            }
                        }
                    }
                }
            }
            if (!errList.Any())
            {
                errList.Add(new ErrorIdentifier(ErrorLevels.Success, ErrorStrings.ERROR_INVALID_STORAGE, null));
            }
            return errList;
        }

        /// <summary>
        /// GetValidationFunction
        /// </summary>
        /// <param name="methodName"></param>
        /// <returns></returns>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string methodName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> func = null;
            validationFunctions.TryGetValue(methodName, out func);
            return func;
        }
    }
}
