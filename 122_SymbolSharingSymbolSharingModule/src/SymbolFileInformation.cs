namespace SymbolSharing.SymbolSharingModule
{
    /// <summary>One symbol file format offered by the import dialog.</summary>
    public class SymbolFileInformation
    {
        /// <summary>The name of the format as the user sees it.</summary>
        public string DisplayExtension { get; set; }

        /// <summary>The filter of the file open dialog for this format ("text|*.ext").</summary>
        public string FileOpenFilterText { get; set; }
    }
}
