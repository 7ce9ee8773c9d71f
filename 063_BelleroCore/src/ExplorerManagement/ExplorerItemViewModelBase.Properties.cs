using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.Events;
using Bellero.Core.PropertyInspector;
using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>What an explorer branch gives the property inspector: the objects of its selected items and the steps that edit them.</summary>
    public abstract partial class ExplorerItemViewModelBase
    {
        /// <summary>The selection of items as the property inspector shows it.</summary>
        public virtual async Task<SelectedObjectArgs> PrepareSelectedObjectArgs(IList<ExplorerItemBase> selectedItems) =>
            new SelectedObjectArgs { SelectedObjects = await ConvertToPropertyObjects(selectedItems).ConfigureAwait(true) ?? new List<PropertyObject>() };

        /// <summary>The editors of the branch's own properties; <see langword="null"/> for the default editors.</summary>
        public virtual IPropertyEditorProvider GetPropertyEditorProvider() => null;

        /// <summary>The current objects that the infos name.</summary>
        public Task<IList<PropertyObject>> GetPropertyObjectsAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken = default) =>
            GetPropertyObjectsOverrideAsync(objectInfo ?? throw new ArgumentNullException(nameof(objectInfo)), cancellationToken);

        protected virtual Task<IList<PropertyObject>> GetPropertyObjectsOverrideAsync(IList<ObjectInfo> objectInfo, CancellationToken cancellationToken) =>
            Task.FromResult<IList<PropertyObject>>(new List<PropertyObject>());

        /// <summary>The undoable step that applies an edit of the property inspector; <see langword="null"/> when the branch makes none.</summary>
        public Task<UndoCommand> CreatePatchCommandAsync(ApplyPatchParamsBase patchParams) =>
            CreatePatchCommandOverrideAsync(patchParams ?? throw new ArgumentNullException(nameof(patchParams)));

        protected virtual Task<UndoCommand> CreatePatchCommandOverrideAsync(ApplyPatchParamsBase patchParams) => Task.FromResult<UndoCommand>(null);
    }
}
