/*
 * A search scope with a TargetScope kind that tests a binding source and returns a matching
 * IReferenceItem.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IScopeItem
    {
        TargetScope ScopeType { get; }

        IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource);
    }
}
