/*
 * Validates alarm property values in the editor through a static table that maps property paths to
 * check functions. The static constructor fills the table once. Callers get one check with
 * GetValidationFunction, or the whole table with GetAllValidationFunctions. Each check receives
 * the new value and a context dictionary whose entries ("Alarm", "Properties", "PropertyName",
 * "TargetService") supply the alarm, its property collection and the target device. Numeric checks
 * turn the value into invariant-culture text, parse it and compare it against ranges chosen from
 * the bound variable's type. Other checks look for duplicate alarms, invalid export names and
 * storage the device lacks.
 */
using Bellero.DomainLayer;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.Alarm
{
  /// <summary>
  /// Validates alarm properties in the project editor. Each check is looked up by property name in
  /// validationFunctions and returns ErrorIdentifier entries. A failed check adds its key at
  /// ErrorLevels.BuildError, and a passed check adds the same key at ErrorLevels.NoError, which
  /// clears it, so every key the check owns is returned on each call.
  /// </summary>
  public class AlarmValidator
  {
    /// <summary>
    /// Appended to Path.GetInvalidFileNameChars to form the set that GetInvalidCharacters returns
    /// and caches for any name other than "FolderName".
    /// </summary>
    private static readonly char[] invalidFileNameChars = new char[2]
    {
      ';',
      ','
    };
    /// <summary>
    /// Appended to Path.GetInvalidPathChars for folder names. Because ':' is included, a folder
    /// value such as "C:\Logs" is rejected.
    /// </summary>
    private static readonly char[] invalidPathChars = new char[5]
    {
      '?',
      '*',
      ':',
      ';',
      ','
    };
    /// <summary>
    /// ValidateFolderName(string) tests each of these separators in turn. The name may not end with
    /// any of them, and splitting on each one must yield no segment that ends in a space or is
    /// non-empty whitespace.
    /// </summary>
    private static readonly char[] validPathChars = new char[3]
    {
      '\\',
      '/',
      '.'
    };
    /// <summary>
    /// Filled on first use by GetInvalidCharacters with the file name set, then returned on later
    /// calls for file names.
    /// </summary>
    private static char[] invalidChars = null;
    /// <summary>
    /// Keyed by property path. Each function takes the value and the context dictionary and returns
    /// ErrorIdentifier entries. Both GetValidationFunction and GetAllValidationFunctions read this
    /// single instance.
    /// </summary>
    private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

    /// <summary>
    /// Runs before the class is first used, so the table is filled before any lookup reads it.
    /// </summary>
    static AlarmValidator()
    {
      AlarmValidator.SetValidatorFunctions();
    }

    /// <summary>
    /// Adds every name-related key at NoError level, so a name check always reports all four
    /// keys together with whatever failures follow.
    /// </summary>
    private static void ClearNameErrors(ICollection<ErrorIdentifier> errors)
    {
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY"));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY"));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALIDCHARACTERS"));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_STRINGLENGTHOVER"));
    }

    /// <summary>
    /// "FolderName" builds the folder set on each call. The file name set is cached after first
    /// use.
    /// </summary>
    private static char[] GetInvalidCharacters(string name)
    {
      char[] invalidCharacters = AlarmValidator.invalidChars;
      // A folder request rebuilds its set on every call, even when the file-name set is already
      // cached.
      if (invalidCharacters == null || name.Equals("FolderName"))
      {
        invalidCharacters = name.Equals("FolderName") ? Path.GetInvalidPathChars().Concat<char>(AlarmValidator.invalidPathChars).ToArray<char>() : Path.GetInvalidFileNameChars().Concat<char>(AlarmValidator.invalidFileNameChars).ToArray<char>();
        // Only the file-name set is stored, so the cached field never holds the folder set, which
        // differs from it.
        if (!name.Equals("FolderName"))
          AlarmValidator.invalidChars = invalidCharacters;
      }
      return invalidCharacters;
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each property path maps to exactly one check.
    /// Calling this again would replace the whole table with a new dictionary.
    /// </summary>
    private static void SetValidatorFunctions()
    {
      AlarmValidator.validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
      AlarmValidator.validationFunctions.Add("Deadband", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateDeadBand));
      AlarmValidator.validationFunctions.Add("Severity", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateSeverity));
      AlarmValidator.validationFunctions.Add("Level", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateLevel));
      AlarmValidator.validationFunctions.Add("Parameter", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateParameter));
      AlarmValidator.validationFunctions.Add("Type", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateForAlarmTypeDuplicate));
      AlarmValidator.validationFunctions.Add("VariableName", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateForVariableNameDuplicate));
      // The folder and output-file-name paths share the object overload of ValidateFolderName.
      // That overload tells them apart by the "PropertyName" context entry.
      AlarmValidator.validationFunctions.Add("ExportData.FolderName", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateFolderName));
      AlarmValidator.validationFunctions.Add("ExportData.OutputFileName", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateFolderName));
      AlarmValidator.validationFunctions.Add("DataLocation", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateDataLocation));
      AlarmValidator.validationFunctions.Add("ExportData.WriteDataTo", new Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>(AlarmValidator.ValidateDataStorage));
    }

    /// <summary>
    /// Checks the chosen data location against the target device. A value of 2 fails when the
    /// device has no USB ports, and a value of 1 fails when it has no SD card. Any other value, an
    /// unparsable value or a missing target adds only the NoError entry.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateDataLocation(object arg1, IReadOnlyDictionary<string, object> arg2)
    {
      List<ErrorIdentifier> source = new List<ErrorIdentifier>();
      ITargetService service = null;
      // Without a target service that has device info, this check cannot fail and only the NoError
      // entry is returned.
      if (arg2.TryGetValue<ITargetService>("TargetService", out service) && service.Target != null && service.Target.TargetDeviceInfo != null)
      {
        bool hasSDCard = service.Target.TargetDeviceInfo.SDCard > 0;
        bool hasUsbPort = service.Target.TargetDeviceInfo.UsbPortCount > 0;
        int result = -1;
        // The value is parsed as int from invariant-culture text. For example, "2" on a device
        // whose UsbPortCount is 0 adds a BuildError, "1" with SDCard 0 adds one, and "0" never
        // fails here. The error carries one empty-string argument.
        if (ValidationHelper.ConvertValue<int>(Convert.ToString(arg1, CultureInfo.InvariantCulture), out result) && (result == 2 && !hasUsbPort || result == 1 && !hasSDCard))
          source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_INVALID_STORAGE", new object[1]
          {
            string.Empty
          }));
      }
      // Guarantees the key is always present, at NoError level, when no failure was found.
      if (!source.Any<ErrorIdentifier>())
        source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALID_STORAGE", null));
      return source;
    }

    /// <summary>
    /// Checks the export destination against the device. The check needs both "TargetService" and
    /// "Properties" in the context, plus device info, and it can fail only while export is enabled.
    /// The value codes differ from ValidateDataLocation: here 2 needs one of the two named series,
    /// 1 needs a USB port and 0 needs an SD card.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateDataStorage(object arg1, IReadOnlyDictionary<string, object> arg2)
    {
      List<ErrorIdentifier> source = new List<ErrorIdentifier>();
      ITargetService service = null;
      IPropertyCollection propertyCollection;
      if (arg2.TryGetValue<ITargetService>("TargetService", out service) && arg2.TryGetValue<IPropertyCollection>("Properties", out propertyCollection) && service.Target != null && service.Target.TargetDeviceInfo != null)
      {
        // The indexer result is unboxed straight to bool, so the entry must exist and hold a bool,
        // otherwise the cast throws.
        bool exportEnabled = (bool) ((IPropertyCollectionCore) propertyCollection)["ExportData;Enabled"];
        bool hasSDCard = service.Target.TargetDeviceInfo.SDCard > 0;
        bool hasUsbPort = service.Target.TargetDeviceInfo.UsbPortCount > 0;
        string seriesName = service.Target.TargetDeviceInfo.SeriesName;
        // st6Series is 1 only for the two named series.
        int st6Series = seriesName == "HMIST6" ? 1 : (seriesName == "ST6000" ? 1 : 0);
        int result = -1;
        // Example: with export enabled, "2" passes on series "ST6000" and fails on any other
        // series, and "0" fails when SDCard is 0. With export disabled, no value fails.
        if (ValidationHelper.ConvertValue<int>(Convert.ToString(arg1, CultureInfo.InvariantCulture), out result) && ((result == 2 && st6Series == 0 || result == 1 && !hasUsbPort || result == 0 && !hasSDCard) && exportEnabled))
          source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_INVALID_STORAGE", new object[1]
          {
            string.Empty
          }));
      }
      if (!source.Any<ErrorIdentifier>())
        source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALID_STORAGE", null));
      return source;
    }

    /// <summary>
    /// Returns false when the folder path ends in a space, contains a folder-invalid character,
    /// ends with '\', '/' or '.', or has a segment ending in a space. For example, "Alarms\Log"
    /// passes, "Alarms\" fails on the trailing separator and "Alarms \Log" fails because the
    /// segment "Alarms " ends in a space.
    /// </summary>
    private static bool ValidateFolderName(string folderName)
    {
      if (folderName.EndsWith(" ", StringComparison.OrdinalIgnoreCase) || folderName.IndexOfAny(AlarmValidator.GetInvalidCharacters("FolderName")) >= 0)
        return false;
      foreach (char ch in AlarmValidator.validPathChars)
      {
        if (folderName.EndsWith(ch.ToString(), StringComparison.OrdinalIgnoreCase))
          return false;
        // Empty segments, as in "a//b", are allowed. Only non-empty whitespace segments, or
        // segments ending in a space, fail.
        string[] source = folderName.Split(new char[1]{ ch });
        if (source.Any<string>(x => string.IsNullOrWhiteSpace(x) && x != string.Empty) || source.Any<string>(x => x.EndsWith(" ", StringComparison.OrdinalIgnoreCase)))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Narrows the alarms with the given variable name and type string to those whose AlarmType
    /// enum also matches, then counts them.
    /// </summary>
    private static int GetAlarmCount(IAlarmService service, string variableName, string type, AlarmType alarmType)
    {
      return AlarmValidator.GetAlarmCount(service, variableName, type).Where<IAlarm>(x => x.AlarmType == alarmType).Count<IAlarm>();
    }

    /// <summary>
    /// Returns the alarms bound to variableName whose type string equals type. When the service has
    /// a cached dictionary, it is read by variable name and then by type string. Otherwise every
    /// alarm group is scanned, with null groups skipped and exact, case-sensitive string
    /// comparison.
    /// </summary>
    private static IEnumerable<IAlarm> GetAlarmCount(IAlarmService service, string variableName, string type)
    {
      Dictionary<string, Dictionary<string, List<IAlarm>>> alarmDictionary = service.GetCachedAlarmDictionary();
      if (alarmDictionary != null)
      {
        List<IAlarm> collection = new List<IAlarm>();
        if (alarmDictionary == null)
          return collection;
        Dictionary<string, List<IAlarm>> alarmsByType;
        // A failed TryGetValue sets collection to null, so a miss on either key falls back to a
        // new empty list instead.
        return alarmDictionary.TryGetValue(variableName, out alarmsByType) && alarmsByType.TryGetValue(type, out collection) ? collection : new List<IAlarm>();
      }
      return service.AlarmGroups?.SelectMany<IAlarmGroup, IAlarm>(group =>
      {
        if (group == null)
          return Enumerable.Empty<IAlarm>();
        return group.Alarms;
      }).Where<IAlarm>(x => x.AlarmTypeString == type && x.VariableName == variableName);
    }

    /// <summary>
    /// Adds the binding-related keys at NoError level so they are reported as passing while
    /// export is disabled.
    /// </summary>
    private static void GetGenericErrors(List<ErrorIdentifier> errors)
    {
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_SOURCE_BINDABLE", new object[1]
      {
        string.Empty
      }));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_SOURCE_TWOWAYBINDING", new object[1]
      {
        string.Empty
      }));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_TARGET_BINDABLE", new object[1]
      {
        string.Empty
      }));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_UNDEFINED", new object[1]
      {
        string.Empty
      }));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_TYPE_MISMATCH", new object[1]
      {
        string.Empty
      }));
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "FEEDBACKZONE_INVALID_CONVERTERMODE", new object[1]
      {
        string.Empty
      }));
    }

    /// <summary>
    /// Only properties whose value is a binding are passed to ValidationHelper.ValidateBinding. Its
    /// result is not collected, so this adds nothing to the returned list.
    /// </summary>
    private static void OnValidateBindingValue(IProperty newProperty)
    {
      if (newProperty == null || !ValidationHelper.IsBinding(newProperty.Value))
        return;
      ValidationHelper.ValidateBinding(newProperty.Value);
    }

    /// <summary>
    /// Completes the level-related keys after a level check. A sequence failure triggers
    /// UpdateErrorsForRange. A range failure alone clears the sequence and format keys, and a
    /// format failure alone clears the range and sequence keys.
    /// </summary>
    private static void UpdateErrorsForLevelProperty(List<ErrorIdentifier> errors)
    {
      if (errors.Any<ErrorIdentifier>(err => err.ErrorMessageKey == "ERROR_ALARM_LEVEL_SEQUENCES"))
        ValidationHelper.UpdateErrorsForRange(ref errors);
      else if (errors.Any<ErrorIdentifier>(err => err.ErrorMessageKey == "ERROR_MESSAGE_RANGE"))
      {
        errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_LEVEL_SEQUENCES", new object[1]
        {
          string.Empty
        }));
        errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_INVALID_FORMAT", new object[1]
        {
          string.Empty
        }));
      }
      else if (errors.Any<ErrorIdentifier>(err => err.ErrorMessageKey == "ERROR_MESSAGE_INVALID_FORMAT"))
      {
        errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_MESSAGE_RANGE", new object[1]
        {
          string.Empty
        }));
        errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_LEVEL_SEQUENCES", new object[1]
        {
          string.Empty
        }));
      }
      // Any earlier branch leaves the list non-empty. So the steps below run only when no failure
      // was recorded; they then apply UpdateErrorsForRange to the empty list and clear the
      // sequence key.
      if (errors.Any<ErrorIdentifier>())
        return;
      ValidationHelper.UpdateErrorsForRange(ref errors);
      errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_LEVEL_SEQUENCES", new object[1]
      {
        string.Empty
      }));
    }

    /// <summary>
    /// Passes "Deadband" as the property name that range messages show.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateDeadBand(object value, IReadOnlyDictionary<string, object> parameter)
    {
      return AlarmValidator.ValidateDeadBandProperty(value, parameter, "Deadband");
    }

    /// <summary>
    /// The allowed deadband range follows the variable's type. For example, INT allows
    /// -32768 to 32767. An unknown variable or type records nothing before the cleanup call.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateDeadBandProperty(object value, IReadOnlyDictionary<string, object> parameter, string propertyName)
    {
      List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
      ILevelAlarm levelAlarm = null;
      // A value wrapped in IValueContainer is read through its Data. Either way it becomes
      // invariant-culture text, so parsing does not depend on the UI culture's separators.
      string propertyObjectValue = value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
      parameter.TryGetValue<ILevelAlarm>("Alarm", out levelAlarm);
      IVariable variable = DomainServiceLocator.Default.Resolve<IVariableService>().FindByName(levelAlarm != null ? AlarmRecordHelper.GetAlarmVariableName(levelAlarm) : null);
      if (variable != null)
      {
        // Variable types without a case record nothing. Unsigned types are parsed as ulong and
        // REAL values as double against float bounds. BYTE and WORD share the range 0 to 255.
        // Example for INT: "40000" parses but exceeds 32767, giving a range error with
        // ("Deadband", -32768, 32767).
        switch (variable.VariableType)
        {
          case VariableTypes.SINT:
            AlarmValidator.ValidateDeadbandValue<long>(errors, propertyObjectValue, propertyName, sbyte.MinValue, sbyte.MaxValue);
            break;
          case VariableTypes.BYTE:
          case VariableTypes.WORD:
            AlarmValidator.ValidateDeadbandValue<int>(errors, propertyObjectValue, propertyName, 0, byte.MaxValue);
            break;
          case VariableTypes.INT:
            AlarmValidator.ValidateDeadbandValue<int>(errors, propertyObjectValue, propertyName, short.MinValue, short.MaxValue);
            break;
          case VariableTypes.UINT:
          case VariableTypes.DATE:
            AlarmValidator.ValidateDeadbandValue<ulong>(errors, propertyObjectValue, propertyName, 0UL, ushort.MaxValue);
            break;
          case VariableTypes.DINT:
            AlarmValidator.ValidateDeadbandValue<long>(errors, propertyObjectValue, propertyName, int.MinValue, int.MaxValue);
            break;
          case VariableTypes.DWORD:
          case VariableTypes.TIME:
            AlarmValidator.ValidateDeadbandValue<ulong>(errors, propertyObjectValue, propertyName, 0UL, uint.MaxValue);
            break;
          case VariableTypes.LINT:
            AlarmValidator.ValidateDeadbandValue<long>(errors, propertyObjectValue, propertyName, long.MinValue, long.MaxValue);
            break;
          case VariableTypes.LWORD:
          case VariableTypes.STRING:
            AlarmValidator.ValidateDeadbandValue<ulong>(errors, propertyObjectValue, propertyName, 0UL, ulong.MaxValue);
            break;
          case VariableTypes.REAL:
            AlarmValidator.ValidateDeadbandValue<double>(errors, propertyObjectValue, propertyName, float.MinValue, float.MaxValue);
            break;
          case VariableTypes.LREAL:
            AlarmValidator.ValidateDeadbandValue<double>(errors, propertyObjectValue, propertyName, double.MinValue, double.MaxValue);
            break;
        }
      }
      return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
    }

    /// <summary>
    /// A value in range adds nothing. A value that parses but lies outside the range adds a range
    /// error with the property name and both bounds. Text that does not parse goes through
    /// GetError. Example for SINT (-128 to 127): "-3" passes, "200" fails the range and "abc" gets
    /// ERROR_MESSAGE_INVALID_FORMAT.
    /// </summary>
    private static void ValidateDeadbandValue<T>(List<ErrorIdentifier> errors, string propertyObjectValue, string propertyName, T minRange, T maxRange) where T : IComparable
    {
      T result;
      if (ValidationHelper.ConvertValue<T>(propertyObjectValue, out result))
      {
        if (result.CompareTo(maxRange) <= 0 && result.CompareTo(minRange) >= 0)
          return;
        errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", new object[3]
        {
          propertyName,
          minRange,
          maxRange
        }));
      }
      else
        errors.Add(AlarmValidator.GetError(propertyObjectValue, ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", propertyName, minRange, maxRange));
    }

    /// <summary>
    /// Serves both export name properties. With export enabled, it first clears all four name keys.
    /// Non-blank text is then checked for length and characters, while blank text is flagged as
    /// empty unless the property holds a binding. Because of this order, a key can appear twice:
    /// first at NoError, then at BuildError. With export disabled, the binding and name keys are
    /// only reported as passing.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateFolderName(object arg1, IReadOnlyDictionary<string, object> arg2)
    {
      List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
      string folderName = Convert.ToString(arg1, CultureInfo.InvariantCulture);
      string propertyName;
      arg2.TryGetValue<string>("PropertyName", out propertyName);
      IPropertyCollection properties;
      arg2.TryGetValue<IPropertyCollection>("Properties", out properties);
      bool exportEnabled;
      // Enabled must be an IValueContainer whose data parses as a bool. Anything else leaves
      // exportEnabled false.
      bool.TryParse(properties?.GetProperty("ExportData", "Enabled")?.Value is IValueContainer ? (properties.GetProperty("ExportData", "Enabled")?.Value as IValueContainer)?.Data?.ToString() : null, out exportEnabled);
      IProperty outputFileNameProperty = properties?.GetProperty("ExportData", "OutputFileName");
      IProperty folderNameProperty = properties?.GetProperty("ExportData", "FolderName");
      if (exportEnabled)
      {
        AlarmValidator.ClearNameErrors(errors);
        if (!string.IsNullOrEmpty(folderName) && !string.IsNullOrWhiteSpace(folderName))
        {
          // Up to 256 characters are allowed, so 257 characters fail.
          if (folderName.Length > 256)
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_STRINGLENGTHOVER"));
          else
            errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_STRINGLENGTHOVER"));
          // The folder property gets the full separator and segment rules. Any other property gets
          // only a scan against the cached file-name set, which also rejects ';' and ','.
          if (propertyName == "ExportData.FolderName")
          {
            if (!AlarmValidator.ValidateFolderName(folderName))
              errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_INVALIDCHARACTERS"));
            else
              errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALIDCHARACTERS"));
          }
          else if (folderName.IndexOfAny(AlarmValidator.GetInvalidCharacters(propertyName)) >= 0)
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_INVALIDCHARACTERS"));
          else
            errors.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_INVALIDCHARACTERS"));
        }
        else
        {
          // Blank text is not flagged while the property holds a binding, because its value then
          // comes from elsewhere.
          if (propertyName == "ExportData.OutputFileName" && string.IsNullOrWhiteSpace(folderName) && outputFileNameProperty != null && !ValidationHelper.IsBinding(outputFileNameProperty.Value))
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_VALIDATE_FILENAME_EMPTY"));
          if (propertyName == "ExportData.FolderName" && string.IsNullOrWhiteSpace(folderName) && folderNameProperty != null && !ValidationHelper.IsBinding(folderNameProperty.Value))
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY"));
        }
        // Both properties' bindings are checked whichever property triggered the validation.
        AlarmValidator.OnValidateBindingValue(outputFileNameProperty);
        AlarmValidator.OnValidateBindingValue(folderNameProperty);
      }
      else
      {
        AlarmValidator.GetGenericErrors(errors);
        AlarmValidator.ClearNameErrors(errors);
      }
      return errors;
    }

    /// <summary>
    /// Only level alarms with a variable name are checked. The check fails when more than one level
    /// alarm on that variable shares this alarm's AlarmType. The error carries the argument "Type",
    /// and the key is cleared when no failure is found.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateForAlarmTypeDuplicate(object arg1, IReadOnlyDictionary<string, object> parameter)
    {
      List<ErrorIdentifier> source = new List<ErrorIdentifier>();
      IAlarm alarm;
      parameter.TryGetValue<IAlarm>("Alarm", out alarm);
      if (alarm != null && !string.IsNullOrEmpty(alarm.VariableName) && alarm.AlarmTypeString == "Level")
      {
        IAlarmService service = DomainServiceLocator.Default.Resolve<IAlarmService>();
        service.GetCachedAlarmDictionary();
        if (AlarmValidator.GetAlarmCount(service, alarm.VariableName, "Level", alarm.AlarmType) > 1)
          source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
          {
            "Type"
          }));
      }
      if (!source.Any<ErrorIdentifier>())
        source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
        {
          string.Empty
        }));
      return source;
    }

    /// <summary>
    /// Handles three cases. An empty variable name raises ERROR_ALARM_EMPTY_VARIABLE and clears
    /// both duplicate keys. A Bool alarm fails when more than one Bool alarm uses the variable,
    /// whatever their AlarmType. A Level alarm fails only when another level alarm on the variable
    /// has the same AlarmType.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateForVariableNameDuplicate(object arg1, IReadOnlyDictionary<string, object> parameter)
    {
      List<ErrorIdentifier> source = new List<ErrorIdentifier>();
      IAlarm alarm;
      parameter.TryGetValue<IAlarm>("Alarm", out alarm);
      if (alarm != null)
      {
        IAlarmService service = DomainServiceLocator.Default.Resolve<IAlarmService>();
        string variableName = alarm.VariableName;
        if (string.IsNullOrEmpty(variableName))
        {
          source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
          {
            string.Empty
          }));
          source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_BOOL", new object[1]
          {
            string.Empty
          }));
          source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_ALARM_EMPTY_VARIABLE", new object[1]
          {
            "Type"
          }));
        }
        else if (!string.IsNullOrEmpty(variableName) && alarm.AlarmTypeString == "Bool")
        {
          source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_EMPTY_VARIABLE", new object[1]
          {
            "Type"
          }));
          if (AlarmValidator.GetAlarmCount(service, variableName, "Bool").Count<IAlarm>() > 1)
            source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_ALARM_ALREADY_ASSIGN_BOOL", new object[1]
            {
              "Type"
            }));
          else
            source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_BOOL", new object[1]
            {
              "Type"
            }));
        }
        else if (alarm.AlarmTypeString == "Level")
        {
          source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_EMPTY_VARIABLE", new object[1]
          {
            "Type"
          }));
          if (AlarmValidator.GetAlarmCount(service, variableName, "Level", alarm.AlarmType) > 1)
            source.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
            {
              "Type"
            }));
          else
            source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
            {
              "Type"
            }));
        }
      }
      // Reached with an empty list when no alarm was supplied or its type string is neither "Bool"
      // nor "Level". Both duplicate keys are then cleared.
      if (!source.Any<ErrorIdentifier>())
      {
        source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_LEVEL", new object[1]
        {
          string.Empty
        }));
        source.Add(new ErrorIdentifier(ErrorLevels.NoError, "ERROR_ALARM_ALREADY_ASSIGN_BOOL", new object[1]
        {
          string.Empty
        }));
      }
      return source;
    }

    private static IEnumerable<ErrorIdentifier> ValidateLevel(object value, IReadOnlyDictionary<string, object> parameter)
    {
      return AlarmValidator.ValidateLevelProperty(value, parameter, "Level");
    }

    /// <summary>
    /// Without a level alarm in the context, only UpdateErrorsForLevelProperty runs, on an empty
    /// list. Each type case passes two pairs of bounds. The last pair is the range the level text
    /// must fall in. The first pair gives the starting ceiling and the floor that AddLevelErrors
    /// uses for the sequence check.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateLevelProperty(object value, IReadOnlyDictionary<string, object> parameter, string propertyName)
    {
      List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
      ILevelAlarm levelAlarm = null;
      string propertyObjectValue = value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
      parameter.TryGetValue<ILevelAlarm>("Alarm", out levelAlarm);
      if (levelAlarm == null)
      {
        AlarmValidator.UpdateErrorsForLevelProperty(errors);
        return errors;
      }
      IVariable variable = DomainServiceLocator.Default.Resolve<IVariableService>().FindByName(AlarmRecordHelper.GetAlarmVariableName(levelAlarm));
      if (variable != null)
      {
        switch (variable.VariableType)
        {
          case VariableTypes.SINT:
            AlarmValidator.ValidateLevelValue<long>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, long.MinValue, long.MaxValue, sbyte.MinValue, sbyte.MaxValue);
            break;
          case VariableTypes.BYTE:
          case VariableTypes.WORD:
            AlarmValidator.ValidateLevelValue<int>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, 0, int.MaxValue, 0, byte.MaxValue);
            break;
          case VariableTypes.INT:
            AlarmValidator.ValidateLevelValue<int>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, int.MinValue, int.MaxValue, short.MinValue, short.MaxValue);
            break;
          case VariableTypes.UINT:
          case VariableTypes.DATE:
            AlarmValidator.ValidateLevelValue<ulong>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, 0UL, ulong.MaxValue, 0UL, ushort.MaxValue);
            break;
          case VariableTypes.DINT:
            AlarmValidator.ValidateLevelValue<long>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, long.MinValue, long.MaxValue, int.MinValue, int.MaxValue);
            break;
          case VariableTypes.DWORD:
          case VariableTypes.TIME:
            AlarmValidator.ValidateLevelValue<ulong>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, 0UL, ulong.MaxValue, 0UL, uint.MaxValue);
            break;
          case VariableTypes.LINT:
            AlarmValidator.ValidateLevelValue<long>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, long.MinValue, long.MaxValue, long.MinValue, long.MaxValue);
            break;
          case VariableTypes.LWORD:
          case VariableTypes.STRING:
            AlarmValidator.ValidateLevelValue<ulong>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, 0UL, ulong.MaxValue, 0UL, ulong.MaxValue);
            break;
          case VariableTypes.REAL:
            AlarmValidator.ValidateLevelValue<double>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, double.MinValue, double.MaxValue, float.MinValue, float.MaxValue);
            break;
          case VariableTypes.LREAL:
            AlarmValidator.ValidateLevelValue<double>(errors, propertyObjectValue, propertyName, levelAlarm.VariableName, double.MinValue, double.MaxValue, double.MinValue, double.MaxValue);
            break;
        }
      }
      AlarmValidator.UpdateErrorsForLevelProperty(errors);
      return errors;
    }

    /// <summary>
    /// Works like ValidateDeadbandValue, except that an in-range value goes on to the sequence
    /// check in AddLevelErrors.
    /// </summary>
    private static void ValidateLevelValue<T>(List<ErrorIdentifier> errors, string propertyObjectValue, string propertyName, string variable, T minValue, T maxValue, T minRange, T maxRange) where T : IComparable
    {
      T result;
      if (ValidationHelper.ConvertValue<T>(propertyObjectValue, out result))
      {
        if (result.CompareTo(maxRange) <= 0 && result.CompareTo(minRange) >= 0)
        {
          AlarmValidator.AddLevelErrors<T>(errors, propertyName, variable, minValue, maxValue);
          return;
        }
        errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", new object[3]
        {
          propertyName,
          minRange,
          maxRange
        }));
      }
      else
        errors.Add(AlarmValidator.GetError(propertyObjectValue, ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", propertyName, minRange, maxRange));
    }

    /// <summary>
    /// Accepts 0 to 65535 when an alarm is present. "70000" gives a range error with ("Parameter",
    /// 0, 65535). "-1" fails ulong parsing, and GetError then reports a format error because the
    /// pattern rejects '-'.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateParameter(object value, IReadOnlyDictionary<string, object> parameter)
    {
      List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
      IAlarm alarm = null;
      string input = value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
      parameter.TryGetValue<IAlarm>("Alarm", out alarm);
      if (alarm != null)
      {
        ulong result;
        if (ulong.TryParse(input, out result))
        {
          if (result > ushort.MaxValue || result < 0UL)
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", new object[3]
            {
              "Parameter",
              0UL,
              (ulong) ushort.MaxValue
            }));
        }
        else
          errors.Add(AlarmValidator.GetError(input, ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", "Parameter", 0UL, (ulong) ushort.MaxValue));
      }
      return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
    }

    /// <summary>
    /// Accepts 0 to 999 when an alarm is present. "1000" and "-1" both parse as int and fail the
    /// range. "12.5" fails int parsing but matches GetError's pattern, so it gets a range error
    /// rather than a format error.
    /// </summary>
    private static IEnumerable<ErrorIdentifier> ValidateSeverity(object value, IReadOnlyDictionary<string, object> parameter)
    {
      List<ErrorIdentifier> errors = new List<ErrorIdentifier>();
      IAlarm alarm = null;
      string input = value is IValueContainer ? Convert.ToString((value as IValueContainer).Data, CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
      parameter.TryGetValue<IAlarm>("Alarm", out alarm);
      if (alarm != null)
      {
        int result;
        if (int.TryParse(input, out result))
        {
          if (result > 999 || result < 0)
            errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", new object[3]
            {
              "Severity",
              0,
              999
            }));
        }
        else
          errors.Add(AlarmValidator.GetError(input, ErrorLevels.BuildError, "ERROR_MESSAGE_RANGE", "Severity", 0, 999));
      }
      return ValidationHelper.ClearRangeAndInvalidFormatError(ref errors);
    }

    /// <summary>
    /// Chooses between a format error and the requested error for text that failed parsing. The
    /// pattern accepts only unsigned digits with an optional fractional part. For example, "12.5"
    /// or "99999999999" get ERROR_KEY at errorlevel with the parameters. "-3", "abc", " 5" and the
    /// empty string get ERROR_MESSAGE_INVALID_FORMAT at BuildError, whatever errorlevel is.
    /// </summary>
    public static ErrorIdentifier GetError(string value, ErrorLevels errorlevel, string ERROR_KEY, params object[] parameter)
    {
      if (!Regex.Match(value, "^[0-9]\\d*(\\.\\d+)?$").Success)
        return new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_MESSAGE_INVALID_FORMAT");
      return new ErrorIdentifier(errorlevel, ERROR_KEY, parameter);
    }

    /// <summary>
    /// Returns the shared table itself, so changes made through it affect every later lookup.
    /// </summary>
    internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
    {
      return AlarmValidator.validationFunctions;
    }

    private static void AddLevelErrors<T>(List<ErrorIdentifier> errors, string propertyName, string variable, T minValue, T maxValue) where T : IComparable
    {
      // Compares the Level stored on each level alarm of the variable, not the text being
      // validated. The alarms are taken in AlarmType order, and their levels must strictly fall,
      // starting below maxValue. Example: levels 90, 70, 20 pass, while 90, 95 fail because 95 is
      // not below 90.
      IOrderedEnumerable<IAlarm> source = AlarmValidator.GetAlarmCount(DomainServiceLocator.Default.Resolve<IAlarmService>(), variable, "Level").OrderBy<IAlarm, AlarmType>(x => x.AlarmType);
      T left = maxValue;
      bool outOfSequence = false;
      int comparedCount = 0;
      int previousAlarmType = 0;
      if (source != null)
      {
        foreach (ILevelAlarm levelAlarm in source.OfType<ILevelAlarm>())
        {
          int alarmType = (int) levelAlarm.AlarmType;
          // Only the first alarm of each run with the same AlarmType is compared. Later alarms in
          // the run are skipped.
          if (previousAlarmType != alarmType)
          {
            T result;
            ValidationHelper.ConvertValue<T>(levelAlarm.Level, out result);
            // A level equal to minValue is tolerated only as the first compared alarm. Any later
            // level at or above the previous one ends the loop and sets the sequence error.
            if (result.CompareTo(left) >= 0 && (result.CompareTo(minValue) != 0 || comparedCount != 0))
            {
              outOfSequence = true;
              break;
            }
            left = result;
            outOfSequence = false;
            ++comparedCount;
          }
          previousAlarmType = alarmType;
        }
      }
      if (!outOfSequence)
        return;
      errors.Add(new ErrorIdentifier(ErrorLevels.BuildError, "ERROR_ALARM_LEVEL_SEQUENCES", new object[1]
      {
        propertyName
      }));
    }

    /// <summary>
    /// Returns null for a property path not in the table. Lookups use the default case-sensitive
    /// comparer, so "deadband" does not match "Deadband".
    /// </summary>
    public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
    {
      Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> func;
      AlarmValidator.validationFunctions.TryGetValue(propertyName, out func);
      return func;
    }
  }
}
