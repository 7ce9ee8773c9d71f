namespace BRASANO.GalbeNor.Interfaces.Models
{
    /// <summary>
    /// Gives text and font defaults for the default language; check IsValid before use.
    /// </summary>
    public interface ILanguageInfoProvider
    {
        bool IsValid { get; }
        int GetDefaultLanguageRegionFontType();
        string GetDefaultLanguageText(int id);
    }
}
