/*
 * Provides the base undo command for editing one property of a Screen Explorer object. Undo and
 * redo each wrap a single Replace of the property in a patch and apply it through the screen
 * design service. The call is scoped by object type and screen id. Subclasses reuse the patch
 * helpers, the shared arguments and the navigation target. The undo description combines a
 * localized format with the object name and the property name.
 */
namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.Events;
    using Bellero.Core.UndoRedo;
    using Bellero.Main.Localization;
    using Bellero.Modules.ScreenDesign.Helpers;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    using Bellero.Core.Localization;

    internal class ScreenExplorerPropertyChangeCommand : UndoCommand
    {
        public ScreenExplorerPropertyChangeCommand([NotNull] ScreenExplorerUpdateCommandArgs commandParams)
        {
            // A null argument object throws here, so the other members can use CommandParams
            // without checking it.
            this.CommandParams = commandParams ?? throw new ArgumentNullException(nameof(commandParams));
        }

        /// <summary>
        /// Sealed, so every derived command shows the same text: the localized format filled with
        /// the object name and the property's full name.
        /// </summary>
        public sealed override string CommandDescription => string.Format(CultureInfo.InvariantCulture, LocalizationTextProvider.Default.GetLocalizedText("Bellero.Main.Localization", ("UNDO_REDO_MSGFORMAT")),
                this.CommandParams.ObjectName, this.CommandParams.PropertyFullName);

        protected ScreenExplorerUpdateCommandArgs CommandParams { get; }

        /// <summary>
        /// Adds one Replace per entry, in list order, to a patch for the given object; an empty
        /// list gives a patch with no replacements.
        /// </summary>
        protected static IPatch<PropertyObject> CreatePatch(IPatchFactory patchFactory, Guid objectId, IList<PropertyNameValue> propertiesInfo)
        {
            IPatch<PropertyObject> patch = patchFactory.CreatePatch<PropertyObject>(objectId);

            foreach (PropertyNameValue properyNameValue in propertiesInfo)
            {
                patch.Replace(properyNameValue.PropertyFullName, properyNameValue.Value);
            }

            return patch;
        }

        /// <summary>
        /// Wraps a one-property patch in a list, the form ApplyPatchesAsync takes.
        /// </summary>
        protected static IList<IPatch<PropertyObject>> CreatePatches(IPatchFactory patchFactory, Guid objectId, PropertyNameValue propertyInfo)
        {
            return new List<IPatch<PropertyObject>>
                {
                    CreatePatch(patchFactory, objectId, new List<PropertyNameValue>(1) { propertyInfo })
                };
        }

        /// <summary>
        /// Restores OldValue on the property.
        /// </summary>
        protected override async Task<bool> UndoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            await this.CommandParams.Service.ApplyPatchesAsync(
                CreatePatches(this.CommandParams.PatchFactory, this.CommandParams.ObjectId, new PropertyNameValue(this.CommandParams.PropertyFullName, this.CommandParams.OldValue)),
                this.CommandParams.ObjectType,
                this.CommandParams.ScreenId, cancellationToken)
                            .ConfigureAwait(true);
            return true;
        }

        protected override async Task<bool> RedoOverrideAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only InvalidNameException is turned into a false result; any other exception from
            // the service reaches the caller.
            var patches = CreatePatches(this.CommandParams.PatchFactory, this.CommandParams.ObjectId, new PropertyNameValue(this.CommandParams.PropertyFullName, this.CommandParams.NewValue));
            bool result;
            try
            {
                await this.CommandParams.Service.ApplyPatchesAsync(
                    patches,
                    this.CommandParams.ObjectType,
                    this.CommandParams.ScreenId, cancellationToken).ConfigureAwait(true);
                result = true;
            }
            catch (InvalidNameException)
            {
                // the name may become invalid when undoing, because if we will have redo, name of the object may already exist
                // new name will become the same after undo/redo operation, so we can return false
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Undo and redo lead the user back to the edited object in the Screen Explorer view named
        /// by ViewKey.
        /// </summary>
        protected override NavigateToViewEventArgs GetViewToNavigateOverride()
        {
            return NavigationHelper.GetScreenExplorerNavigationArgs(
                this.CommandParams.ViewKey,
                this.CommandParams.ScreenId,
                this.CommandParams.ObjectType,
                this.CommandParams.ObjectId,
                null);
        }

        protected override ObjectType ObjectType => ObjectType.PropertyObject;

        /// <summary>
        /// A property full name paired with the value to write; both are stored as given.
        /// </summary>
        protected class PropertyNameValue
        {
            public PropertyNameValue(string propertyFullName, object value)
            {
                this.PropertyFullName = propertyFullName;
                this.Value = value;
            }

            public string PropertyFullName { get; }

            public object Value { get; }
        }
    }
}
