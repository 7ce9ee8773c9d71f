using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents panel clipboard data.
    /// </summary>
    public interface IPanelCopyClipboardData
    {
        /// <summary>
        ///     Gets or sets the child data.
        /// </summary>
        /// <value>The child data.</value>
        List<IPanelCopyClipboardData> ChildData { get; set; }

        /// <summary>
        ///     Gets or sets the name of the folder.
        /// </summary>
        /// <value>The name of the folder.</value>
        string FolderName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is overwrite.
        /// </summary>
        /// <value><c>true</c> if this instance is overwrite; otherwise, <c>false</c>.</value>
        bool IsOverwrite { get; set; }

        /// <summary>
        ///     Gets or sets the panel data.
        /// </summary>
        /// <value>The panel data.</value>
        IDictionary<string, object> PanelData { get; set; }

        /// <summary>
        ///     Gets or sets the panel identifier.
        /// </summary>
        /// <value>The panel identifier.</value>
        int PanelId { get; set; }

        /// <summary>
        ///     Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        string Type { get; set; }
    }
}
