/*
 * Wraps an optional language service for text drawing: IsValid reports whether one was given, and
 * both lookups fall back to 0 or an empty string when the service or its default region is null.
 */
using Bellero.DomainLayer.Interface.Services.Language;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.Models
{
    public sealed class LanguageInfoProvider : ILanguageInfoProvider
    {
        private ILanguageService languageService;

        public LanguageInfoProvider(ILanguageService _languageService)
        {
            languageService = _languageService;
        }

        public bool IsValid
        {
            get
            {
                return languageService != null;
            }
        }

        public int GetDefaultLanguageRegionFontType()
        {
            return languageService?.GetLanguageRegionFromDefault()?.FontType ?? 0;
        }

        public string GetDefaultLanguageText(int id)
        {
            return languageService?.GetLanguageTextFromDefault(id) ?? string.Empty;
        }
    }
}
