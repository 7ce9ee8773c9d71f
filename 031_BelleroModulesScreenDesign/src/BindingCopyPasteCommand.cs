/*
 * Pastes local variables as an undoable command, together with the Variable and VariableFolder
 * objects passed in with them. The constructor puts those extra objects into one MultiBackupData,
 * using a variable service for the given store. Redo adds that group before the inherited add of
 * the local variables, and undo deletes it before the inherited undo. UndoableAction.Paste is
 * passed to the base so the command is recorded as a paste rather than a plain add.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.UndoRedo;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.ScreenDesign
{
    internal class BindingCopyPasteCommand : AddWithBackupCommand
    {
        private readonly StoreInfo _store;
        private readonly MultiBackupData _multiBackupData;

        public BindingCopyPasteCommand(IServiceBase serviceBase, StoreInfo store, Guid screenId, IList<LocalVariable> objects,
            PropertyObjectBackupData backupData, IList<Variable> variables, IList<VariableFolder> variableFolders = null)
            : base(serviceBase, objects, backupData, screenId, UndoableAction.Paste)
        {
            _store = store;
            _multiBackupData = new MultiBackupData();
            // GetServices reads _store, so the store must be assigned above before this call.
            IVariableService variableService = GetServices();
            // Folders are optional: a null or empty list adds no backup entry.
            if (variableFolders != null && variableFolders.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<VariableFolder, IVariableService>(variableService, variableFolders, ObjectType.VariableFolder));
            }

            // Unlike the folders, variables must not be null; an empty list adds no backup entry.
            if (variables.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<Variable, IVariableService>(variableService, variables, ObjectType.Variable));
            }
        }

        /// <summary>
        /// The variables and folders are added first, and only then does the base redo add the
        /// local variables.
        /// </summary>
        protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            await _multiBackupData.AddRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Undo deletes the extra objects first and then runs the inherited undo for the local
        /// variables.
        /// </summary>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            await _multiBackupData.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }


        /// <summary>
        /// Resolves the service client factory from the UI service provider and asks it for a
        /// variable service bound to _store.
        /// </summary>
        private IVariableService GetServices()
        {
            var serviceClientFactory = UIServiceProvider.Instance.Resolve<IServiceClientFactory>();
            return serviceClientFactory.GetInstance<IVariableService>(_store);
        }
    }
}
