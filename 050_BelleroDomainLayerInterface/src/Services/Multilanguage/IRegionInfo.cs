/*
 * Declares the read-only data of one language region: its id, its region and language names, and
 * its font type and size as ints.
 */
namespace Bellero.DomainLayer.Interface.Services.Multilanguage
{
    public interface IRegionInfo
    {
        int FontSize { get; }

        int FontType { get; }

        string LanguageName { get; }

        int RegionID { get; }

        string RegionName { get; }
    }
}
