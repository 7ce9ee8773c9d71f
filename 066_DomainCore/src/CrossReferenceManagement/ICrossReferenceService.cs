using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;

namespace Domain.Core.CrossReferenceManagement
{
    /// <summary>Finds the places of the open project that use a name (a variable's, a converter's, a text) and replaces it there.</summary>
    public interface ICrossReferenceService : IServiceBase
    {
        /// <summary>The places that match <paramref name="searchInfo"/>, as they are found.</summary>
        IAsyncEnumerable<IReferenceItem> SearchAsync(SearchInfoBase searchInfo, CancellationToken cancellationToken = default);

        /// <summary>The places of <paramref name="replaceInfo"/> that changed since they were found (or are gone): a replace would not write what the user saw.</summary>
        IAsyncEnumerable<IReferenceItem> GetInconsistentItems(ReplaceInfoBase replaceInfo);

        /// <summary>Writes the replace text to the places of <paramref name="replaceInfo"/>; the number of places written.</summary>
        Task<int> ReplaceAsync(ReplaceInfoBase replaceInfo, ReplaceAdditionalOption additionalOption = null);
    }
}
