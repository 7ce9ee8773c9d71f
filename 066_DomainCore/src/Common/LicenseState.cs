namespace Domain.Core.Common
{
    /// <summary>
    /// The licence level the licence check found; None means no valid licence.
    /// </summary>
    public enum LicenseState
    {
        None,
        Trial,
        Expert,
        Purchase,
        Ozon,
        Professional,
        Unlicensed,
        FullyFunctional
    }

}
