/*
 * Checks a property value of a user management object. Only the Name property is checked: the name
 * must pass the generic name rules for the object type, and it must not match the name of any
 * existing object of type T in the service.
 */
using Domain.Core.PropertySystem;
using Domain.Core.UserManagement;
using System.Threading.Tasks;
using Domain.Core.Common;
using System.Linq;
using System.Collections.Generic;
using System;
using Bellero.Shared.Extensions;
using Domain.Core.ValidationSystem;

namespace Bellero.Modules.UserManagement
{
    internal static class ValidationHelper
    {
        internal static async Task<bool> ValidateAsync<T>(ObjectType objectType, string propertyName, object value, IUserManagementService userManagementService)
            where T : PropertyObject
        {
            var result = true;
            // Any other property name returns true. A null value becomes an empty string through
            // Convert.ToString.
            if (propertyName == "Name")
            {
                result = await ValidateName<T>(objectType, Convert.ToString(value), userManagementService).ConfigureAwait(true);
            }

            return result;
        }

        private static async Task<bool> ValidateName<T>(ObjectType objectType, string name, IUserManagementService userManagementService)
            where T : PropertyObject
        {
            if (NameValidationHelper.ValidateName(objectType, name).Any())
            {
                return false;
            }

            // Check if duplicate names exist
            List<NameIdPair> nameIdPairs = await userManagementService.GetNamesAndIdsAsync<T>(item => item.Name == name).ToListAsync().ConfigureAwait(true);
            // Any object already holding the name, whichever one it is, makes the result false.
            return !nameIdPairs.Any();
        }
    }
}
