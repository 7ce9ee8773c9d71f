using Bellero.Core.UndoRedo;
using Domain.Core.Common;
using Domain.Core.SystemArchitecture;
using Domain.Core.TargetManagement;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// Implements a command to undo/redo changes to a list of <see cref="ResourceValue"/>. Update the resources before
    /// and after updating the target.
    /// </summary>
    internal class ResourceValueChangeCommand : TargetUpdateCommand
    {
        #region Fields

        private readonly TargetUndoRedoContext _context;
        private readonly ResourceValueChangeCommandManager _manager;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor use to create an UndoRedo operation for a <see cref="ResourceValue"/> change.
        /// </summary>
        /// <param name="service">Target service.</param>
        /// <param name="id">Guid of target containing the <see cref="ResourceValue"/> to update. </param>
        /// <param name="context">Undo/redo operation context.</param>
        /// <param name="patchFactory">The patch factory.</param>
        /// <param name="manager">The command manager to update language resources and fix invalid resources.</param>
        /// <param name="resourceProviderService">The resource provider service used to update ResourceValues from/to their old/new values.</param>
        public ResourceValueChangeCommand(ITargetService service, Guid id, TargetUndoRedoContext context, IPatchFactory patchFactory, ResourceValueChangeCommandManager manager, IResourceProviderService resourceProviderService)
            : base(service, id, context, patchFactory, resourceProviderService)
        {
            this._context = context;
            // Manager is required; the resource step runs on every undo and redo, so a null
            // manager is rejected at construction.
            this._manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get the patch to apply to an update a single <see cref="ResourceValue"/> base on <see cref="CommandDirection"/>.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>True if object were changed.</returns>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Undo moves the resource from the new value back to the old one, then lets the base
            // restore the target property.
            await _manager.UpdateResourceAsync(_context.NewValue, _context.OldValue).ConfigureAwait(true);
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Get the patch to apply to an update a single <see cref="ResourceValue"/> base on <see cref="CommandDirection"/>.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>True if object were changed.</returns>
        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Redo is the mirror of undo: resource from old to new, then the target patch.
            await _manager.UpdateResourceAsync(_context.OldValue, _context.NewValue).ConfigureAwait(true);
            return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        #endregion
    }
}
