/*
 * Declares the driver limit check: a bool query whether drivers can be added, and a method that
 * creates max-limit information.
 */
namespace Bellero.DomainLayer.Interface.Services.Device
{
    public interface IDriverApplicationLimit
    {
        bool CanAddDrivers();

        void CreateMaxLimitInfo();
    }
}
