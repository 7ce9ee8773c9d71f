/*
 * Target migration step with a separate MigrateBindings call alongside Migrate.
 */
namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigrateServiceTarget : IMigrateService
    {
        void MigrateBindings();
    }
}
