/*
 * Pastes variables as one undoable step, optionally together with a list of folders whose backup
 * is managed beside the variable backup of the base class. On redo the folder backup is added
 * before the base class adds the variables; on undo the folders are deleted before the base class
 * undoes the variables. The folder backup talks to a variable service resolved for the store
 * passed in.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    #region

    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.VariableManagement;

    #endregion

    internal class BindingCopyPasteCommand : AddPropertyObjectUndoCommandByBackup<Variable>
    {
        private readonly StoreInfo _store;
        /// <summary>
        /// Holds the folder backup; it stays empty when no folders are passed.
        /// </summary>
        private readonly MultiBackupData _multiBackupData;

        public BindingCopyPasteCommand(IServiceBase serviceBase, StoreInfo store, IList<Variable> objects, PropertyObjectBackupData backupData, IList<VariableFolder> variableFolders = null) : base(serviceBase, objects, backupData, UndoableAction.Paste)
        {
            this._store = store;
            this._multiBackupData = new MultiBackupData();
            // Must run after _store is assigned, because GetServices resolves the service for that
            // store.
            var variableService = this.GetServices();

            // A null or empty folder list registers no folder backup.
            if (variableFolders is { Count: > 0 })
            {
                this._multiBackupData.AddBackup(new BaseBackupData<VariableFolder, IVariableService>(variableService, variableFolders, ObjectType.Folder));
            }
        }

        protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            // Folders are added first; the base redo then adds the variables.
            await this._multiBackupData.AddRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Folders are deleted first; the base undo then handles the variables.
            await this._multiBackupData.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return VariableUiHelper.GetVariableNavigationArgs();
        }

        protected override ObjectType ObjectType => ObjectType.Folder;

        protected override void InternalCleanUp()
        {
        }

        private IVariableService GetServices()
        {
            // Resolves the service factory from the UI service provider and asks it for the
            // variable service bound to _store.
            return UIServiceProvider.Instance.Resolve<IServiceClientFactory>()?.GetInstance<IVariableService>(this._store);
        }
    }
}
