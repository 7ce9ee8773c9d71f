/*
 * Builds one IScopeItem from the scope parameters given to a search.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IScopeItemFactory
    {
        IScopeItem GetScopeItem(ScopeParameterItem scopeParameterItem);
    }
}
