/*
 * Chooses an ISourceFinder for a given scope parameter item and source type.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ISourceFinderFactory
    {
        ISourceFinder GetSourceFinder(ScopeParameterItem scopeParameterItem, SourceType sourceType);
    }
}
