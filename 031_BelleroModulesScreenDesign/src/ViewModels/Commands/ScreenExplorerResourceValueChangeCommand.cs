/*
 * Undoes and redoes a property whose value is a resource. It first has
 * ResourceValueChangeCommandManager move the resource from the current value to the target value,
 * then applies the property patch of the base class. The old and new values are captured when the
 * command is built.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core.UndoRedo;

    internal class ScreenExplorerResourceValueChangeCommand : ScreenExplorerPropertyChangeCommand
    {
        private readonly object _newValue;
        private readonly object _oldValue;
        private readonly ResourceValueChangeCommandManager _resourceManager;

        public ScreenExplorerResourceValueChangeCommand(ScreenExplorerUpdateCommandArgs commandParams, ResourceValueChangeCommandManager resourceManager)
            : base(commandParams)
        {
            this._oldValue = commandParams.OldValue;
            this._newValue = commandParams.NewValue;
            // A null resource manager throws at construction.
            this._resourceManager = resourceManager ?? throw new ArgumentNullException(nameof(resourceManager));
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The resource is updated before the property is patched, so the property ends up
            // pointing at a resource that already holds the target value.
            await this._resourceManager.UpdateResourceAsync(this._newValue, this._oldValue).ConfigureAwait(true);
            await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);
            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await this._resourceManager.UpdateResourceAsync(this._oldValue, this._newValue).ConfigureAwait(true);
            await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);
            return true;
        }
    }
}
