namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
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
    using Domain.Core.Scripting;
    using Domain.Core.VariableManagement;

    /// <summary>
    /// Command for script blocks copy/paste.
    /// </summary>
    public class ScriptBlocksPasteCommand : ScriptBlocksAddDeleteCommand
    {
        private readonly MultiBackupData _multiBackupData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptBlocksPasteCommand"/> class.
        /// </summary>
        /// <param name="scriptBlocks">The script blocks.</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="screenId">The screen id.</param>
        /// <param name="blockLocalizationKey">The localization key for block comment.</param>
        /// <param name="variables">The variables.</param>
        /// <param name="localVariables">The local variables.</param>
        /// <param name="folders">The folders.</param>
        public ScriptBlocksPasteCommand(
            IList<ScriptBlock> scriptBlocks,
            int sectionIndex,
            Guid screenId,
            string blockLocalizationKey,
            IList<Variable> variables,
            IList<LocalVariable> localVariables,
            IList<VariableFolder> folders)
            : base(scriptBlocks, sectionIndex, screenId, UndoableAction.Paste, blockLocalizationKey)
        {
            (ILocalVariableService localVariableService, IVariableService variableService) = GetVariableServices();
            _multiBackupData = new MultiBackupData();

            // Only non-empty lists get a backup; local variables use a service bound to this
            // screen, while folders and variables use the store-wide one.
            if (localVariables?.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<LocalVariable, ILocalVariableService>(localVariableService, localVariables, ObjectType.LocalVariable));
            }

            if (folders?.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<VariableFolder, IVariableService>(variableService, folders, ObjectType.VariableFolder));
            }

            if (variables?.Count > 0)
            {
                _multiBackupData.AddBackup(new BaseBackupData<Variable, IVariableService>(variableService, variables, ObjectType.Variable));
            }

            // The first paste must create copies with fresh ids; this is reset after the first
            // add.
            AssignNewIds = true;
        }

        /// <summary>
        /// Type title for manifesting in the UI that can be used for commands.
        /// This depends on command implementation and should be localizable.
        /// </summary>
        public override string CommandDescription =>
            ScriptBlockHelper.GetCommandDescription(BlockLocalizationKey, "PASTE_BLOCK", "PASTE_BLOCKS");

        /// <summary>
        /// Adds model objects asynchronously.
        /// </summary>
        /// <param name="models">The models.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning a <see cref="ChangeInfoCollection" /> containing all changes performed.
        /// </returns>
        protected override async Task<ChangeInfoCollection> AddAsync(IList<ScriptBlock> models, CancellationToken cancellationToken = default)
        {
            var result = await base.AddAsync(models, cancellationToken).ConfigureAwait(true);
            // Later redos re-add the same blocks with the ids recorded on the first paste, so
            // restored references and navigation keep matching.
            AssignNewIds = false;
            return result;
        }

        /// <summary>
        /// Redo an executed command, async version.
        /// It is considered a mistake to await method for a long time after the completion.
        /// It can be ignored or used for effects described in each implementation.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning <c>true</c> if the redo succeeded and <c>false</c> otherwise.
        /// </returns>
        protected override async Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default)
        {
            // Variables and folders are restored before the blocks, so the blocks can refer to
            // them when they are re-added.
            await _multiBackupData.AddRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.RedoCoreAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Undo the command override async version. The implementation will be a <see langword="virtual" /> method with an empty body if <see cref="T:BRASANO.Core.UndoRedo.UndoableCommand`1" /> instance does not support delete automation on undo/redo.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning <c>true</c> if the command has been undone successfully, <c>false</c> otherwise.
        /// </returns>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Copied variables and folders are deleted before the pasted blocks are removed,
            // reversing the order used on redo.
            await _multiBackupData.DeleteRangeAsync(cancellationToken).ConfigureAwait(true);
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Block;

        private (ILocalVariableService, IVariableService) GetVariableServices()
        {
            // The services are resolved before the base constructor's ScreenId is read here,
            // because the constructor calls this after base has set it.
            IServiceClientFactory clientFactory = UIServiceProvider.Instance.Resolve<IServiceClientFactory>();
            var localVariableService = clientFactory.GetInstance<ILocalVariableService>(StoreInfo, ScreenId);
            var variableService = clientFactory.GetInstance<IVariableService>(StoreInfo);

            return (localVariableService, variableService);
        }
    }
}
