namespace Bellero.Modules.Download
{
    /// <summary>
    /// The result codes of the legacy installer (<see cref="LegacyInstaller"/>) and of the transfer core it
    /// drives; 0 is success. The installer's own codes: 1 no system images were loaded, 3 the panel's base
    /// board does not match the target model, 4 the transfer type is not supported, 5 the panel is protected
    /// (or a user name is required); the transfer core's codes follow.
    /// </summary>
    public enum Installer : uint
    {
        OK = 0,
        NDTSF = 1,
        SNOK = 2,
        NBPVS = 3,
        TPNOK = 4,
        NNSI = 5,
        NNNOK = 6,
        NNUOK = 7,
        ABC = 9,
    }
}
