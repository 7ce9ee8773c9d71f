using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Models.ScreenDesign
{
    /// <summary>
    ///     Represents Panel Tree Model.
    /// </summary>
    public interface IPanelTreeModel: ITreeModel, IDescription
    {
        /// <summary>
        ///     Gets the panel identifier.
        /// </summary>
        /// <value>The panel identifier.</value>
        int PanelId { get; set; }

        /// <summary>
        ///     Gets the name of the panel.
        /// </summary>
        /// <value>The name of the panel.</value>
        string PanelName { get; set; }

        /// <summary>
        ///     Updates the image source.
        /// </summary>
        void UpdateImageSource();
    }
}
