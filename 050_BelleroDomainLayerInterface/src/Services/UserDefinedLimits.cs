/*
 * Four settable int limits, each 0 until assigned, since no constructor or initializer sets them.
 */
namespace Bellero.DomainLayer.Interface.Services
{
    public class UserDefinedLimits
    {
        public int LanguageItems { get; set; }
        public int LanguageTables { get; set; }
        public int Variables { get; set; }
        public int RangeConverter { get; set; }
    }
}
