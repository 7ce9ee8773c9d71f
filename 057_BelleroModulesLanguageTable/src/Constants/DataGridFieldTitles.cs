/*
 * Holds the title string for the Id column of the data grid.
 */
namespace Bellero.Modules.LanguageTable.Constants
{
    public static class DataGridFieldTitles
    {
        public static string Id = "Id";
    }
}
