using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services;

namespace Bellero.DomainLayer.Helpers
{
    /// <summary>
    /// The DomainServiceLocatorHelper is a helper function and will call from the unresolver only
    /// </summary>
    public static class DomainServiceLocatorHelper
    {
        /// <summary>
        /// Gets the target service.
        /// </summary>
        /// <value>
        /// The target service.
        /// </value>
        public static ITargetService TargetService => DomainServiceLocator.Default?.Resolve<ITargetService>();
    }
}
