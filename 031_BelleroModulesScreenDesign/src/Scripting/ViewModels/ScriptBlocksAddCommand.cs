namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Bellero.Core.UndoRedo;
    using Bellero.UI.Shared.Common;
    using Domain.Core.Common;
    using Domain.Core.Scripting;

    /// <summary>
    /// Command for script blocks adding operations.
    /// </summary>
    public class ScriptBlocksAddCommand : ScriptBlocksAddDeleteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptBlocksAddCommand"/> class.
        /// </summary>
        /// <param name="scriptBlocks">The script blocks.</param>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <param name="screenId">The screen id.</param>
        /// <param name="blockLocalizationKey">The localization key for block comment.</param>
        public ScriptBlocksAddCommand(IList<ScriptBlock> scriptBlocks, int sectionIndex, Guid screenId, string blockLocalizationKey)
            : base(scriptBlocks, sectionIndex, screenId, UndoableAction.Add, blockLocalizationKey)
        {
        }

        /// <summary>
        /// Type title for manifesting in the UI that can be used for commands.
        /// This depends on command implementation and should be localizable.
        /// </summary>
        public override string CommandDescription =>
            ScriptBlockHelper.GetCommandDescription(BlockLocalizationKey, "ADD_BLOCK", "PASTE_BLOCKS");

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        protected override ObjectType ObjectType => ObjectType.Block;
    }
}
