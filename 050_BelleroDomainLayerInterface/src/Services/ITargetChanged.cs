using Bellero.DomainLayer.Interface.Models.Device;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Offers a way to do extral works when <see cref="ITargetService.Target"/> is changed.
    /// </summary>
    public interface ITargetChanged
    {
        /// <summary>
        /// Performs the specified work.
        /// </summary>
        void TargetChanged(ITarget target);
    }
}
