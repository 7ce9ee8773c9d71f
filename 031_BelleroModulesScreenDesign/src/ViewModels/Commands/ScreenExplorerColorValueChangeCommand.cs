/*
 * Undoes and redoes a change to a color property. Each direction builds one patch that writes both
 * the color value and a companion property recording whether a color id is used. Because both
 * values change together, they stay consistent. The single property patch of the base class is not
 * used here.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    internal class ScreenExplorerColorValueChangeCommand : ScreenExplorerPropertyChangeCommand
    {
        private readonly ScreenExplorerUpdateCommandArgs _commandParams;
        private readonly string _indexPropertyFullName;
        /// <summary>
        /// Both values are unboxed from the command arguments when the command is built, so later
        /// changes to those arguments do not affect undo or redo.
        /// </summary>
        private readonly ColorValue _newValue;
        private readonly ColorValue _oldValue;

        public ScreenExplorerColorValueChangeCommand(ScreenExplorerUpdateCommandArgs commandParams, string indexPropertyFullName)
            : base(commandParams)
        {
            this._commandParams = commandParams;
            // The companion property name is required; a null name throws at construction.
            this._indexPropertyFullName = indexPropertyFullName ?? throw new ArgumentNullException(nameof(indexPropertyFullName));
            this._newValue = (ColorValue)commandParams.NewValue;
            this._oldValue = (ColorValue)commandParams.OldValue;
        }

        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both replacements go into one patch for the same object, so the color and its
            // IsColorIdUsed flag are applied together.
            IPatch<PropertyObject> colorValueChangePatch = CreatePatch(
                            this.CommandParams.PatchFactory,
                            this._commandParams.ObjectId,
                            new List<PropertyNameValue>
                                {
                                    new PropertyNameValue(this._commandParams.PropertyFullName, this._oldValue.Value),
                                    new PropertyNameValue(this._indexPropertyFullName, this._oldValue.IsColorIdUsed)
                                });

            // The patch is applied through the screen design service, scoped by the object type
            // and the screen id from the arguments.
            await this.CommandParams.Service.ApplyPatchesAsync(
                                                new List<IPatch<PropertyObject>> { colorValueChangePatch },
                                                this._commandParams.ObjectType,
                                                this._commandParams.ScreenId, cancellationToken).ConfigureAwait(true);

            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same two-property patch as undo, built from the new color value instead of the old
            // one.
            IPatch<PropertyObject> colorValueChangePatch = CreatePatch(
                                                        this.CommandParams.PatchFactory,
                                                        this._commandParams.ObjectId,
                                                        new List<PropertyNameValue>
                                                            {
                                                                new PropertyNameValue(this._commandParams.PropertyFullName, this._newValue.Value),
                                                                new PropertyNameValue(this._indexPropertyFullName, this._newValue.IsColorIdUsed)
                                                            });

            await this.CommandParams.Service.ApplyPatchesAsync(
                                                new List<IPatch<PropertyObject>> { colorValueChangePatch },
                                                this._commandParams.ObjectType,
                                                this._commandParams.ScreenId, cancellationToken).ConfigureAwait(true);

            return true;
        }
    }
}
