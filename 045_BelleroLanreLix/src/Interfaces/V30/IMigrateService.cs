/*
 * Base contract for a migration step, run through a single parameterless Migrate call.
 */
namespace Bellero.LanreLix.Interfaces.V30
{
    public interface IMigrateService
    {
        void Migrate();
    }
}
