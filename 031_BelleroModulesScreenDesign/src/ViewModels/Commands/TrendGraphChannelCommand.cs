/*
 * Handles adding and removing trend graph channels as a list-count change. Along with the base
 * list, it removes or adds the same index range of "DataScalesDivide" and restores that range's
 * children. On a remove pass it saves every DataScalesFull entry's DataSource value in instance
 * state. A later add pass on the same command replays those values as extra patches, so the remove
 * must run first for anything to be restored.
 */
using BelleRo.ScreenDesigner.Core.Contracts;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using BRASANO.Core.GraphicObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PropertyInfo = Domain.Core.Common.PropertyInfo;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal class TrendGraphChannelCommand : ScreenElementListChangeCommand
    {
        /// <summary>
        /// Holds multiple DataSource entries per element UniqueId. It stays null until the first
        /// remove pass.
        /// </summary>
        private MultiValueDictionary<Guid, PropertyInfo>? _additionalBackup;

        public TrendGraphChannelCommand(
            Guid objectId,
            Guid screenId,
            string propertyName,
            int oldCount,
            int newCount,
            int listStartIndex)
            : base(objectId, screenId, propertyName, oldCount, newCount, listStartIndex)
        {
        }

        public TrendGraphChannelCommand(
            Guid objectId,
            Guid screenId,
            Bellero.Core.UndoRedo.ApplyListCountPatchParams listPropertyPatch,
            int oldCount,
            int listStartIndex)
            : base(objectId, screenId, listPropertyPatch, oldCount, listStartIndex)
        {
        }

        public TrendGraphChannelCommand(
            Guid screenId,
            Bellero.Core.UndoRedo.ApplyListCountPatchParams listPropertyPatch,
            int listStartIndex)
            : base(screenId, listPropertyPatch, listStartIndex)
        {
        }

        public TrendGraphChannelCommand(
            Bellero.Core.UndoRedo.RemoveListItemPatchParams removeListItemPatchParams,
            Guid screenId,
            string propertyName,
            int count,
            bool remove,
            int listStartIndex)
           : base(removeListItemPatchParams, screenId, propertyName, count, remove, listStartIndex)
        {
        }

        protected override List<IPatch<PropertyObject>> CreatePatches(
           IList<IElement> elements,
           int startIdx,
           int count,
           string propertyName,
           bool remove,
           IPatchFactory patchFactory,
           Action<IElement, IPatch<PropertyObject>>? onPatchCreated = default)
        {
            // Base patches come first and any restore patches are appended after them.
            var patches = base.CreatePatches(elements, startIdx, count, propertyName, remove, patchFactory, onPatchCreated);

            if (remove)
            {
                // Each remove pass starts a new backup, so the previous one is discarded.
                _additionalBackup = new();
                foreach (var child in elements.OfType<GraphicVisualBase>().Select(g => g.Model))
                {
                    if (child.GetProperty("DataScalesFull") is IListProperty listProperty)
                    {
                        // All entries of DataScalesFull are saved, not just the removed range, and
                        // each value is tagged as a String primitive.
                        foreach (var item in listProperty.OfType<IStructProperty>())
                        {
                            var p = item.GetProperty("DataSource");
                            _additionalBackup.Add(child.UniqueId, new PropertyInfo(p.FullName, p.GetValue(), Domain.Core.Common.PrimitiveType.String));
                        }
                    }
                }
            }
            else if (_additionalBackup?.Count > 0)
            {
                // Runs only on an add pass after a remove has left a non-empty backup.
                patches.AddRange(GetAdditionalPatches(elements, patchFactory, _additionalBackup));
            }

            return patches;
        }

        private static IEnumerable<IPatch<PropertyObject>> GetAdditionalPatches(IList<IElement> elements, IPatchFactory patchFactory, MultiValueDictionary<Guid, PropertyInfo> additionalBackup)
        {
            foreach (var gObj in elements.OfType<GraphicVisualBase>().Select(g => g.Model))
            {
                // One patch is created per element, but it is yielded only if the backup supplied
                // at least one Replace operation.
                var patch = patchFactory.CreatePatch<PropertyObject>(gObj.UniqueId);
                if (additionalBackup.TryGetValue(gObj.UniqueId, out var props))
                {
                    props.ForEach(v => patch.Replace(v.PropertyFullName, v.Value));
                }

                if (patch.Operations.Count > 0)
                {
                    yield return patch;
                }
            }
        }

        protected override Task AddOrRemove(IList<IElement> elements, int startIdx, int count, bool isRemove, bool isRedo, ScreenEditorContext editorContext, CancellationToken cancellationToken = default)
        {
            var patches = CreatePatches(elements, startIdx, count, PropertyName, isRemove, editorContext.PatchFactory, onPatchCreated: (element, patch) =>
            {
                // For example, startIdx 2 and count 3 give "DataScalesDivide.2-3", the same range
                // as the channel list.
                var listPath = $"DataScalesDivide.{startIdx}-{count}";
                if (isRemove)
                {
                    patch.Remove(listPath);
                }
                else
                {
                    patch.Add(listPath, PropertyCopyOption.None);
                }

                if (isRedo)
                {
                    // The inherited additional operations are added to each patch only when
                    // redoing.
                    AdditionalPatches?.ForEach(patch.AddOperation);
                }
            });

            // The task is returned without awaiting, so callers observe completion and
            // cancellation.
            return editorContext.ScreenService.ApplyPatchesAsync(patches, cancellationToken);
        }

        protected override IList<string> GetListChildrenToRestore(int startIdx, int count, string listPropertyName)
        {
            var childrenNameList = base.GetListChildrenToRestore(startIdx, count, listPropertyName);
            // Children of the DataScalesDivide range are restored along with those of the channel
            // list.
            childrenNameList.AddRange(base.GetListChildrenToRestore(startIdx, count, "DataScalesDivide"));
            return childrenNameList;
        }
    }
}
