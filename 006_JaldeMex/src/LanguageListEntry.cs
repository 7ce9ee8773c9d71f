using System;
using System.Globalization;

namespace JaldeMex
{
    /// <summary>
    /// A language in a language list: its code ("fr-FR", the key of the multi-language texts)
    /// and the name shown for it.
    /// </summary>
    public class LanguageListEntry
    {
        private readonly bool _WithLanguageName;

        public LanguageListEntry(string TheSSBCode) : this(TheSSBCode, true)
        {
        }

        /// <summary>WithLanguageName: shown by the name of the language, else by its code.</summary>
        public LanguageListEntry(string TheSSBCode, bool WithLanguageName)
        {
            SSBCode = TheSSBCode ?? string.Empty;
            _WithLanguageName = WithLanguageName;
        }

        public string SSBCode { get; }

        /// <summary>The language code the multi-language texts are read with.</summary>
        public string Culture
        {
            get { return SSBCode; }
        }

        public override string ToString()
        {
            if (!_WithLanguageName || SSBCode.Length == 0) return SSBCode;
            try
            {
                return new CultureInfo(SSBCode).NativeName + " (" + SSBCode + ")";
            }
            catch (CultureNotFoundException)
            {
                return SSBCode;
            }
        }
    }
}
