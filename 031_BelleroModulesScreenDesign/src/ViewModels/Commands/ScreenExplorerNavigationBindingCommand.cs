/*
 * Undoes and redoes a navigation binding by handing the old or new value to the service's
 * SetOrRemoveBindingAsync for the object's property, instead of applying a property patch. The
 * base class patch is never applied. Both directions always report success unless the service call
 * throws.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System.Threading;
    using System.Threading.Tasks;

    internal class ScreenExplorerNavigationBindingCommand : ScreenExplorerPropertyChangeCommand
    {
        internal const string NavigationSwitchLabel = "NavigationSwitch.Label";

        public ScreenExplorerNavigationBindingCommand(ScreenExplorerUpdateCommandArgs commandParams)
            : base(commandParams)
        {
        }

        /// <summary>
        /// The service decides from the value passed whether a binding is set or removed.
        /// </summary>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.CommandParams.Service.SetOrRemoveBindingAsync(
                                                this.CommandParams.ObjectId,
                                                this.CommandParams.PropertyFullName,
                                                this.CommandParams.OldValue,
                                                cancellationToken).ConfigureAwait(true);
            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.CommandParams.Service.SetOrRemoveBindingAsync(
                                                this.CommandParams.ObjectId,
                                                this.CommandParams.PropertyFullName,
                                                this.CommandParams.NewValue,
                                                cancellationToken).ConfigureAwait(true);
            return true;
        }
    }
}
