/*
 * Finds one source within a read-only collection of scopes and takes a CancellationToken meant to
 * stop the search.
 */
using System.Collections.Generic;
using System.Threading;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface ISourceFinder
    {
        void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token);
    }
}
