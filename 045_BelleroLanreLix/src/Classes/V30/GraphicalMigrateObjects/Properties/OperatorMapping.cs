/*
 * Six comparison operators plus NONE, which is 0 and so the default value.
 */
namespace Bellero.LanreLix.Classes.V30.GraphicalMigrateObjects.Properties
{
    internal enum OperatorMapping
    {
        NONE = 0,

        LT,
        LTE,

        GT,
        GTE,

        EQ,
        NEQ
    }
}
