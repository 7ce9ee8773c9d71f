/*
 * Represents the security scope among the scope items. Its matcher ignores the binding and returns
 * null, so no binding is ever reported under this scope.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class SecurityScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;
        public SecurityScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public TargetScope ScopeType => TargetScope.Security;

        /// <summary>
        /// Returns null for any input, null included.
        /// </summary>
        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            return null;
        }

    }
}
