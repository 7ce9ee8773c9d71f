using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Services.Binding;

namespace Bellero.DomainLayer.Models.Binding.Variable
{
    /// <summary>
    /// Compares binding source pairs by Id. An Id of -1 on either side also requires the names to
    /// match, ignoring case.
    /// </summary>
    public class VariablePairCollectionComparer : IEqualityComparer<BindingSourceKeyValuePair>
    {
        public bool Equals(BindingSourceKeyValuePair x, BindingSourceKeyValuePair y)
        {
            // A null on either side is never equal, even when both are null.
            if (x != null && y != null)
            {
                if (x.Id == -1 || y.Id == -1)
                {
                    return x.Id == y.Id && string.Equals(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase);
                }

                return x.Id == y.Id;
            }

            return false;
        }

        /// <summary>
        /// The hash mixes in the case-insensitive name hash only for an Id of -1, so two pairs that
        /// Equals treats as equal hash alike.
        /// </summary>
        public int GetHashCode(BindingSourceKeyValuePair obj)
        {
            if (obj.Id == -1 && obj.Name != null)
            {
                return obj.Id ^ StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj.Name);
            }

            return obj.Id;
        }
    }
}
