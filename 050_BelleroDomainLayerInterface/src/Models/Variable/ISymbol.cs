namespace Bellero.DomainLayer.Interface.Models.Variable
{
    /// <summary>Represents an interface for the Symbol Format.</summary>
    public interface ISymbol
    {
        /// <summary>Gets or sets the file path.</summary>
        /// <value>The file path.</value>
        string FilePath { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is encrypted.</summary>
        /// <value><c>true</c> if this instance is encrypted; otherwise, <c>false</c>.</value>
        bool IsEncrypted { get; set; }

        /// <summary>Gets or sets the source.</summary>
        /// <value>The source.</value>
        string Source { get; set; }
    }
}
