/*
 * Offers validation functions looked up by a key name. The static constructor fills the table
 * once, with the "VariableCount" and "SymbolImportVariable" entries, and resolves the target
 * service at that time, so the service locator must already be set up before first use. Each
 * function takes the value plus a parameter dictionary and returns error identifiers, and
 * GetValidationFunction hands them out by name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.Device;

namespace Bellero.DomainLayer.Services.Variable
{
    public class VariableServiceValidator
    {
        static ITargetService targetService;
        static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        static VariableServiceValidator()
        {
            SetValidationFunctions();
        }

        private static void SetValidationFunctions()
        {
            targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            validationFunctions.Add("VariableCount", ValidateVariableCount);
            validationFunctions.Add("SymbolImportVariable", ShowInfoSkippedVariablesSymbolImport);
        }

        private static IEnumerable<ErrorIdentifier> ShowInfoSkippedVariablesSymbolImport(object variables, IReadOnlyDictionary<string, object> parameters)
        {
            var result = new List<ErrorIdentifier>();
            // No check is made: the result always holds one Info entry carrying the skipped
            // variables as its argument.
            result.Add(new ErrorIdentifier(ErrorLevels.Info, "INFO_SYMBOL_NOTIMPORTED", variables));
            return result;
        }

        private static IEnumerable<ErrorIdentifier> ValidateVariableCount(object count, IReadOnlyDictionary<string, object> parameters)
        {
            var result = new List<ErrorIdentifier>();

            parameters.TryGetValue("Service", out IVariableService service);
            // The count goes through an invariant string conversion and parsing; a value that does
            // not parse becomes 0 and so never exceeds the limit.
            int.TryParse(Convert.ToString(count, CultureInfo.InvariantCulture), out int realCount);
            // Without a "Service" entry the result stays empty.
            if (service != null)
            {
                var maxCount = service.GetMaximumVariableCount();
                // E.g. a maximum of 500 and a count of 501 give one error carrying 500; a count of
                // 500 passes.
                if (maxCount < realCount)
                {
                    result.Add(new ErrorIdentifier(ErrorLevels.Error, "ERROR_MAX_VARIABLECOUNT", maxCount));
                }
            }

            return result;
        }

        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> result;
            // An unregistered name leaves result null, so callers must check before invoking it.
            validationFunctions.TryGetValue(propertyName, out result);

            return result;
        }
    }
}
