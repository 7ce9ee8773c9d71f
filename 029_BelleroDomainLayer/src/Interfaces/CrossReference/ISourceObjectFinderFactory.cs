/*
 * Chooses an ISourceObjectFinder based on the source parameter item to be searched.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ISourceObjectFinderFactory
    {
        ISourceObjectFinder GetSourceObjectFinder(SourceParameterItem sourceParameterItem);
    }
}
