/*
 * Drives the wizard page that gives duplicated variables new device addresses, stepped from their
 * source variable's address. Activation subscribes to the shared VariableDuplicateContext,
 * rebuilds the duplicate objects and runs the context's binding checks; moving next repeats both
 * and then assigns addresses. For each device-address binding, the copies of its source variable
 * are looked up and each gets one calculated address, with child addresses spread over primitive
 * members under a base-address root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Bellero.Core.Duplicate;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core;
using Domain.Core.Common;
using Domain.Core.VariableManagement;
using Bellero.Core;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
    public class DuplicateDeviceAddressViewModel : IntermediateDuplicatePageViewModel
    {
        public DuplicateDeviceAddressViewModel()
        {
            IconName = "graph_up";
        }

        public VariableDuplicateContext Context => DuplicateContext as VariableDuplicateContext;
        public IList<VariableBindingInfo> AvailableBindings => Context.AvailableBindings;

        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", "TXT_DEVICE_ADDRESS_INCREMENT");

        /// <summary>
        /// The page is skipped unless some binding has device addressing enabled and the context
        /// holds variables waiting for an address; a null value for either collection also means
        /// skip.
        /// </summary>
        public override Task<bool> CanSkipAsync()
        {
            var skip = !(AvailableBindings?.Any(x => x.IsDeviceAddressEnabled) == true 
                         && Context.DeviceAddressVariablesToAdd?.Any() == true);

            return Task.FromResult(skip);
        }

        public override async Task<bool> MoveNextAsync()
        {
            await Context.CreateDuplicateObjects().ConfigureAwait(true);
            await Context.ValidateBindings(AvailableBindings).ConfigureAwait(true);

            // Returns true only when no binding reports errors after the addresses were
            // reassigned.
            return ValidateBindings();
        }

        public override async Task OnActiveAsync()
        {
            // Removing before adding keeps one subscription when the page is activated more than
            // once.
            Context.PropertyChanged -= ContextOnPropertyChanged;
            Context.PropertyChanged += ContextOnPropertyChanged;

            await Context.CreateDuplicateObjects().ConfigureAwait(true);
            await Context.ValidateBindings(AvailableBindings).ConfigureAwait(true);
            // Makes bound views re-read both lists after the rebuild; HierarchicalBindings is
            // recomputed by the context on every read.
            OnPropertyChanged(nameof(AvailableBindings));
            OnPropertyChanged(nameof(HierarchicalBindings));

        }

        private void ContextOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(VariableBindingInfo.IsExpanded))
            {
                OnPropertyChanged(nameof(HierarchicalBindings));
            }
        }

        private bool ValidateBindings()
        {
            // Every run starts from a fresh error set and cleared binding errors.
            Context.ErrorItems = new HashSet<DuplicateErrorItem>();
            AvailableBindings.ForEach(b => b.ClearError());
            // Only VariableDeviceAddress bindings get addresses, but every binding counts in the
            // final HasErrors check.
            var bindings = AvailableBindings.Where(x => x.VariableDuplicateType == DuplicateType.VariableDeviceAddress).ToList();
            if (bindings.Any())
            {
                ValidateDeviceAddress(bindings);
            }

            return !AvailableBindings.Any(b => b.HasErrors);
        }

        private void ValidateDeviceAddress(IList<VariableBindingInfo> variableAddressBindings)
        {
            foreach (var selectedBindingInfo in variableAddressBindings)
            {
                // Addresses are written only when copies exist for the source variable and the
                // context accepts the last copy's address; the && runs that check only after a
                // successful lookup.
                if (Context.DeviceAddressVariablesToAdd.TryGetValue(selectedBindingInfo.DeviceAddressSourceVariable,
                    out var selectedVariable) && Context.ValidateDeviceAddressForLastElement(selectedBindingInfo.DeviceAddressSourceVariable, selectedBindingInfo))
                {
                    SetVariableDeviceAddress(selectedVariable, selectedBindingInfo);
                }
            }
        }

        private void SetVariableDeviceAddress(IList<Variable> selectedVariable, VariableBindingInfo selectedBindingInfo)
        {
            // index starts at 1 so the first copy is already one step from the source: BitOffset
            // 16 with three copies passes offsets 16, 32 and 48.
            int index = 1;
            foreach (Variable var in selectedVariable)
            {
                var parent = VariableDuplicateContext.GetSelfOrRootParent(selectedBindingInfo.DeviceAddressSourceVariable);
                var deviceAddress = selectedBindingInfo.DeviceAddressSourceVariable.DeviceAddress;
                // Under a base-address root the whole copy takes the calculated address, and its
                // primitive members take the context's child addresses in enumeration order, so
                // that list needs one entry per primitive member.
                if (parent.BaseAddress)
                {
                    var.DeviceAddress = Context.DriverManagerInterface.CalculateAddress(selectedBindingInfo.Equipment,
                        deviceAddress, (uint)(selectedBindingInfo.BitOffset * index), selectedBindingInfo.VariableDataType, selectedBindingInfo.Driver);
                    var primitiveVariableAddress = Context.GetChildVariableAddresses(selectedBindingInfo, var.DeviceAddress).Item2;
                    var count = 0;
                    var primitiveVariables = var.EnumerateSelfAndAllChildren().OfType<Variable>().Where(x => x.IsPrimitiveType);
                    foreach (var primitiveVariable in primitiveVariables)
                    {
                        primitiveVariable.DeviceAddress = primitiveVariableAddress[count++];
                    }

                    index++;
                    continue;
                }

                // Otherwise the address goes to the copy itself or, for a nested source variable,
                // to the matching member inside the copy.
                var targetParent = var;
                if (selectedBindingInfo.DeviceAddressSourceVariable.Parent != null)
                {
                    targetParent = DuplicateBaseHelper.GetMatchingCopy(parent, var,
                        selectedBindingInfo.DeviceAddressSourceVariable);
                }

                targetParent.DeviceAddress = Context.DriverManagerInterface.CalculateAddress(selectedBindingInfo.Equipment,
                    deviceAddress, (uint)(selectedBindingInfo.BitOffset * index), selectedBindingInfo.VariableDataType, selectedBindingInfo.Driver);
                index++;
            }
        }

        public IList<VariableBindingInfo> HierarchicalBindings => Context.GetHierarchicalBindings();
    }
}
