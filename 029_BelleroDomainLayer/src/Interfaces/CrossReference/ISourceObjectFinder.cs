/*
 * Reports, as a bool, whether the source object for the given parameters is found.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ISourceObjectFinder
    {
        bool IsSourceObjectFound(SourceParameterItem sourceParameterItem);
    }
}
