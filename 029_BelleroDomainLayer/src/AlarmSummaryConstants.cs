namespace Bellero.DomainLayer
{
    /// <summary>
    /// Names in an alarm summary's saved column lists.
    /// </summary>
    internal static class AlarmSummaryConstants
    {
        internal static class ColumnHeaders
        {
            public const string ColumnName = "ColumnName";
        }

        internal static class XamlSerializer
        {
            public const string Columns = "Columns";
            public const string ColumnsActive = "ColumnsActive";
        }
    }
}
