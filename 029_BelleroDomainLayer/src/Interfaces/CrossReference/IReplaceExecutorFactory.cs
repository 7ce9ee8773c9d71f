/*
 * Picks an IReplaceExecutor for one OrganizedData entry and the source it is to be replaced with.
 */
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IReplaceExecutorFactory
    {
        IReplaceExecutor GetReplaceExecutor(OrganizedData organizedData, SourceParameterItem toBeReplacedWith);
    }
}
