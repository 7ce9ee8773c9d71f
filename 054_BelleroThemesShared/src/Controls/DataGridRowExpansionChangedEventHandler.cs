namespace Bellero.ThemesShared.Controls
{
    /// <summary>
    /// Handles DataGridEx.DataGridRowExpansionChanged.
    /// </summary>
    public delegate void DataGridRowExpansionChangedEventHandler(object sender, DataGridRowExpansionChangedEventArgs e);
}
