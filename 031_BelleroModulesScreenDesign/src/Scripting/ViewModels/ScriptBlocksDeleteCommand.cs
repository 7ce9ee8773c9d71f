namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core.Localization;
    using Bellero.Core.UndoRedo;
    using Domain.Core.Common;
    using Domain.Core.Scripting;

    /// <summary>
    /// Command for script blocks deletes.
    /// </summary>
    public class ScriptBlocksDeleteCommand : ScriptBlocksAddDeleteCommand
    {
        private readonly UndoableAction _undoableAction;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptBlocksDeleteCommand"/> class.
        /// </summary>
        /// <param name="scriptBlocks">The script blocks.</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="screenId">The screen id.</param>
        /// <param name="blockLocalizationKey">The localization key for block comment.</param>
        /// <param name="undoableAction">The undoable action.</param>
        public ScriptBlocksDeleteCommand(IList<ScriptBlock> scriptBlocks, int sectionIndex, Guid screenId, string blockLocalizationKey, UndoableAction undoableAction)
            : base(scriptBlocks, sectionIndex, screenId, undoableAction, blockLocalizationKey)
        {
            // The action is kept so the description can tell a cut apart from a delete.
            _undoableAction = undoableAction;
        }

        /// <summary>
        /// Type title for manifesting in the UI that can be used for commands.
        /// This depends on command implementation and should be localizable.
        /// </summary>
        public override string CommandDescription
        {
            get
            {
                // With a block key the description names that single block; otherwise a generic
                // plural text is used.
                if (!string.IsNullOrEmpty(BlockLocalizationKey))
                {
                    string templateString = _undoableAction == UndoableAction.Cut ?
                        LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CUT_BLOCK") :
                        LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "REMOVE_BLOCK");
                    string blockName = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", BlockLocalizationKey);
                    // The localized template receives the localized block name as its only
                    // argument.
                    return string.Format(CultureInfo.CurrentCulture, templateString, blockName);
                }

                return _undoableAction == UndoableAction.Cut ?
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "CUT_BLOCKS") :
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "REMOVE_BLOCKS");
            }
        }

        /// <summary>
        /// Undo the command override async version.The implementation will be a override  method with an empty body if
        /// <see cref="T:BRASANO.Core.UndoRedo.UndoableCommand`1" /> instance does not support delete automation on undo/redo.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning <c>true</c> if the command has been undone successfully, <c>false</c> otherwise.
        /// </returns>
        protected override Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default) => RestoreAsync(cancellationToken);

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Block;

        /// <summary>
        /// Redo an executed command, async version.
        /// It is considered a mistake to await method for a long time after the completion.
        /// It can be ignored or used for effects described in each implementation.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A task returning <c>true</c> if the redo succeeded and <c>false</c> otherwise.
        /// </returns>
        protected override Task<bool> RedoCoreAsync(CancellationToken cancellationToken = default) => BackupAndDeleteAsync(cancellationToken);
    }
}
