/*
 * Replays and reverses a drag of script elements in one screen's block editor as an undoable
 * command. The first redo performs the move through the editor service and records whether the
 * source section emptied and was removed. Later redos and every undo rebuild the change from the
 * stored DragData: section moves, element positions, added and removed connections, and z-order.
 * Each step opens the block editor context for the screen, changes the service first, then mirrors
 * the change in the view model's items. When no section move or connection change happened, an
 * empty MoveAsync call is still issued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bellero.Core;
using Bellero.Core.Localization;
using Bellero.Core.UndoRedo;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.Controls;
using Bellero.Modules.ScreenDesign.ViewModels;
using Bellero.Shared.Extensions;

using Domain.Core.Scripting;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class ScriptElementsDragCommand : UndoCommand
    {
        public override string CommandDescription
        {
            get
            {
                // The MOVE_BLOCK text is a format string whose placeholder receives the localized
                // name looked up with the key given to the constructor.
                var locFormat = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "MOVE_BLOCK");
                var name = LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", _movingBlockLocalizationKey);
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, locFormat, name);
            }
        }

        public DragActionData DragData { get; }

        public ScriptElementsDragCommand(
            Guid screenId,
            DragActionData dragData,
            string movingBlockLocalizationKey)
            : base(null, UndoableAction.Remove, null)
        {
            this._screenId = screenId;
            this._movingBlockLocalizationKey = movingBlockLocalizationKey;
            // Only dragData is checked for null; the screen id and localization key are stored as
            // given.
            this.DragData = dragData ?? throw new ArgumentNullException(nameof(dragData));
        }

        protected override Core.Events.NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            // OfType skips any entry that is not a Guid, whereas the Cast calls elsewhere in this
            // class throw on such an entry.
            var moved = DragData.MovedItemIds.OfType<Guid>().ToList(DragData.MovedItemIds.Count);
            return NavigationHelper.GetBlockNavigationArgs(_screenId, null, moved, null, null);
        }

        protected override Domain.Core.Common.ObjectType ObjectType
        {
            get { return Domain.Core.Common.ObjectType.GraphicObject; }
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // _executed separates the first execution, which uses the live move logic, from
            // replays after an undo, which rebuild the move from DragData.
            if (_executed)
                await RedoImplAsync().ConfigureAwait(continueOnCapturedContext: true);
            else
            {
                await InitialRedoImplAsync().ConfigureAwait(continueOnCapturedContext: true);
                // The flag is set only after the initial move completes, so if that move throws,
                // the next redo takes the initial path again.
                _executed = true;
            }

            return true;
        }

        private async Task InitialRedoImplAsync()
        {
            var ids = DragData.MovedItemIds.Cast<Guid>().ToList(DragData.MovedItemIds.Count);
            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(_screenId);
            // For a cross-section move, the emptied source section is removed from the view model,
            // and the flag is stored so later redos remove it again and undo recreates it.
            if (DragData.OldSectionIndex != DragData.NewSectionIndex)
            {
                await context.Service.MoveAsync(ids, DragData.NewSectionIndex);
                if (context.ViewModel.Items[DragData.OldSectionIndex].Count == 0)
                {
                    context.ViewModel.Items.RemoveAt(DragData.OldSectionIndex);
                    DragData.OldSectionRemoved = true;
                }
            }
            else
            {
                // Within one section, -1 is passed as the section index instead of a target
                // section.
                await context.Service.MoveAsync(ids, -1).ConfigureAwait(continueOnCapturedContext: true);
            }

            SetCurrentElementInfo(ids, context);
        }

        private async Task RedoImplAsync()
        {
            IScriptSection newSection = null;
            List<Guid> idsToMove = null;

            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(_screenId);
            var changed = false;

            // Passes false because the target section is not recreated on redo.
            if (DragData.NewSectionIndex != DragData.OldSectionIndex)
            {
                (idsToMove, newSection) = await MoveItemsAsync(context, false, DragData.NewSectionIndex);

                changed = true;
            }

            // Position changes alone never set changed; only connection removals or additions do.
            if (await UpdateConnectionsAndPositionsAsync(
                  context,
                  DragData.AddedConnections,
                  DragData.RemovedConnections,
                  DragData.NewPositions))
            {
                changed = true;
            }

            RefreshConnections(context);

            if (DragData.NewSectionIndex != DragData.OldSectionIndex)
            {
                // Items are moved into the target section before the emptied source section is
                // removed, so both indices are still valid during the move.
                UpdateViewModel(context, idsToMove, newSection, DragData.OldSectionIndex, DragData.NewSectionIndex);

                if (DragData.OldSectionRemoved)
                {
                    context.ViewModel.Items.RemoveAt(DragData.OldSectionIndex);
                }
            }
            else if (_zIndexDataForRedo != null)
            {
                foreach (var item in context.ViewModel.Items[_zIndexDataForRedo.SectionIndex])
                {
                    // Every item in the section must have an entry in the saved dictionary, or the
                    // indexer throws.
                    item.ZIndex = _zIndexDataForRedo.InitialZIndices[item.UniqueId];
                }
            }

            if (!changed)
            {
                await context.Service.MoveAsync(Array.Empty<Guid>(), -1).ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            await UndoImplAsync().ConfigureAwait(continueOnCapturedContext: true);

            return true;
        }

        private async Task UndoImplAsync()
        {
            IScriptSection newSection = null;
            List<Guid> idsToMove = null;
            var context = await ScreenDesignContext.Instance.OpenBlockEditorAsync(_screenId);
            var changed = false;
            if (DragData.NewSectionIndex != DragData.OldSectionIndex)
            {
                changed = true;
                (idsToMove, newSection) = await MoveItemsAsync(
                  context, DragData.OldSectionRemoved, DragData.OldSectionIndex);
            }

            // The connection lists are swapped relative to redo: connections the drag added are
            // removed, connections it removed are restored, and the old positions are applied.
            if (await UpdateConnectionsAndPositionsAsync(
                  context,
                  DragData.RemovedConnections,
                  DragData.AddedConnections,
                  DragData.OldPositions))
            {
                changed = true;
            }

            RefreshConnections(context);

            if (DragData.NewSectionIndex != DragData.OldSectionIndex)
            {
                UpdateViewModel(context, idsToMove, newSection, DragData.NewSectionIndex, DragData.OldSectionIndex);
            }
            else if (DragData.InitialZIndexData != null)
            {
                // Restores the z-order from before the drag and records the current z-indices, so
                // a later redo can put them back.
                var section = context.ViewModel.Items[DragData.InitialZIndexData.SectionIndex];
                var oldZIndex = new Dictionary<Guid, int>();
                foreach (var item in section)
                {
                    oldZIndex[item.UniqueId] = item.ZIndex;
                    item.ZIndex = DragData.InitialZIndexData.InitialZIndices[item.UniqueId];
                }

                // ??= keeps the values captured by the first undo, so later undos do not overwrite
                // them.
                _zIndexDataForRedo ??= new(
                  DragData.InitialZIndexData.SectionIndex,
                  oldZIndex);
            }

            if (!changed)
            {
                await context.Service.MoveAsync(Array.Empty<Guid>(), -1).ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        private void RefreshConnections(BlockEditorContext context)
        {
            // Collects both endpoints of every added and removed connection. Union drops duplicate
            // ids, so each affected element is refreshed once.
            DragData.AddedConnections.SelectMany(c => new[] { (Guid)c.TargetElementId, (Guid)c.ElementId }).
              Union(DragData.RemovedConnections.SelectMany(c => new[] { (Guid)c.TargetElementId, (Guid)c.ElementId })).
              Select(id => context.ViewModel.Items[id]).
              ForEach(i => i.RefreshConnections());
        }

        /// <summary>
        /// Applies positions, then removals, then additions, and returns true if there was at least
        /// one removal or addition.
        /// </summary>
        private static async Task<bool> UpdateConnectionsAndPositionsAsync(
            BlockEditorContext context,
            IList<ConnectionUndoData> connectionsToAdd,
            IList<ConnectionUndoData> connectionsToRemove,
            IList<ElementPositionUndoData> positions)
        {
            var items = context.ViewModel.Items;
            positions.ForEach(pos =>
            {
                // Element positions are set directly on the view-model items, without going
                // through the service.
                var item = items[(Guid)pos.ElementId];
                item.Left = pos.Left;
                item.Top = pos.Top;
            });

            var changed = false;
            var sections = await context.Service.GetSectionsAsync().ConfigureAwait(continueOnCapturedContext: true);

            // Removals run before additions, so a connection point freed by the drag can be reused
            // by a restored connection.
            await connectionsToRemove.ForEachAsync(con =>
            {
                changed = true;
                var target = sections[(Guid)con.TargetElementId];
                return context.Service.DisconnectAsync(target, con.TargetPointIndex, con.TargetPartName);
            }).ConfigureAwait(continueOnCapturedContext: true);

            await connectionsToAdd.ForEachAsync(con =>
            {
                // Both endpoints are resolved from the section list fetched once above, and the
                // point indices and part names are passed through unchanged.
                var src = sections[(Guid)con.ElementId];
                var target = sections[(Guid)con.TargetElementId];
                changed = true;
                return context.Service.ConnectAsync(
                          src,
                          target,
                          new(
                            con.PointIndex,
                            con.TargetPointIndex,
                            con.PartName,
                            con.TargetPartName));
            }).ConfigureAwait(continueOnCapturedContext: true);

            return changed;
        }

        private async Task<(List<Guid>, IScriptSection)> MoveItemsAsync(
            BlockEditorContext context,
            bool createSection,
            int toSection)
        {
            // Returns the ids that were moved, plus the section at toSection only when one was
            // created; otherwise that value is null.
            var idsToMove = DragData.MovedItemIds.Cast<Guid>().ToList(DragData.MovedItemIds.Count);
            await MoveItemsInServiceAsync(context, idsToMove, createSection, toSection).ConfigureAwait(continueOnCapturedContext: true);
            IScriptSection newSection = null;
            if (createSection)
            {
                // The section is read back after the move so the view model can build an item for
                // it.
                newSection = await context.Service.GetSectionAsync(toSection).ConfigureAwait(continueOnCapturedContext: true);
            }

            return (idsToMove, newSection);
        }

        private static async Task MoveItemsInServiceAsync(
            BlockEditorContext context,
            ICollection<Guid> idsToMove,
            bool createSection,
            int toSection)
        {
            if (createSection)
            {
                // The section is added at toSection before the move, so the move targets the newly
                // created section.
                await context.Service.AddSectionAsync(new BlockAddOptions(toSection, false)).ConfigureAwait(continueOnCapturedContext: true);
            }

            await context.Service.MoveAsync(idsToMove, toSection).ConfigureAwait(continueOnCapturedContext: true);
        }

        private void UpdateViewModel(BlockEditorContext context, ICollection<Guid> idsToMove, IScriptSection newSection, int fromSection, int toSection)
        {
            // Inserting at toSection happens before the source and target are looked up by index.
            if (newSection != null)
            {
                context.ViewModel.Items.Insert(toSection, context.ViewModel.ItemFactory.CreateSectionItem(newSection));
            }

            var src = context.ViewModel.Items[fromSection];
            var target = context.ViewModel.Items[toSection];
            var i = 0;
            var j = 0;
            // i advances only past items that stay, because RemoveAt shifts later items down.
            // Example: src [a,b,c] moving {b,c}: a is skipped (i=1), b is removed (j=1, src
            // [a,c]), c is removed at i=1 (j=2), and the loop stops. Moved items are appended to
            // the target in source order.
            while (i < src.Count && j < idsToMove.Count)
            {
                var item = src[i];
                if (!idsToMove.Contains(item.UniqueId))
                    i++;
                else
                {
                    src.RemoveAt(i);
                    target.Add(item);
                    j++;
                }
            }

            SetCurrentElementInfo(idsToMove, context);
        }

        private static void SetCurrentElementInfo(ICollection<Guid> ids, BlockEditorContext context)
        {
            var vm = context.ViewModel;
            // Only the first id selects the current element; an empty collection makes First
            // throw, and an id with no item leaves the current element unchanged.
            var item = vm.Items.TryGetItem(ids.First());
            if (item == null)
                return;
            vm.CurrentElementInfo = new(item.SectionItem.Index, item.UniqueId);
        }

        /// <summary>
        /// Identifies the screen whose block editor every step opens.
        /// </summary>
        private readonly Guid _screenId;
        private bool _executed;
        private readonly string _movingBlockLocalizationKey;
        /// <summary>
        /// Z-indices that a redo reapplies within one section, captured during the first undo.
        /// </summary>
        private InitialZIndexData _zIndexDataForRedo;
    }
}
