/*
 * Declares the two field delimiters, each tagged with a Description text, and the file types
 * offered for export.
 */
using System.ComponentModel;

namespace Bellero.Modules.Recipe.Constants
{
    public static class Enums
    {
        public enum FieldDelimiter
        {
            [Description("TAB")]
            Tab,
            [Description("COMMA")]
            Comma
        }
        public enum ExportSaveAsType
        {
            Txt,
            Csv,
        }
    }
}
