/*
 * Moves a content item in the screen design explorer as an undoable step. Redo asks the service to
 * place the source item relative to the target. Undo asks it to put the item back beside the item
 * that preceded it, at the order recorded before the move. Each direction then publishes a
 * ScreenExplorerMovedEventArgs with the same source, anchor id and after-flag, so that subscribers
 * see the same move the service made.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Annotations;
using Bellero.Core.Events;
using Bellero.Core.UndoRedo;
using Domain.Core;
using Domain.Core.Common;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class ContentItemMoveCommand : ScreenDesignExplorerMoveCommandBase
    {
        /// <summary>
        /// Passed to the service and the event on redo to say whether the source lands after the
        /// target.
        /// </summary>
        private readonly bool _isMoveAfterTarget;

        /// <summary>
        /// True when the item had no preceding sibling; undo then passes false as the after-flag
        /// relative to ItemIdBeforeSourceId, and true otherwise.
        /// </summary>
        private readonly bool _isFirstChild;

        public ContentItemMoveCommand([NotNull] MoveCommandArgs moveCommandArgs, IEventManager eventManager,
            bool isMoveAfterTarget, bool isFirstChild = false)
            : base(moveCommandArgs, eventManager)
        {
            _isMoveAfterTarget = isMoveAfterTarget;
            _isFirstChild = isFirstChild;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(true) resumes on the captured context, so the publish below runs
            // there rather than on a pool thread.
            await MoveCommandArgs.Service.MoveContentItemAsync(
                    MoveCommandArgs.SourceId,
                    MoveCommandArgs.ItemIdBeforeSourceId,
                    !_isFirstChild,
                    MoveCommandArgs.CurrentOrder,
                    cancellationToken)
                .ConfigureAwait(true);

            EventManager.Publish(new ScreenExplorerMovedEventArgs(MoveCommandArgs.SourceId,
                MoveCommandArgs.ItemIdBeforeSourceId, !_isFirstChild));

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Redo passes -1 as the order, while undo passes the recorded CurrentOrder.
            await MoveCommandArgs.Service.MoveContentItemAsync(
                    MoveCommandArgs.SourceId,
                    MoveCommandArgs.TargetId,
                    _isMoveAfterTarget,
                    -1,
                    cancellationToken)
                .ConfigureAwait(true);

            EventManager.Publish(new ScreenExplorerMovedEventArgs(MoveCommandArgs.SourceId, MoveCommandArgs.TargetId,
                _isMoveAfterTarget));
            return true;
        }

        /// <summary>
        /// No view navigation is requested after a content move.
        /// </summary>
        protected override NavigateToViewEventArgs? GetViewToNavigateOverride()
        {
            return null;
        }

        protected override ObjectType ObjectType => ObjectType.Content;
    }
}
