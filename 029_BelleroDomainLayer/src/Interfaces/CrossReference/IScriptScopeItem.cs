/*
 * Adds to IScopeItem an overload that matches a source against one script token of a property
 * object.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IScriptScopeItem : IScopeItem
    {
        IReferenceItem IsMatchSourceInScope(IPropertyObject propertyObject, AbstractToken token);
    }
}
