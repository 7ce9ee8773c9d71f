/*
 * Resets a struct property, such as a font, by unsetting each of its single-value sub-properties
 * that are not at their default. Redo takes a backup of the old struct once, the first time it
 * runs, then applies the unset patch. Undo turns that backup back into patches. CleanUp drops the
 * backup.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Shared.Extensions;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    internal class ScreenExplorerFontAttributeResetCommand : ScreenExplorerPropertyChangeCommand
    {
        private readonly ScreenExplorerUpdateCommandArgs _commandParams;
        /// <summary>
        /// Filled lazily by the first redo and reused by every later redo, so it always holds the
        /// struct's values from before the first reset.
        /// </summary>
        private IList<StructPropertyValueBackup> _backup;

        public ScreenExplorerFontAttributeResetCommand(ScreenExplorerUpdateCommandArgs commandParams)
            : base(commandParams)
        {
            this._commandParams = commandParams;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var backup = this._backup;
            // If undo runs before any redo, or after CleanUp, there is nothing to restore: it
            // returns false and applies no patch.
            if (backup == null || backup.Count == 0)
            {
                return false;
            }

            // Patches are built from the backup for the single object being edited.
            IList<IPatch<PropertyObject>> patches = UndoHelper.CreatePatches<PropertyObject>(new List<Guid> { this.CommandParams.ObjectId }, backup, this.CommandParams.PatchFactory);

            await this.CommandParams.Service.ApplyPatchesAsync(patches, this._commandParams.ObjectType, this._commandParams.ScreenId, cancellationToken)
                      .ConfigureAwait(true);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The backup must be taken before the patch is applied, or undo would restore the
            // already reset values.
            this.TakeBackup();

            // One patch collects a Replace with UnsetValue.Value for each non-default single-value
            // leaf of the old struct; sub-properties already at default get no entry.
            IPatch<PropertyObject> patch = this.CommandParams.PatchFactory.CreatePatch<PropertyObject>(this._commandParams.ObjectId);

            ((IStructProperty)this._commandParams.OldValue).EnumerateAllProperties()
                             .OfType<ISingleValueProperty>()
                             .Where(p => !p.IsDefault())
                             .ForEach(p => patch.Replace(p.FullName, UnsetValue.Value));

            await this.CommandParams.Service.ApplyPatchesAsync(
                                                        new List<IPatch<PropertyObject>> { patch },
                                                        this._commandParams.ObjectType,
                                                        this._commandParams.ScreenId,
                                                        cancellationToken).ConfigureAwait(true);

            return true;
        }

        private void TakeBackup()
        {
            // A repeated redo keeps the first backup, so later runs cannot overwrite it with reset
            // values.
            if (this._backup != null)
            {
                return;
            }

            var oldValueFont = (IStructProperty)this._commandParams.OldValue;

            // The whole struct goes into one backup entry; the list's capacity is taken from the
            // struct's count.
            this._backup = new List<StructPropertyValueBackup>(oldValueFont.Count) { UndoHelper.CreateStructPropertyBackup(oldValueFont) };
        }

        public override void CleanUp()
        {
            this._backup = null;

            base.CleanUp();
        }
    }
}
