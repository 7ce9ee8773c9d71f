/*
 * A script scope that can also match a source against the binding data of an unloaded screen.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IUnloadedScreenScopeItem : IScriptScopeItem, IScopeItem
    {
        IReferenceItem IsMatchSourceInScope(IUnloadedBindingData screenBindingData);
    }
}
