/*
 * Runs an asynchronous search for one source across a list of scopes and offers a call to cancel
 * it. The factory takes the scope parameter list and the source parameter together.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IScopeListBasedSearchingPattern
    {
        void CancelSearch();
        Task ExecuteSearchAsync(SourceParameterItem sourceParameterItem);
    }

    public interface IScopeListBasedSearchingPatternFactory
    {
        IScopeListBasedSearchingPattern GetScopeListBasedSearchingPattern(IEnumerable<ScopeParameterItem> scopeParameterItems, SourceParameterItem sourceParameterItem);
    }
}
