/*
 * Undoable command that grows or shrinks a list property on one or more screen elements by a
 * contiguous range of items, applying add or remove patches through the screen service. The
 * constructors turn old and new counts into a start index (the smaller count), an item count (the
 * difference) and a direction. Undo and redo both look up the elements on the canvas and run the
 * same routine in opposite directions. Removing first takes a one-time backup of the objects, and
 * adding re-creates the range and then restores item values from that backup. Extra patch
 * operations from a count patch are attached on redo only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.Localization;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Extensions;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class ScreenElementListChangeCommand : ScreenElementUndoableCommand
    {
        /// <summary>
        /// Offset added to each range position when building the names of list children to restore;
        /// the patch path itself uses the raw start index.
        /// </summary>
        private readonly int _listStartIndex;


        /// <summary>
        /// Stays null until the first removal. It is created once and reused, so every later undo
        /// and redo restores that first snapshot. CleanUp releases it.
        /// </summary>
        protected BackupProvider BackupProvider { get; set; }
        /// <summary>
        /// Set only by the two constructors that take ApplyListCountPatchParams; otherwise null,
        /// which is why every use goes through a null-conditional check.
        /// </summary>
        protected IList<PatchOperation> AdditionalPatches { get; }


        /// <summary>
        /// Here the start index comes from the remove parameters, while the count and direction are
        /// passed in directly instead of derived from two counts.
        /// </summary>
        public ScreenElementListChangeCommand(RemoveListItemPatchParams removeListItemPatchParams, Guid screenId, string propertyName,
            int count, bool remove, int listStartIndex)
            : base(screenId, propertyName)
        {
            ObjectIds = removeListItemPatchParams.Objects.Select(p => p.UniqueId).ToList();
            Index = removeListItemPatchParams.Index;
            Count = count;
            IsRemoveOperation = remove;
            _listStartIndex = listStartIndex;
        }

        public ScreenElementListChangeCommand(Guid objectId, Guid screenId, string propertyName, int oldCount,
            int newCount, int listStartIndex)
            : base (screenId, propertyName)
        {
            ObjectIds = new[] { objectId };
            _listStartIndex = listStartIndex;
            // Index is always the smaller count, so the range is the items beyond it. Example: old
            // 3, new 5 gives Index 3, Count 2, add; old 5, new 3 gives Index 3, Count 2, remove.
            Index = newCount > oldCount ? oldCount : newCount;
            Count = Math.Abs(newCount - oldCount);
            IsRemoveOperation = newCount < oldCount;
        }

        public ScreenElementListChangeCommand(Guid objectId, Guid screenId, ApplyListCountPatchParams listPropertyPatch,
            int oldCount, int listStartIndex)
            : base(screenId, listPropertyPatch.PropertyFullName)
        {
            ObjectIds = new[] {objectId};
            _listStartIndex = listStartIndex;
            Index = listPropertyPatch.NewCount > oldCount ? oldCount : listPropertyPatch.NewCount;
            Count = Math.Abs(listPropertyPatch.NewCount - oldCount);
            IsRemoveOperation = listPropertyPatch.NewCount < oldCount;
            AdditionalPatches = listPropertyPatch.AdditionalPatches;
        }

        /// <summary>
        /// Both counts come from the patch, and the command covers every object the patch lists.
        /// </summary>
        public ScreenElementListChangeCommand(Guid screenId, ApplyListCountPatchParams listPropertyPatch, int listStartIndex)
            : base(screenId, listPropertyPatch.PropertyFullName)
        {
            ObjectIds = listPropertyPatch.Objects.Select(p => p.UniqueId).ToList();
            _listStartIndex = listStartIndex;
            Index = listPropertyPatch.NewCount > listPropertyPatch.OldCount ? listPropertyPatch.OldCount : listPropertyPatch.NewCount;
            Count = Math.Abs(listPropertyPatch.NewCount - listPropertyPatch.OldCount);
            IsRemoveOperation = listPropertyPatch.NewCount < listPropertyPatch.OldCount;
            AdditionalPatches = listPropertyPatch.AdditionalPatches;
        }


        protected int Index { get; }

        protected int Count { get; }

        protected bool IsRemoveOperation { get; }

        protected IList<Guid> ObjectIds { get; }

        protected string ObjectName { get; set; }


        protected async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Undo runs the opposite direction: a command that removed items adds them back and
            // vice versa. Passing false for redo keeps the additional patches out.
            return await PerformAction(elements, !IsRemoveOperation, false, editorContext);
        }

        protected async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            return await PerformAction(elements, IsRemoveOperation, true, editorContext);
        }

        private async Task<bool> PerformAction(IList<IElement> elements, bool isRemove, bool isRedo,
            ScreenEditorContext editorContext)
        {
            if (isRemove)
            {
                // The backup must exist before items disappear. RemoveCount calls
                // CreateBackupAsync again, but that second call returns at once because the
                // provider is already set.
                await CreateBackupAsync().ConfigureAwait(true);
                await RemoveCount(elements, Index, Count, isRedo, editorContext).ConfigureAwait(true);
            }
            else
            {
                await AddCount(elements, Index, Count, isRedo, editorContext).ConfigureAwait(true);
            }
            return true;
        }

        protected Task CreateBackupAsync()
        {
            // If BackupProvider is null we mean - we are going to perform Undo
            // on this command for the first time. If BackupProvider is not null
            // that means it was already backed up for Undo.
            if (BackupProvider != null)
            {
                return Task.CompletedTask;
            }

            // Backs up the whole objects named by ObjectIds rather than just the list range, so
            // later restores can pick any child path from it.
            BackupProvider = new BackupProvider(new GraphicObjectBackupData(StoreInfo, ScreenId, ObjectIds, true));
            return BackupProvider.CreateBackup();
        }

        private async Task AddCount(IList<IElement> elements, int startIdx, int count, bool isRedo,
            ScreenEditorContext editorContext)
        {
            // Add count then restore previously deleted state
            await AddOrRemove(elements, startIdx, count, false, isRedo, editorContext).ConfigureAwait(true);
            // If no removal has run on this command, there is no backup, and the added items stay
            // as the add patch created them.
            List<PropertyObject> propertiesToRestore = null;
            if (BackupProvider != null)
            {
                propertiesToRestore = await BackupProvider.DeserializePropertyObjectsAsync<PropertyObject>()
                    .ToListAsync().ConfigureAwait(true);
            }

            if (propertiesToRestore != null)
            {
                await RestoreFromBackupAsync(propertiesToRestore, startIdx, count, editorContext).ConfigureAwait(true);
            }
        }

        private async Task RemoveCount(IList<IElement> elements, int startIdx, int count, bool isRedo,
            ScreenEditorContext editorContext)
        {
            // Backup before removing
            await CreateBackupAsync().ConfigureAwait(true);
            await AddOrRemove(elements, startIdx, count, true, isRedo, editorContext).ConfigureAwait(true);
        }

        protected virtual Task AddOrRemove(IList<IElement> elements, int startIdx, int count, bool isRemove, bool isRedo,
            ScreenEditorContext editorContext, System.Threading.CancellationToken cancellationToken = default)
        {
            // Each element gets its own patch, all with the same range path.
            var patches = CreatePatches(elements, startIdx, count, PropertyName, isRemove, editorContext.PatchFactory);

            if (isRedo)
            {
                // The extra operations are copied into every element's patch, and only on redo;
                // undo sends just the add or remove.
                if (AdditionalPatches?.Count > 0)
                {
                    patches.ForEach(patch => AdditionalPatches.ForEach(patch.AddOperation));
                }
            }

            return editorContext.ScreenService.ApplyPatchesAsync(patches, cancellationToken);
        }

        protected virtual List<IPatch<PropertyObject>> CreatePatches(IList<IElement> elements, int startIdx, int count,
            string propertyName, bool remove, IPatchFactory patchFactory, Action<IElement, IPatch<PropertyObject>> onPatchCreated = null)
        {
            var patches = new List<IPatch<PropertyObject>>();
            foreach (var element in elements)
            {
                var patch = patchFactory.CreatePatch<PropertyObject>(element.Id);
                // Example: property "Items", start 3, count 2 gives the range path "Items.3-2".
                string path = $"{propertyName}.{startIdx}-{count}";
                if (remove)
                {
                    patch.Remove(path);
                }
                else
                {
                    patch.Add(path, PropertyCopyOption.None);
                }
                patches.Add(patch);
                // Optional hook for overrides to adjust each patch per element; AddOrRemove passes
                // none.
                onPatchCreated?.Invoke(element, patch);
            }
            return patches;
        }

        private Task RestoreFromBackupAsync(IList<PropertyObject> backup, int startIdx, int count, ScreenEditorContext editorContext)
        {
            // Restores the re-added items, plus the paths of additional patches that lie outside
            // the list's indexer. Those paths are changed by redo, so they also revert from the
            // backup.
            var listChildren = GetListChildrenToRestore(startIdx, count, PropertyName);
            var listIndexerStart = PropertyName + "[";
            if (AdditionalPatches?.Count > 0)
            {
                // Example: with "Items", a path "Items[4].Text" is skipped because it starts with
                // "Items[", while a path on another property is kept.
                listChildren.AddRange(AdditionalPatches.Select(p => p.Path)
                    .Where(path => !path.StartsWith(listIndexerStart, StringComparison.Ordinal)));
            }

            return editorContext.ScreenService.RestoreBackupAsync(backup, ObjectIds, listChildren);
        }

        protected virtual IList<string> GetListChildrenToRestore(int startIdx, int count, string listPropertyName)
        {
            // Example: start 3, count 2 and a list start index of 1 produce child names for
            // positions 4 and 5 via AppendPropertyName.
            var endIdx = startIdx + count;
            var listChildren = new List<string>(count);
            for (var i = startIdx; i < endIdx; i++)
            {
                listChildren.Add(listPropertyName.AppendPropertyName(i + _listStartIndex));
            }

            return listChildren;
        }

        public override string CommandDescription
        {
            get
            {
                // A single object with Count 0 uses the per-object format with ObjectName.
                // Everything else uses the multi-object format with the object count. ObjectName
                // stays null until undo or redo has resolved it.
                if (Count == 0 && ObjectIds.Count == 1)
                {
                    return string.Format(CultureInfo.InvariantCulture,
                        LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MSGFORMAT"),
                        ObjectName, PropertyName);
                }

                return string.Format(CultureInfo.InvariantCulture,
                    LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", "UNDO_REDO_MULTI_MSGFORMAT"),
                    ObjectIds.Count, PropertyName);
            }
        }

        protected sealed override async Task<(bool, IList<IElement>)> PerformUndo(ScreenEditorContext editorContext)
        {
            // Elements no longer on the canvas are dropped, and if none remain the command reports
            // failure without patching.
            var elements = GetElements(editorContext.ScreenCanvas, ObjectIds);
            SetObjectName(elements);

            if (elements.Count == 0)
            {
                return (false, elements);
            }

            try
            {
                return (await PerformUndoOverrideAsync(editorContext, elements).ConfigureAwait(true), elements);
            }
            catch (InvalidNameException)
            {
                return (false, elements);
            }
        }

        protected sealed override async Task<(bool, IList<IElement>)> PerformRedo(ScreenEditorContext editorContext)
        {
            var elements = GetElements(editorContext.ScreenCanvas, ObjectIds);
            SetObjectName(elements);

            if (elements.Count == 0)
            {
                return (false, elements);
            }

            try
            {
                return (await PerformRedoOverrideAsync(editorContext, elements).ConfigureAwait(true), elements);
            }
            catch (InvalidNameException)
            {
                return (false, elements);
            }
        }

        /// <summary>
        /// Resolved once and kept: one element yields its Name, several yield the first element's
        /// SubType. If the first element has no graphic model, it stays null and is retried on the
        /// next call.
        /// </summary>
        private void SetObjectName(IList<IElement> elements)
        {
            if (ObjectName != null)
            {
                return;
            }

            var graphicObject = elements.FirstOrDefault()?.To<GraphicVisualBase>()?.Model;
            if (graphicObject == null)
            {
                return;
            }

            ObjectName = elements.Count == 1 ? graphicObject.Name : graphicObject.SubType;
        }

        public override void CleanUp()
        {
            // Dropping the provider means a later removal would take a fresh snapshot instead of
            // reusing the old one.
            BackupProvider?.CleanUp();
            BackupProvider = null;
            base.CleanUp();
        }

        protected override ObjectType ObjectType => ObjectType.GraphicObject;

        /// <summary>
        /// Example: a list currently holding 5 items with Count 2 yields 3 for a removal and 7 for
        /// an addition. The property value must implement IListProperty for the cast to succeed.
        /// </summary>
        protected int GetFinalCount(IElement element, bool isRemove)
        {
            var existingCount = ((IListProperty)element.GetValue(PropertyName)).Count;
            if (isRemove)
            {
                return existingCount - Count;
            }

            return existingCount + Count;
        }
    }
}
