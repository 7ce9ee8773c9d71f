/*
 * Deletes or cuts user-defined variable types as an undoable command and restores them on undo.
 * Before the first delete it builds a variable backup from the type ids; after undo re-adds the
 * types, it writes those variables back through the service. Each delete records which requested
 * ids were actually removed as types. The other ids are skipped when re-adding on undo and are
 * left out of the description count. The view key selects array or structure labels and the
 * navigation target.
 */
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
    using Bellero.Core.Localization;
    using Bellero.Core.UndoRedo;
    using Bellero.Shared.Extensions;

    #endregion

    /// <summary>
    /// Represents the <see cref="VariableTypeDeleteCommand"/> class.
    /// </summary>
    public class VariableTypeDeleteCommand : DeletePropertyObjectUndoCommandByBackup<Domain.Core.VariableManagement.VariableType>
    {
        #region Fields

        /// <summary>
        /// Compared against "UdtArrayEditor"; any other value selects the structure labels.
        /// </summary>
        private readonly string _viewKey;

        /// <summary>
        /// Null until the first redo creates it; later redos reuse it.
        /// </summary>
        private BackupProvider _variableBackupProvider;

        /// <summary>
        /// Requested ids that produced no type removal; null until a delete reports at least one
        /// removal.
        /// </summary>
        private ICollection<Guid> _ignoredTypedIds;

        /// <summary>
        /// Full name of the first removed type, used in the singular description.
        /// </summary>
        private string _deletedItemName;

        #endregion

        #region Constructors and Destructors


        public VariableTypeDeleteCommand(
            Domain.Core.Common.IServiceBase serviceBase,
            PropertyObjectBackupData propertyObjectBackupData,
            string itemNameIfOneItem,
            string viewKey,
            UndoableAction undoableAction)
            : base(serviceBase, propertyObjectBackupData, undoableAction)
        {
            this._viewKey = viewKey;
            this.ItemDescription = itemNameIfOneItem;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the item description.
        /// </summary>
        protected override string ItemDescription { get; }

        /// <summary>
        /// Exposes BackupData as a PropertyObjectBackupData for its Ids.
        /// </summary>
        private PropertyObjectBackupData PropertyObjectBackup => this.BackupData;

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionSingular => VariableUiHelper.GetLocalizedText(
            this._viewKey == "UdtArrayEditor" ? "ARRAY" : "STRUCTURE",
            "Bellero.Variable.Localization");

        /// <summary>
        /// Gets the module description.
        /// </summary>
        protected override string ModuleDescriptionPlural => VariableUiHelper.GetLocalizedText(
            this._viewKey == "UdtArrayEditor" ? "ARRAYS" : "STRUCTURES",
            "Bellero.Variable.Localization");

        public override string CommandDescription
        {
            get
            {
                return this.GetDescription();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the undo/redo text from the action label, the effective item count and the
        /// singular or plural module name.
        /// </summary>
        private string GetDescription()
        {
            string actionName = LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", this.UndoActionType == UndoableAction.Cut ? "BTN_CUT_LABEL" : "BTN_REMOVE_LABEL");
            int diffCount = this.PropertyObjectBackup.Ids.Count; ;

            if (this._ignoredTypedIds != null)
            {
                // Example: Ids {A,B,C} with ignored {B} gives a count of 2, so the plural form is
                // used.
                diffCount = this.PropertyObjectBackup.Ids.Except(this._ignoredTypedIds).Count();
            }

            // A count of exactly one uses the singular name plus _deletedItemName; any other
            // count, zero included, shows the number with the plural name.
            return diffCount != 1
                ? $"{actionName} {diffCount} {this.ModuleDescriptionPlural}"
                : $"{actionName} {this.ModuleDescriptionSingular} {this._deletedItemName}";
        }

        /// <summary>
        /// Gets the view to navigate.
        /// </summary>
        /// <returns>The <see cref="NavigateToViewEventArgs"/>.</returns>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // The view key decides which user-defined type view is opened.
            return VariableUiHelper.GetUdtNavigationArgs(this._viewKey);
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override Domain.Core.Common.ObjectType ObjectType => Domain.Core.Common.ObjectType.VariableType;

        /// <summary>
        /// Internals the clean up.
        /// </summary>
        protected override void InternalCleanUp()
        {
        }

        protected override Task<Domain.Core.Common.ChangeInfoCollection> AddAsync(
            IList<Domain.Core.VariableManagement.VariableType> models,
            CancellationToken cancellationToken = default)
        {
            var selectedModels = models;
            if (this._ignoredTypedIds != null)
            {
                // selectedModels refers to the same list as models, not a copy, so ignored types
                // are taken out of the caller's list.
                selectedModels.RemoveAll(x => this._ignoredTypedIds.Contains(x.UniqueId));
            }

            // Re-adds the types with no add options and with IgnoreLimits set.
            var options = new Domain.Core.Common.AddOperationOptions(options: Domain.Core.Common.AddOperationOption.None)
            {
                IgnoreLimits = true
            };

            return this.ServiceBase.AddRangeAsync(selectedModels, options, cancellationToken);
        }

        protected override async Task<bool> RedoOverrideAsync(
            CancellationToken cancellationToken = default)
        {
            // The variable backup is taken only once, so every undo restores the variables as they
            // were before the first delete.
            if (this._variableBackupProvider == null)
            {
                this._variableBackupProvider = await VariableUiHelper.CreateUdtVariablesBackupAsync(this.PropertyObjectBackup.Ids, (Domain.Core.VariableManagement.IVariableService)this.ServiceBase, cancellationToken).ConfigureAwait(true);
            }

            return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The change info collection.</returns>
        protected override async Task<Domain.Core.Common.ChangeInfoCollection> DeleteAsync(ICollection<Guid> ids, CancellationToken cancellationToken = default)
        {
            Domain.Core.Common.ChangeInfoCollection result = await base.DeleteAsync(ids, cancellationToken).ConfigureAwait(true);

            // Keeps only Remove changes for variable types; changes for other object types do not
            // count as deleted types.
            var modified = result.GetChanges(Domain.Core.Common.ChangeType.Remove)?.Where(c => c.ObjectType == Domain.Core.Common.ObjectType.VariableType).ToList();
            // With no type removals, the ignored ids and item name keep their earlier values.
            if (modified == null || modified.Count == 0)
            {
                return result;
            }

            this._deletedItemName = modified.First().ObjectFullName;
            // Example: ids {A,B,C} with removals reported for A and C gives ignored {B}.
            this._ignoredTypedIds = ids.Except(modified.Select(x => x.ObjectId)).ToHashSet();

            return result;
        }


        protected override async Task<bool> UndoOverrideAsync(
            CancellationToken cancellationToken = default)
        {
            // The base undo re-adds the types before the saved variables are written back.
            bool result = await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);

            if (this._variableBackupProvider != null)
            {
                // Materialises every variable from the backup before a single range update.
                List<Domain.Core.VariableManagement.Variable> variables = await this._variableBackupProvider.DeserializePropertyObjectsAsync<Domain.Core.VariableManagement.Variable>(cancellationToken).ToListAsync(cancellationToken).ConfigureAwait(true);
                await this.ServiceBase.UpdateRangeAsync(variables, null, cancellationToken).ConfigureAwait(true);
            }

            return result;
        }


        #endregion
    }
}
