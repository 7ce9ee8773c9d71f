/*
 * Holds internal string and integer constants for file names, table and column names, import
 * headers and port kinds, visible only inside this assembly.
 */
namespace Bellero.DomainLayer.Helpers
{
    internal static class Defines
    {
        public const string XmlFileExtension = ".xml";
        public const string AdditionalPort = "ADDITIONALPORT";
        public const string Com = "COM";
        /// <summary>
        /// Holds only the prefix "sep="; a complete CSV separator line adds the separator character
        /// after it.
        /// </summary>
        public const string CsvSeparator = "sep=";
        public const string Ethernet = "ETHERNET";
        public const int IdNotAvailable = 0;
        public const string ImportStringLanguageFontType = "Language Font Type";
        public const string ImportStringLanguageRegionID = "Language ID";
        public const string ImportStringLanguageRegionName = "Language";
        /// <summary>
        /// ImportStringLanguageTextId and ImportStringTextID hold the same text, so both match the
        /// same header.
        /// </summary>
        public const string ImportStringLanguageTextId = "Text ID";
        public const string ImportStringTextID = "Text ID";
        public const string LanguageDbName = "Language.db";
        public const string LanguageDefaultLanguageRegionTable = "default_language_region_table";
        public const string LanguageIDCount = "Export Text ID Count";
        public const string LanguageRegionFont = "languagename";
        public const string LanguageRegionFontSize = "fontsize";
        public const string LanguageRegionFontType = "fonttype";
        public const string LanguageRegionId = "id";
        public const string LanguageRegionName = "regionname";
        public const string LanguageRegionTable = "region_table";
        /// <summary>
        /// LanguageTextId is upper case while LanguageRegionId is lower case.
        /// </summary>
        public const string LanguageTextId = "ID";
        /// <summary>
        /// The temporary prefix below begins with this one, so a StartsWith test on "language" also
        /// matches "languageTemp" names.
        /// </summary>
        public const string LanguageTextTableNamePrefix = "language";
        public const string LanguageTextTableNamePrefixTemp = "languageTemp";
        public const string LanguageTextText = "text";
        public const string LoggingDbName = "logging.dat";
        public const string Usb = "USB";
        public const string VariableType = "VariableType";

        public const string BitStateType = "BitStateType";
        public const string WordStateType = "WordStateType";
        public const string NumberOfStates = "NumberOfStates";
    }
}
