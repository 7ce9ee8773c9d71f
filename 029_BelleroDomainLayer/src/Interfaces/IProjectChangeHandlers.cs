namespace Bellero.DomainLayer.Interfaces
{
    /// <summary>
    /// This interface first introduced for following purpose:
    /// (1) Project related change tracking
    ///    1.1 System data part of XML
    ///    1.2 Project data file list
    /// (2) Determine what is needed for new project.
    /// (3) Clean up non project's related data.
    /// </summary>
    // NOTE: decreating whole data access will be very unlikely as a part of project file list check-out. 
    internal interface IProjectChangeHandlers
    {
        /// <summary>
        /// Dirty and modified are tracked as two separate flags; each is set and cleared on its
        /// own.
        /// </summary>
        bool IsDirty { get; set; }
        bool IsModified { get; set; }

        /// <summary>
        /// Called while a project closes, to drop data that belongs to no project.
        /// </summary>
        void OnClosingProject();
        /// <summary>
        /// Called while a project is created at the given path, to prepare what a new project
        /// needs.
        /// </summary>
        void OnProjectCreating(string path);
        void OnRebuildingAllProject();
        void OnSavingProject();
    }
}
