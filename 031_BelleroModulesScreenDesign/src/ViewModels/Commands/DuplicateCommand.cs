/*
 * Duplicates graphic objects together with their local variables, variable folders and variables
 * by adding variable backups on top of the add-with-backup command. Redo first adds all variable
 * backups and then runs the base redo, and undo first deletes them and then runs the base undo.
 * Renaming and resource preparation are requested from the base only when the action type is
 * Duplicate.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.CutCopyPaste;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.ScreenDesign;
    using Domain.Core.VariableManagement;

    internal class DuplicateCommand : AddWithBackupCommand
    {
        /// <summary>
        /// Must be assigned before GetServices runs in the constructor, because both services are
        /// resolved for this store.
        /// </summary>
        private readonly StoreInfo _store;
        private readonly MultiBackupData _multiBackupData;

        /// <summary>
        ///  Initializes new instance of <see cref="DuplicateCommand"/>
        /// </summary>
        public DuplicateCommand(StoreInfo store, Guid screenId, Guid? parentContainerId, IList<GraphicObject> objects, IList<Variable> variables, IList<LocalVariable> localVariables,
            IList<VariableFolder> variableFolders = null, UndoableAction actionType = UndoableAction.Duplicate)
            : base(screenId, parentContainerId, objects, actionType, actionType == UndoableAction.Duplicate)
        {
            // Assigned first because GetServices below reads this store.
            this._store = store;
            this._multiBackupData = new MultiBackupData();
            (IVariableService variableService, ILocalVariableService localVariableService) = this.GetServices();
            // Only non-empty lists get a backup; localVariables and variables are read directly
            // and must not be null, while variableFolders may be null.
            if (localVariables.Count > 0)
            {
                this._multiBackupData.AddBackup(
                    new BaseBackupData<LocalVariable, ILocalVariableService>(localVariableService,
                        localVariables, ObjectType.LocalVariable));
            }

            // Backups are registered in this order: local variables, then folders, then variables.
            if (variableFolders != null && variableFolders.Count > 0)
            {
                this._multiBackupData.AddBackup(
                    new BaseBackupData<VariableFolder, IVariableService>(variableService, variableFolders,
                        ObjectType.VariableFolder));
            }

            if (variables.Count > 0)
            {
                this._multiBackupData.AddBackup(new BaseBackupData<Variable, IVariableService>(variableService, variables, ObjectType.Variable));
            }
        }

        /// <inheritdoc />
        protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            // Variables are recreated before the base redo restores the graphic objects.
            await this._multiBackupData.AddRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <inheritdoc />
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Variables are removed before the base undo removes the graphic objects.
            await this._multiBackupData.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        private (IVariableService VariableService, ILocalVariableService LocalVariableService) GetServices()
        {
            // The local variable service is scoped to both the store and the screen, while the
            // variable service is scoped to the store only.
            IServiceClientFactory serviceFactory = UIServiceProvider.Instance.Resolve<IServiceClientFactory>();
            ILocalVariableService localVariableService =
                serviceFactory.GetInstance<ILocalVariableService>(this._store, this.ScreenId);
            IVariableService variableService = serviceFactory.GetInstance<IVariableService>(this._store);
            return (VariableService: variableService, LocalVariableService: localVariableService);
        }
    }
}
