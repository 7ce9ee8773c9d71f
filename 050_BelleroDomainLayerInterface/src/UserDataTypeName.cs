/*
 * Single type-name constant for user-defined structures, shared so callers spell it alike.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class UserDataTypeName
    {
        public const string Type = "UDT_Struct";
    }
}
