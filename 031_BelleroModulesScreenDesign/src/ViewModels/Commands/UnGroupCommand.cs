/*
 * Undoable command that dissolves an existing group object, the inverse of the grouping command,
 * built on the same base. Redo ungroups the group whose id the constructor stores and records the
 * children's ids, the group's slot and the positions. Undo rebuilds the group from those records
 * with the same id and name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.Annotations;
using Bellero.Core.Localization;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    public class UnGroupCommand : GroupUnGroupCommand
    {
        public UnGroupCommand(Guid groupId, Guid screenId) : base(screenId)
        {
            AlwaysSelectElement = true;
            // An undo before any redo throws, because ElementIds stays null until an ungroup fills
            // it.
            GroupId = groupId;
        }

        public sealed override string CommandDescription =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                "CMB_UNDOSTACK_UNGROUPOBJECTS");

        protected override ObjectType ObjectType => ObjectType.GraphicObject;

        protected override Task<(bool, IList<IElement>)> PerformUndo(
            [NotNull] ScreenEditorContext editorContext)
        {
            if (editorContext is null)
                throw new ArgumentNullException(nameof(editorContext));

            // Index was set by the preceding ungroup, so the group returns to its former slot.
            return GroupFromUndoData(editorContext.ScreenCanvas);
        }

        protected override Task<(bool, IList<IElement>)> PerformRedo(
            [NotNull] ScreenEditorContext editorContext)
        {
            if (editorContext is null)
                throw new ArgumentNullException(nameof(editorContext));

            return UnGroupFromUndoData(editorContext.ScreenCanvas);
        }
    }
}
