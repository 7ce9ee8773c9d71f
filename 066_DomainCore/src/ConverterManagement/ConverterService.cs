/*
 * Adds no members: converters are read and written through StoreService, whose default scope
 * admits every object of the project store.
 */
using Domain.Core.Common;

namespace Domain.Core.ConverterManagement
{
    /// <summary>The converters of the open project.</summary>
    public class ConverterService : StoreService, IConverterService
    {
        public ConverterService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }
    }
}
