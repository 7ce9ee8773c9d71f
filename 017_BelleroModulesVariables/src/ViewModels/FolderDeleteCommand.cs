namespace Bellero.Modules.Variables.ViewModels
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;

    using Domain.Core.Common;
    using Domain.Core.PropertySystem;
    using Domain.Core.VariableManagement;

    #endregion

    /// <summary>
    /// Represents the <see cref="FolderDeleteCommand"/> class.
    /// </summary>
    public class FolderDeleteCommand : DeletePropertyObjectUndoCommandByBackup<VariableFolder>
    {
        #region Fields

        /// <summary>
        /// Copied at construction so navigation after undo or redo still targets the folders that
        /// were deleted.
        /// </summary>
        private readonly IList<Guid> _folders;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderDeleteCommand"/> class.
        /// </summary>
        /// <param name="serviceBase">
        /// The service base.
        /// </param>
        /// <param name="propertyObjectBackupData">
        /// The backup.
        /// </param>
        /// <param name="itemNameIfOneItem">
        /// The item Name If One Item.
        /// </param>
        /// <param name="undoableAction">
        /// The undoable Action.
        /// </param>
        public FolderDeleteCommand(IServiceBase serviceBase, VariableFolderBackupData propertyObjectBackupData, string itemNameIfOneItem, UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            // Checked after the base constructor has already received the same argument; the null
            // check here guards the Ids access below.
            if (propertyObjectBackupData == null)
            {
                throw new ArgumentNullException("propertyObjectBackupData");
            }

            this.ItemDescription = itemNameIfOneItem;

            // ToList makes a snapshot; later changes to the backup's Ids list do not affect
            // navigation.
            this._folders = propertyObjectBackupData.Ids.ToList();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the item description.
        /// </summary>
        protected override string ItemDescription { get; }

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
        /// Gets the view to navigate.
        /// </summary>
        /// <returns>The <see cref="NavigateToViewEventArgs"/>.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // Navigation opens the folder view on the deleted folders, with no selected variable.
            return VariableUiHelper.GetFolderNavigationArgs(this._folders, null);
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Folder;

        /// <summary>
        /// Internals the clean up.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        protected override Task<ChangeInfoCollection> AddAsync(IList<VariableFolder> models, CancellationToken cancellationToken = default)
        {
            // Limits are ignored so that restoring deleted folders on undo is not refused by an
            // application limit.
            var options = new Domain.Core.Common.AddOperationOptions(options: Domain.Core.Common.AddOperationOption.None)
            {
                IgnoreLimits = true
            };

            return this.ServiceBase.AddRangeAsync(models, options, cancellationToken);
        }

        #endregion
    }
}
