namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    /// <summary>
    /// Defines members for folder reference manager
    /// </summary>
    public interface IFolderReferenceManager
    {
        /// <summary>
        /// Gets or sets a value indicating whether the folder reference can update or not
        /// </summary>
        bool CanUpdateFolderReference { get; set; }

        /// <summary>
        /// Checks whether the folder exist or not
        /// </summary>
        /// <param name="simulationFolderHashCode">folder hase code</param>
        /// <returns>success or failure</returns>
        bool DoesFolderExist(string simulationFolderHashCode);

        /// <summary>
        /// Gets the folder path by the given folder hash
        /// </summary>
        /// <param name="simulationFolderHashCode">folder hash code</param>
        /// <returns> Resource of simulation Folder with given simulationFolderHashCode</returns>
        string GetFolderPath(string simulationFolderHashCode);

        /// <summary>
        /// Update folder reference whenever the screen/navigation bar is renamed
        /// </summary>
        /// <param name="oldValue">old name</param>
        /// <param name="newValue">new name</param>
        void UpdateFolderReference(string oldValue, string newValue);
    }
}
