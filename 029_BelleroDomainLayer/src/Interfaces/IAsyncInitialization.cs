using System.Threading.Tasks;

namespace Bellero.DomainLayer.Interfaces
{
    /// <summary>
    /// Interface needed for async server types <see cref="IDomainServiceLocator"/>
    /// </summary>
    internal interface IAsyncInitialization
    {
        /// <summary>
        /// Initialization task that is used to await when the object is initilized
        /// </summary>
        System.Threading.Tasks.Task Initialization { get; }
    }
}
