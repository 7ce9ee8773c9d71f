/*
 * Returns a property migrator for a property type given as a string.
 */
namespace Bellero.LanreLix.Interfaces.V30
{
    internal interface IMigratePropertyFactory
    {
        IMigrateProperty GetProperty(string propertyType);
    }
}
