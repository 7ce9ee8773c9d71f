using Domain.Core.Common;

namespace Bellero.Shared
{
    /// <summary>
    /// Implemented by the holder of the licence level that the licence check may change.
    /// </summary>
    public interface ILicenseStageChangeHandler
    {
        LicenseState ApplicationLicenseState { get; set; }
    }
}
