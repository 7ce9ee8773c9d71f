using System.Globalization;
using System.Linq;

namespace JaldeMex.SymbolSharing
{
    public partial class MultiLanguageString
    {
        public MultiLanguageString()
        {
        }

        /// <summary>An empty text; the count of languages expected does not limit it.</summary>
        public MultiLanguageString(int ExpectedLanguages) : this()
        {
        }

        /// <summary>The language of the text ToString gives: the UI language, else English, else the first one; null when empty.</summary>
        public string DefaultUsedLanguage
        {
            get
            {
                string Language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                if (HasLanguage(Language)) return Language;
                if (HasLanguage("en")) return "en";
                return Languages.FirstOrDefault();
            }
        }
    }
}
