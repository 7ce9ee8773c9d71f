using Bellero.Core.Events;
using Domain.Core.Common;
using Domain.Core.TargetManagement;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Bellero.Modules.SystemArchitecture.Undo
{
    /// <summary>
    /// A target update that runs only while the user-defined limits enable external variable
    /// behavior.
    /// </summary>
    internal class ExternalVariableBehaviorUpdateCommand : TargetUpdateCommand
    {
        private readonly IApplicationLimits _applicationLimits;

        /// <summary>
        /// Initialize a new instance of the <see cref="ExternalVariableBehaviorUpdateCommand" /> class.
        /// </summary>
        /// <param name="service">Target service.</param>
        /// <param name="id">Guid of target to update. </param>
        /// <param name="context">Undo/redo operation context.</param>
        /// <param name="applicationLimits">The application Limits.</param>
        /// <param name="resourceProviderService">The resource provider service.</param>
        /// <param name="patchFactory">The patch factory.</param>
        public ExternalVariableBehaviorUpdateCommand(ITargetService service, Guid id, TargetUndoRedoContext context, IPatchFactory patchFactory, IApplicationLimits applicationLimits, IResourceProviderService resourceProviderService)
        : base(service, id, context, patchFactory, resourceProviderService)
        {
            _applicationLimits = applicationLimits;
        }

        /// <summary>
        /// Get the patch to apply to an update a single driver base on <see cref="UndoRedoCommandBase{T}.CommandDirection" />.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>
        ///   <c>true</c> if object were changed.
        /// </returns>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // When limits are absent or the feature is off, undo reports no change and patches
            // nothing, leaving the target as it is.
            if (_applicationLimits.UserDefinedLimits == null || !_applicationLimits.UserDefinedLimits.ExternalVariableBehavior)
            {
                return false;
            }
            return await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }

        /// <summary>
        /// Get the patch to apply to an update a single target base on <see cref="UndoRedoCommandBase{T}.CommandDirection" />.
        /// </summary>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>
        ///   <c>true</c> if object were changed.
        /// </returns>
        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default)
        {
            // Same guard as undo, so a disabled feature blocks both directions alike.
            if (_applicationLimits.UserDefinedLimits == null || !_applicationLimits.UserDefinedLimits.ExternalVariableBehavior)
            {
                return false;
            }
            return await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
        }
    }
}
