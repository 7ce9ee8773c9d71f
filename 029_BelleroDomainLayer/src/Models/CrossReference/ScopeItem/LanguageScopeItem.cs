/*
 * Represents the language scope among the scope items. Its matcher returns null for every binding,
 * so nothing is ever reported under this scope.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public class LanguageScopeItem : IScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        public TargetScope ScopeType
        {
            get { return TargetScope.Language; }
        }

        public LanguageScopeItem(IReferenceItemFactory referenceItemFactory)
        {
            _referenceItemFactory = referenceItemFactory;
        }

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            // No argument is inspected, so even null input simply returns null.
            return null;
        }
    }
}
