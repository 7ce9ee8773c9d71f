namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// Licence levels in declaration order; inserting a member shifts every later underlying value.
    /// </summary>
    public enum LicenseState
    {
        None,

        Trial,
        
        Express,

        Professional
    }
}
