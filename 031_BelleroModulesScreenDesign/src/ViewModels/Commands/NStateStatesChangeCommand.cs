/*
 * Adds or removes items of an N-state lamp list and, in the same patch per element, writes the
 * resulting NumberOfStates and trims the list that depends on it. The base list-change command
 * builds the item patches and calls back once for each element. The callback takes the final count
 * and replaces NumberOfStates with it. For bit variables, or for word state type 2, it also
 * appends a removal of the surplus Variables or StateConditions entries. The size checks reuse the
 * static helpers of NStateLampChangeCommand.
 */
using System;
using System.Collections.Generic;
using Bellero.Core.TabManagement;
using Bellero.Core.UndoRedo;
using BelleRo.ScreenDesigner.Core.Contracts;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    /// <summary>
    /// Implements the command for Add/Delete list item change property
    /// </summary>
    internal class NStateStatesChangeCommand : ScreenElementListChangeCommand
    {
        /// <summary>
        /// Same value as NStateLampChangeCommand.MinimumState. Below it, no dependent entries are
        /// removed.
        /// </summary>
        private const int MinimumState = 2;

        /// <summary>
        /// All parameters are passed unchanged to the base list-change command.
        /// </summary>
        public NStateStatesChangeCommand(RemoveListItemPatchParams removeListItemPatchParams, Guid screenId, string propertyName, int count, bool remove, int listStartIndex)
            : base(removeListItemPatchParams, screenId, propertyName, count, remove, listStartIndex)
        {

        }

        /// <inheritdoc/>
        protected override List<IPatch<PropertyObject>> CreatePatches(IList<IElement> elements,
                                                                                        int startIdx,
                                                                                        int count,
                                                                                        string propertyName,
                                                                                        bool remove,
                                                                                        IPatchFactory patchFactory,
                                                                                        Action<IElement, IPatch<PropertyObject>> onPatchCreated = null) => base.CreatePatches(
                                                                                                                                                    elements,
                                                                                                                                                    startIdx,
                                                                                                                                                    count,
                                                                                                                                                    propertyName,
                                                                                                                                                    remove,
                                                                                                                                                    patchFactory,
                                                                                                                                                    (element, patch) =>
                                                                                                                                                {
                                                                                                                                                    // Final state count after the add or remove. Both
                                                                                                                                                    // NumberOfStates and the dependent list are sized
                                                                                                                                                    // from it.
                                                                                                                                                    int numberOfState = GetFinalCount(element, remove);

                                                                                                                                                    patch.Replace("NumberOfStates", numberOfState);

                                                                                                                                                    // The dependent list is measured before this patch
                                                                                                                                                    // is applied, so its current length is compared with
                                                                                                                                                    // the new state count.
                                                                                                                                                    string variableTypePropertyToRemove = GetVariableTypePropertyToRemove(element, numberOfState);
                                                                                                                                                    if (variableTypePropertyToRemove != null)
                                                                                                                                                    {
                                                                                                                                                        patch.Remove(variableTypePropertyToRemove);
                                                                                                                                                    }
                                                                                                                                                });

        /// <summary>
        /// VariableType 0 trims Variables. Otherwise only WordStateType 2 trims StateConditions,
        /// and any other word type returns null, so nothing more is removed.
        /// </summary>
        private static string GetVariableTypePropertyToRemove(IElement nStateLamp, int noOfState)
        {
            if (nStateLamp.GetValueOrDefault<int>("VariableType") == 0)
            {
                return GetPropertyToRemove(nStateLamp, noOfState, "Variables");
            }

            return nStateLamp.GetValueOrDefault<int>("WordStateType") != 2 ? null : GetPropertyToRemove(nStateLamp, noOfState, "StateConditions");
        }

        /// <summary>
        /// Returns a removal range "Property.start-length" for the tail of the list, or null when
        /// no trimming is needed or allowed. For example, 3 StateConditions and a new count of 3
        /// give a change of -1, which yields "StateConditions.2-1".
        /// </summary>
        private static string GetPropertyToRemove(IElement nStateLamp, int noOfState, string dependentProperty)
        {
            (int operationCount, int initialCount) = NStateLampChangeCommand.GetOperationInfoForBitState(nStateLamp, dependentProperty, noOfState);

            int count = PrimitiveValueConverter.TryConvertToNumber<int>(noOfState) ?? 0;
            // Below the minimum state count, or with no change for this list, nothing is removed.
            if (count < MinimumState || operationCount == 0)
            {
                return null;
            }

            if (!IsValidToRemove(nStateLamp, dependentProperty, initialCount, count))
            {
                return null;
            }

            // Removal starts |operationCount| items before the current end, so the last entries
            // are removed.
            int index = initialCount - Math.Abs(operationCount);
            return $"{dependentProperty}.{index}-{Math.Abs(operationCount)}";
        }

        /// <summary>
        /// Mirrors NStateLampChangeCommand.IsValidToRemove, except that it has no States case. A
        /// States name therefore returns false, like any other unknown property.
        /// </summary>
        private static bool IsValidToRemove(IElement nStateLamp, string propertyName, int oldCount, int newCount)
        {
            switch (propertyName)
            {
                case "Variables":
                    return NStateLampChangeCommand.IsValidToRemoveForVariables(nStateLamp, oldCount, newCount);
                case "StateConditions":
                    // Trimming is allowed when the state count is at most the current length;
                    // otherwise only when the count is above the minimum.
                    if (oldCount == newCount || oldCount > newCount)
                    {
                        return true;
                    }

                    return newCount > MinimumState;
                default:
                    return false;
            }
        }
    }
}
