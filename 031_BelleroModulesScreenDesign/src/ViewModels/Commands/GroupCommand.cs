/*
 * Undoable command that merges a set of elements into a new group object, with all the work done
 * by the shared group/ungroup base. Redo groups the elements whose ids the constructor stores.
 * Undo ungroups the group whose id the base recorded when it created that group, so undo needs an
 * earlier grouping.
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
    public class GroupCommand : GroupUnGroupCommand
    {
        public GroupCommand(IList<Guid> elementIds, Guid screenId) : base(screenId)
        {
            AlwaysSelectElement = true;
            // Grouping reads and then clears these ids. An undo refills them from the group's
            // children, so a later redo can group again.
            ElementIds = elementIds;
        }

        public sealed override string CommandDescription =>
            LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization",
                "CMB_UNDOSTACK_GROUPOBJECTS");

        protected override ObjectType ObjectType => ObjectType.GraphicObject;

        protected override Task<(bool, IList<IElement>)> PerformUndo(
            [NotNull] ScreenEditorContext editorContext)
        {
            if (editorContext is null)
                throw new ArgumentNullException(nameof(editorContext));

            return UnGroupFromUndoData(editorContext.ScreenCanvas);
        }

        /// <summary>
        /// Calling redo twice without an undo in between throws, because the first grouping leaves
        /// ElementIds null.
        /// </summary>
        protected override Task<(bool, IList<IElement>)> PerformRedo(
            [NotNull] ScreenEditorContext editorContext)
        {
            if (editorContext is null)
                throw new ArgumentNullException(nameof(editorContext));

            return GroupFromUndoData(editorContext.ScreenCanvas);
        }
    }
}
