namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using JaldeMex.SymbolSharing;

    /// <summary>Interface for handling .i.sym file information</summary>
    public interface ISymbolFileInformation
    {
        /// <summary>Gets or sets the display name of the .i.sym file.</summary>
        /// <value>The Name.</value>
        string DisplayExtension { get; set; }

        /// <summary>Gets or sets the .i.sym file extension.</summary>
        /// <value>The File extensions.</value>
        string FileExtension { get; set; }

        /// <summary>Gets or sets detail about the link file.</summary>
        string FileOpenFilterText { get; set; }

        /// <summary>
        /// Position of this extension among the file-dialog filter entries.
        /// </summary>
        int FileExtensionIndex { get; set; }

        /// <summary>Gets or sets the a flag to that indicate the link origin.</summary>
        /// <value>The owner.</value>
        LinkFormat Owner { get; set; }
    }
}
