/*
 * Undoes and redoes a change to an integer id. After the base class has patched the property, it
 * has ScreenExplorerCommandHelper update the initial id kept by the folder or screen. Undo passes
 * the new value and then the old one; redo passes them in the opposite order. Both values are
 * unboxed to int, so an OldValue or NewValue that is not a boxed int throws InvalidCastException.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System.Threading;
    using System.Threading.Tasks;

    internal class ScreenExplorerIdChangeCommand : ScreenExplorerPropertyChangeCommand
    {
        public ScreenExplorerIdChangeCommand(ScreenExplorerUpdateCommandArgs commandParams)
            : base(commandParams)
        {
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The property is reverted first, and the dependent initial id is updated only
            // afterwards.
            await base.UndoOverrideAsync(cancellationToken).ConfigureAwait(true);

            await ScreenExplorerCommandHelper.UpdateFolderScreenInitialIdAsync(
                                                    this.CommandParams.ObjectId,
                                                    this.CommandParams.ObjectType,
                                                    (int)this.CommandParams.NewValue,
                                                    (int)this.CommandParams.OldValue,
                                                    this.CommandParams.Service,
                                                    this.CommandParams.PatchFactory,
                                                    cancellationToken).ConfigureAwait(true);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same order as undo: the property patch first, then the initial id update with the
            // argument order swapped.
            await base.RedoOverrideAsync(cancellationToken).ConfigureAwait(true);

            await ScreenExplorerCommandHelper.UpdateFolderScreenInitialIdAsync(
                                                    this.CommandParams.ObjectId,
                                                    this.CommandParams.ObjectType,
                                                    (int)this.CommandParams.OldValue,
                                                    (int)this.CommandParams.NewValue,
                                                    this.CommandParams.Service,
                                                    this.CommandParams.PatchFactory,
                                                    cancellationToken).ConfigureAwait(true);

            return true;
        }
    }
}
