/*
 * Changes a property of N-state lamp elements, then resizes the lamp's list properties (Variables,
 * StateConditions, States) to fit the element's NumberOfStates. Redo snapshots the affected
 * objects through a BackupProvider and applies the new value. For each element it then picks the
 * dependent lists from VariableType, WordStateType and BitStateType, and emits one add or remove
 * patch per list. Undo restores that snapshot, together with any saved resource files, for the
 * changed property and all three lists, so a redo must have run first on the same instance.
 * NStateStatesChangeCommand reuses the static count helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using Bellero.Shared.Serialization;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Implements the command for NStateLamp change property
    /// </summary>
    internal class NStateLampChangeCommand : ScreenElementPropertyChangeCommand
    {
        /// <summary>
        /// Fewest states a lamp may have. A state count below this leaves the lists unchanged, and
        /// adding items needs a count above it.
        /// </summary>
        public const int MinimumState = 2;

        /// <summary>
        /// Snapshot taken by the latest redo. Undo restores from it, and both redo and CleanUp
        /// dispose it.
        /// </summary>
        private BackupProvider _backupProvider;

        public NStateLampChangeCommand(ApplyPatchParams setValueParams, Guid screenId)
            : base(setValueParams, screenId)
        {

        }

        /// <inheritdoc/>
        protected override async Task<bool> PerformUndoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // Stays empty unless the backup folder holds a saved resource map.
            PropertyObjectRestoreOptions restoreOptions = new PropertyObjectRestoreOptions();

            // Undo is only valid after a redo has created the snapshot.
            if (this._backupProvider == null)
            {
                throw new InvalidOperationException("Operation not executed in proper sequence.");
            }

            // If the backup included resource values, this file maps each object id to its
            // property-to-file entries. The map is passed to the restore along with the folder
            // that holds those files.
            var backupPath = System.IO.Path.Combine(this._backupProvider.BackupFolderPath, GraphicObjectBackupData.ResourceValueFilePath);
            if (System.IO.File.Exists(backupPath))
            {
                var backup = Serializer.DeserializeFromFile<Dictionary<Guid, List<PropertyFileNameMap>>>(backupPath);
                restoreOptions.WithResourcesBackup(backup);
                restoreOptions.ResourceBackupPath = this._backupProvider.BackupFolderPath;
            }

            // Restores the changed property and every dependent list, since redo may have resized
            // any of them.
            return await UndoHelper.PerformRestoreBackupAsync(this._backupProvider, editorContext, ObjectIds, this.GetUndoablePropertiesForNStateLamp(), restoreOptions).ConfigureAwait(true);
        }

        /// <inheritdoc/>
        protected override async Task<bool> PerformRedoOverrideAsync(ScreenEditorContext editorContext, IList<IElement> elements)
        {
            // need to cleaup previous backups histories
            this._backupProvider?.CleanUp();

            // The snapshot is taken before any patch is applied, so undo can return to the state
            // before the change.
            this._backupProvider = new BackupProvider(new GraphicObjectBackupData(this.StoreInfo, this.ScreenId, this.ObjectIds, true));
            await this._backupProvider.CreateBackup().ConfigureAwait(true);

            IList<IPatch<PropertyObject>> patches = CreatePatches(elements, this.NewValues, editorContext.PatchFactory);
            await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);

            // Runs after the new value is applied, because the dependent lists are sized from the
            // element's NumberOfStates at that point.
            await this.ManageDependentProperties(elements, editorContext).ConfigureAwait(true);

            return true;
        }

        private async Task ManageDependentProperties(IList<IElement> elements, ScreenEditorContext editorContext)
        {
            foreach (IElement element in elements)
            {
                // Read once per element and passed down as the target state count for every
                // dependent list.
                int noOfState = element.GetValueOrDefault<int>("NumberOfStates");
                switch (this.PropertyName)
                {
                    // Both cases resize according to the variable type.
                    case "VariableType":
                    case "NumberOfStates":
                        await this.ManageVariableTypeProperty(element, noOfState, editorContext).ConfigureAwait(true);
                        break;
                    case "WordStateType":
                        await this.ManageWordStateTypeProperty(element, noOfState, editorContext).ConfigureAwait(true);
                        break;
                    case "BitStateType":
                        await this.GetBitVariableProperty(element, noOfState, editorContext).ConfigureAwait(true);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// VariableType 0 sizes the bit-variable lists (Variables and States). Any other variable
        /// type is handled like a word state change.
        /// </summary>
        private Task ManageVariableTypeProperty(IElement nStateLamp, int noOfState, ScreenEditorContext editorContext)
        {
            if (nStateLamp.GetValueOrDefault<int>("VariableType") == 0)
            {
                return this.PerformAddOrRemoveOperation(nStateLamp, noOfState, GetBitDependentProperty(), editorContext);
            }

            return this.ManageWordStateTypeProperty(nStateLamp, noOfState, editorContext);
        }

        /// <summary>
        /// WordStateType 2 resizes StateConditions together with States. Every other word type
        /// resizes only States.
        /// </summary>
        private Task ManageWordStateTypeProperty(IElement nStateLamp, int noOfState, ScreenEditorContext editorContext)
        {
            if (nStateLamp.GetValueOrDefault<int>("WordStateType") != 2)
            {
                return this.PerformAddOrRemoveOperation(nStateLamp, noOfState, new List<string> { "States" }, editorContext);
            }

            return this.PerformAddOrRemoveOperation(nStateLamp, noOfState, GetNoOfStateDependentProperty(), editorContext);
        }

        private Task GetBitVariableProperty(IElement nStateLamp, int noOfState, ScreenEditorContext editorContext)
        {
            return this.PerformAddOrRemoveOperation(nStateLamp, noOfState, GetBitDependentProperty(), editorContext);
        }

        protected static string[] GetNoOfStateDependentProperty() => new string[2] { "StateConditions", "States" };

        protected static string[] GetBitDependentProperty() => new string[2] { "Variables", "States" };

        private string[] GetUndoablePropertiesForNStateLamp() => new string[4] { this.PropertyName, "Variables", "StateConditions", "States" };

        /// <inheritdoc/>
        public override void CleanUp()
        {
            this._backupProvider?.CleanUp();
            base.CleanUp();
        }

        /// <summary>
        /// Each list gets its own patch, applied at once. A list that needs no change produces no
        /// patch.
        /// </summary>
        private async Task PerformAddOrRemoveOperation(IElement element, int noOfState, IEnumerable<string> dependentProperties, ScreenEditorContext editorContext)
        {
            foreach (string propertyName in dependentProperties)
            {
                (int operationCount, int initialCount) = GetOperationInfoForBitState(element, propertyName, noOfState);
                List<IPatch<PropertyObject>> patches = new List<IPatch<PropertyObject>>();
                var patch = editorContext.PatchFactory.CreatePatch<PropertyObject>(element.Id);
                this.UpdatePatch(element, propertyName, patch, noOfState, initialCount, operationCount);
                if (patch.Operations.Count > 0)
                {
                    patches.Add(patch);

                    await editorContext.ScreenService.ApplyPatchesAsync(patches).ConfigureAwait(true);
                }
            }
        }

        /// <summary>
        /// newValue is the target state count and actualCount is the signed change for this list.
        /// For example, States with 4 items and 6 states gives actualCount 2 and adds "States.4-2".
        /// With 3 states it gives -1 and removes "States.3-1", the last item.
        /// </summary>
        private void UpdatePatch(IElement nStateLamp, string dependentProperty, IPatch<PropertyObject> patch, object newValue, int oldCount, int actualCount)
        {
            int count = PrimitiveValueConverter.TryConvertToNumber<int>(newValue) ?? 0;
            // Below the minimum state count, or with nothing to change, the list is left as it is.
            if (count < MinimumState || actualCount == 0)
            {
                return;
            }

            if (this.IsValidToAdd(count, actualCount))
            {
                patch.Add($"{dependentProperty}.{oldCount}-{actualCount}", default(PropertyCopyOption));
            }
            else if (this.IsValidToRemove(nStateLamp, dependentProperty, oldCount, count))
            {
                // Removal always trims from the end: the range starts |actualCount| items before
                // the old length.
                int index = oldCount - Math.Abs(actualCount);
                patch.Remove($"{dependentProperty}.{index}-{Math.Abs(actualCount)}");
            }
        }

        /// <summary>
        /// Decides whether trimming a list is allowed for the new state count. States shrinks only
        /// when the state count drops below its length, and unknown properties are never trimmed.
        /// </summary>
        protected bool IsValidToRemove(IElement nStateLamp, string propertyName, int oldCount, int newCount)
        {
            switch (propertyName)
            {
                case "Variables":
                    return IsValidToRemoveForVariables(nStateLamp, oldCount, newCount);
                case "States":
                    return oldCount > newCount;
                case "StateConditions":
                    // StateConditions may be trimmed when the state count is at most its current
                    // length; otherwise only when the count is above the minimum.
                    if (oldCount == newCount || oldCount > newCount)
                    {
                        return true;
                    }

                    return newCount > MinimumState;
                default:
                    return false;
            }
        }

        /// <summary>
        /// With BitStateType 0, Variables holds the bits needed to encode the states. The check
        /// therefore compares the old length with the bit-count difference rather than with the
        /// state count.
        /// </summary>
        internal static bool IsValidToRemoveForVariables(IElement nStateLamp, int oldCount, int newCount)
        {
            if (nStateLamp.GetValueOrDefault<int>("BitStateType") == 0)
            {
                if (oldCount == newCount)
                {
                    return true;
                }

                // Required bits minus current length. Zero means the list already fits.
                int actualCount = GetActualCountForNoOfStateRange(newCount, oldCount);
                if (actualCount == 0)
                {
                    return false;
                }

                if (oldCount > actualCount)
                {
                    return true;
                }

                return actualCount > MinimumState;
            }
            else
            {
                // With other bit state types, Variables follows the same rule as StateConditions.
                if (oldCount == newCount || oldCount > newCount)
                {
                    return true;
                }

                return newCount > MinimumState;
            }
        }

        /// <summary>
        /// Adding needs a positive change and more than the minimum number of states.
        /// </summary>
        protected bool IsValidToAdd(int newCount, int actualCount)
        {
            return actualCount > 0 && newCount > MinimumState;
        }

        /// <summary>
        /// Returns the signed number of items to add (positive) or remove (negative) for one list,
        /// plus its current length. Throws ArgumentException if the property is not a list.
        /// </summary>
        internal static (int diff, int propertyCount) GetOperationInfoForBitState(IElement nStateLamp, string propertyName, int newCount)
        {
            IListProperty properties = nStateLamp.GetValue(propertyName) as IListProperty ?? throw new ArgumentException("Property is not list type");
            int oldCount = properties.Count;
            int diffCount;
            switch (propertyName)
            {
                case "Variables":
                    diffCount = GetActualCountForBit(nStateLamp, newCount, oldCount);
                    break;
                case "States":
                    // States holds one entry per state.
                    diffCount = newCount - oldCount;
                    break;
                case "StateConditions":
                    // StateConditions holds one entry fewer than the number of states. For
                    // example, 5 states and 3 conditions gives +1.
                    diffCount = newCount - oldCount - 1;
                    break;
                default:
                    // Unknown properties get no change, which the callers treat as nothing to do.
                    diffCount = 0;
                    break;
            }

            return (diffCount, oldCount);
        }

        private static int GetActualCountForBit(IElement nStateLamp, int newCount, int oldCount)
        {
            if (nStateLamp.GetValueOrDefault<int>("BitStateType") == 0)
            {
                return GetActualCountForNoOfStateRange(newCount, oldCount);
            }
            else
            {
                // Other bit state types keep one variable per state after the first, like
                // StateConditions.
                return newCount - oldCount - 1;
            }
        }

        private static int GetActualCountForNoOfStateRange(int newCount, int oldCount)
        {
            // Number of bits needed to encode newCount states, ceil(log2 n), minus the current
            // length. For example, 5 states need 3 bits, so a list of 2 gives +1.
            return System.Convert.ToInt32(Math.Ceiling(Math.Log(newCount) / Math.Log(2))) - oldCount;
        }
    }
}
