/*
 * Declares a factory that gives a string filter provider or a service wrapper per
 * IntellisenseFilterType, and lists all service wrappers.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Intellisense
{
    public interface IFilterDataProviderFactory
    {
        IFilterDataProvider<string> GetFilterDataProvider(IntellisenseFilterType type);

        IServiceWrapper GetServiceWrapper(IntellisenseFilterType type);

        IList<IServiceWrapper> GetAllServiceWrapper();
    }
}
