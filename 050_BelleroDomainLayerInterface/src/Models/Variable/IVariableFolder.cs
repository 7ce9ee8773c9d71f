namespace Bellero.DomainLayer.Interface.Models.Variable
{
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// Variable folder interface
    /// </summary>
    public interface IVariableFolder : IDataModel, IPropertyObject, IDictionarySerializer
    {
        /// <summary>
        /// StartIndex to EndIndex is the index range of the folder's variables.
        /// </summary>
        int EndIndex { get; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Gets or sets the identifier field.
        /// </summary>
        /// <value>The identifier.</value>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is encrypted.
        /// </summary>
        /// <value><c>true</c> if this instance is encrypted; otherwise, <c>false</c>.</value>
        bool IsEncrypted { get; set; }

        /// <summary>
        /// Returns whether this instance is the symbol folder
        /// </summary>
        bool IsSymbolFolder { get; set; }

        /// <summary>
        /// Gets or sets the identifier of parent.
        /// </summary>
        /// <value>The Parent identifier.</value>
        int ParentId { get; set; }

        /// <summary>
        /// Gets or sets the name of the source.
        /// </summary>
        /// <value>
        /// The name of the source.
        /// </value>
        string SourceName { get; set; }

        int StartIndex { get; }

        /// <summary>
        /// Gets or sets the symbol folder identifier
        /// </summary>
        int SymbolFolderId { get; set; }

        /// <summary>
        /// Result of folder name validation. Check it before saving.
        /// </summary>
        bool IsValidName { get; }
    }
}
