/*
 * Keeps a static table from a variable type's property name to a check of a proposed value. Its
 * single entry, ElementTypeName, accepts a VariableTypes member name or the name of a type the
 * variable type service finds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;

namespace Bellero.DomainLayer.Services.UserDefinedType
{
    /// <summary>
    /// The validators of a variable type's properties, by property name (as VariableValidators
    /// for variables).
    /// </summary>
    public class VariableTypeValidators
    {
        /// <summary>
        /// Filled once by the static constructor. The check here does not read the parameter
        /// dictionary each function receives.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        static VariableTypeValidators()
        {
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
            validationFunctions.Add("ElementTypeName", ValidateElementTypeName);
        }

        public static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            // Returns the static dictionary itself, not a copy.
            return validationFunctions;
        }

        /// <summary>
        /// An element type is a variable type or a type of the project.
        /// </summary>
        private static IEnumerable<ErrorIdentifier> ValidateElementTypeName(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var name = Convert.ToString(value, CultureInfo.InvariantCulture);
            // The enum parse comes first, so the type service is asked only about names that are
            // not members.
            if (!Enum.TryParse(name, out VariableTypes _)
                && DomainServiceLocator.Default.Resolve<IVariableTypeService>().GetVariableTypeByName(name) == null)
            {
                return new[] { new ErrorIdentifier(ErrorLevels.Error, "ERROR_MESSAGE_INVALID_DATATYPE") };
            }

            // A valid name yields a Clear entry under the same message key as the error.
            return new[] { new ErrorIdentifier(ErrorLevels.Clear, "ERROR_MESSAGE_INVALID_DATATYPE", string.Empty) };
        }
    }
}
