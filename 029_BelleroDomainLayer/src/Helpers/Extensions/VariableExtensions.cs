using System;
using System.Collections.Generic;
using System.Linq;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Helpers.Extensions
{
    /// <summary>
    /// Extension functions for variable manager.
    /// </summary>
    public static class VariableExtensions
    {
        /// <summary>
        /// Filter variable list by type.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="type">Variable Type</param>
        /// <returns>List of variables which corresponds to variable type.</returns>
        public static IEnumerable<IVariable> FilterByType(this IVariableService manager, VariableTypes type)
        {
            // NONE never matches, not even when NONE is asked for.
            return manager.Variables.Where(x => x.VariableType == type && x.VariableType != VariableTypes.NONE && type != VariableTypes.NONE);
        }

        /// <summary>
        /// Returns type of first child element of array variable.
        /// </summary>
        /// <param name="manager">Variable service manager.</param>
        /// <param name="id">Array  variable id.</param>
        /// <returns></returns>
        public static VariableTypes GetArrayChildType(this IVariableService manager, int id)
        {
            // Gives NONE when the id is unknown or the array has no child.
            var parent = manager.FindById(id);
            if (parent == null)
            {
                return VariableTypes.NONE;
            }

            // A child is any variable whose VariableParent equals the array's name, compared
            // ordinally; the first match decides the type.
            var child = manager.Variables.FirstOrDefault(x => string.Equals(x.VariableParent, parent.Name, StringComparison.Ordinal));
            return child == null ? VariableTypes.NONE : child.VariableType;
        }

        /// <summary>
        /// Determines whether all arrays have sorted IDs.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <returns>
        /// Check if the variables ID are sorted. Returns false if variable service contains array which doesn`t have sorted IDs, true otherwise.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool ValidateID(this IVariableService manager)
        {
            if (manager == null)
            {
                throw new ArgumentNullException();
            }

            // An array is valid when its elements follow its own id one by one: array id 10 needs
            // element ids 11, 12, 13 and so on.
            foreach (var x in manager.Variables.Where(x => x.ArrayEnabled))
            {
                if (x.Id != x[0].Id - 1)
                {
                    return false;
                }

                for (var i = 1; i < x.ArrayElementsCount; i++)
                {
                    if (x[i - 1].Id != x[i].Id - 1)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
