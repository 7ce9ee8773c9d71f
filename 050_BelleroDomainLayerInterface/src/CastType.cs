/*
 * Lists upper-case integer type keywords used as cast targets; UnsignedInt holds UINT and Byte
 * holds BYTE.
 */
namespace Bellero.DomainLayer.Interface
{
    public static class CastType
    {
        public const string Byte = "BYTE";

        public const string DINT = "DINT";

        public const string INT = "INT";

        public const string SINT = "SINT";

        public const string UnsignedInt = "UINT";

        public const string USINT = "USINT";

        public const string WORD = "WORD";
    }
}
