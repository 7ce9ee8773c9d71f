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

        Professional,

        /// <summary>The state the command-line utility (009) loads its projects with; no licence check lets it pass.</summary>
        FullOff
    }
}
