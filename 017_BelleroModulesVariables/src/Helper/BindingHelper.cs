/*
 * Reports whether a variable's Value property holds a binding that supports increment, and hands
 * that binding out when there is one.
 */
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Models.Binding;
using System.Linq;

namespace Bellero.Modules.Variables.Helper
{
    public static class BindingHelper
    {
        public static bool HasBinding(IVariable variable, out IBinding varValue)
        {
            // Only the first property named Value is checked; if there is none, or its value is
            // not a binding, the out value is null and the result is false.
            if (variable.Properties.FirstOrDefault(x=>x.Name.Equals("Value"))?.Value is IBinding binding)
            {
                varValue = binding;
            }
            else
            {
                varValue = null;
                return false;
            }
            // The result depends on increment support, so the out value can be non-null while
            // false is returned.
            return DomainLayer.Interface.Helpers.BindingHelper.IsBindingIncrementSupported(varValue);
        }
    }
}
