namespace Bellero.Modules.Variables.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.VariableManagement;

    #endregion

    /// <summary>
    /// Represents the <see cref="FolderPasteCommand"/> class.
    /// </summary>
    public class FolderPasteCommand : AddPropertyObjectUndoCommandByBackup<VariableFolder>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderPasteCommand" /> class.
        /// </summary>
        /// <param name="serviceBase">
        /// The service Base.
        /// </param>
        /// <param name="models">
        /// The models.
        /// </param>
        /// <param name="backupData">
        /// The backup Data.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        public FolderPasteCommand(IServiceBase serviceBase, IList<VariableFolder> models, PropertyObjectBackupData backupData, UndoableAction action)
            : base(serviceBase, models, backupData, action)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionSingular => VariableUiHelper.GetLocalizedText("BTN_ADDFOLDER_LABEL", "Bellero.Variable.Localization");

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionPlural => VariableUiHelper.GetLocalizedText("DCLM_FOLDERS_LABEL", "Bellero.Variable.Localization");

        #endregion

        #region Methods

        /// <summary>
        /// Gets the added ids from change collection.
        /// </summary>
        /// <param name="changes">The changes.</param>
        /// <returns>The <see cref="IList{T}"/> of <see cref="Guid"/>.</returns>
        /// <exception cref="InvalidOperationException">No changes found</exception>
        protected override IList<Guid> GetAddedIdsFromChangeCollection(ChangeInfoCollection changes)
        {
            // A null collection and a collection with no add changes both lead to the exception.
            var addedChanges = changes?.GetChanges(ChangeType.Add);
            if (addedChanges == null)
            {
                throw new InvalidOperationException("No changes found");
            }

            // Folder ids are taken from the parent ids of the add changes, so nested items map
            // back to their folder.
            return VariableHelper.GetParentIdsFromChanges(addedChanges, ObjectType.Folder);
        }

        /// <summary>
        /// Gets the navigation to view event.
        /// </summary>
        /// <returns>The <see cref="NavigateToViewEventArgs"/>.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Opens the folder view without a specific folder.
            return VariableUiHelper.GetFolderNavigationArgs(null);
        }

        protected override ObjectType ObjectType => ObjectType.Folder;

        /// <summary>
        /// Redo runs inside the application-limit handler, so exceeding a limit while re-pasting is
        /// handled there instead of escaping as a plain failure.
        /// </summary>
        protected override System.Threading.Tasks.Task<bool> RedoCoreAsync(
           System.Threading.CancellationToken cancellationToken = default)
        {
            return VariableUiHelper.HandleApplicationLimitAsync(() => base.RedoCoreAsync(cancellationToken));
        }

        /// <summary>
        /// Internals the clean up.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        #endregion
    }
}
