/*
 * Maps property names to validation delegates for logging records, and only a variable-name check
 * is registered. The static constructor fills the table once, and callers fetch a delegate by
 * property name. Each delegate takes the candidate value and a parameter map that must hold the
 * record under "LoggingRecord". The variable-name check loads the record's group and warns when
 * the named variable's parent, one of its children, or the same name is already recorded in that
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Services.DataLogging
{
    /// <summary>
    /// Validators for Logging Record
    /// </summary>
    public class LoggingRecordValidators
    {
        /// <summary>
        /// Keyed by property name and shared by every caller; only SetValidationFunctions writes
        /// it.
        /// </summary>
        static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        static LoggingRecordValidators()
        {
            // Runs once before any static member is used, so lookups never see an unfilled table.
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("VariableName", ValidateVariableName);
        }

        private static IEnumerable<ErrorIdentifier> ValidateVariableName(object value, IReadOnlyDictionary<string, object> parameter)
        {
            string valueStr = value?.ToString();
            List<ErrorIdentifier> results = new List<ErrorIdentifier>();
            ILoggingService loggingservice = DomainServiceLocator.Default.Resolve<ILoggingService>();
            IVariableService variableService = DomainServiceLocator.Default.Resolve<IVariableService>();
            // A missing "LoggingRecord" key throws KeyNotFoundException, and a value that isn't an
            // ILoggingRecord throws InvalidCastException.
            int groupID = ((ILoggingRecord)parameter["LoggingRecord"]).LoggingGroupId;
            int loggingRecordID = ((ILoggingRecord)parameter["LoggingRecord"]).Id;

            // A group id of zero or less, or an unknown group, skips every check and ends with the
            // single Information entry below.
            if (groupID > 0)
            {
                ILoggingGroup loggingGroup = loggingservice.FindLoggingGroupByID(groupID);
                if (loggingGroup != null)
                {
                    var propertyName = "VariableName";
                    IVariable variable = variableService.FindByName(valueStr.TrimValueSuffix());
                    if (variable?.VariableParent != null)
                    {
                        // Warns when the group already logs this variable's parent, comparing
                        // names after trimming their suffix.
                        if (loggingGroup.LoggingRecords.Any(x => (x?.VariableName).TrimValueSuffix() == variable.VariableParent))
                        { results.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VARIABLENAMEMATCH", propertyName, value)); }
                        else
                        { results.Add(new ErrorIdentifier(ErrorLevels.Information, "ERROR_MESSAGE_VARIABLENAMEMATCH", string.Empty)); }
                    }

                    if (variable?.Children != null && variable.Children.Count > 0)
                    {
                        // Joins child names with the group's trimmed record names, so any shared
                        // name counts as a match and warns.
                        if (variable.Children.Join(
                            loggingGroup.LoggingRecords,
                            y => y.Name,
                            ay => ay.VariableName.TrimValueSuffix(),
                            (y, ay) => new { ay }
                        ).Any())
                        { results.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VARIABLENAMEMATCH", propertyName, value)); }
                        else
                        { results.Add(new ErrorIdentifier(ErrorLevels.Information, "ERROR_MESSAGE_VARIABLENAMEMATCH", string.Empty)); }
                    }

                    // Compares untrimmed names and skips the record's own Id. For example, if
                    // records 7 and 9 both log "Temp", validating record 7 warns, but record 7
                    // alone would not.
                    if (loggingGroup != null && variable != null && loggingGroup.LoggingRecords.Any(rec => rec.VariableName == valueStr && rec.Id != loggingRecordID))
                    {
                        results.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VARIABLENAMEMATCH", propertyName, value));
                    }
                }
            }

            // Guarantees at least one entry, so a caller never gets an empty sequence.
            if (!results.Any())
            { results.Add(new ErrorIdentifier(ErrorLevels.Information, "ERROR_MESSAGE_VARIABLENAMEMATCH", string.Empty)); }

            return results;
        }

        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            // For an unregistered name, TryGetValue leaves result null, so the caller gets null
            // rather than an exception.
            validationFunctions.TryGetValue(propertyName, out var result);
            return result;
        }

        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Returns the shared dictionary itself, so any change made through it affects every
            // later lookup.
            return validationFunctions;
        }
    }
}
