namespace Bellero.LanreLix.Interfaces.V30
{
    /// <summary>
    /// Migrates the device connections and I/O settings of the legacy project.
    /// </summary>
    internal interface IDeviceServicesMigrate : IMigrateService
    {
    }
}
