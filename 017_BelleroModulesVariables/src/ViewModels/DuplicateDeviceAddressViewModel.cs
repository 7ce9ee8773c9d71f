/*
 * Handles a wizard step that sets device addresses on duplicated binding variables whose binding
 * source has a non-empty device address. CanSkipAsync fills a map from each such source variable
 * to the added binding variables that point at it. It then builds AvailableBindings and skips the
 * step when none has device addressing enabled. OnActiveAsync rebuilds the bindings and validates
 * with false, and MoveNextAsync validates with true. The base-class overrides read the same map,
 * so CanSkipAsync must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core.Localization;
using Bellero.Shared.Extensions;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DuplicateDeviceAddressViewModel : VariableDuplicateBindingConfigurationViewModel
    {
        /// <summary>
        /// Source variable to the added binding variables bound to it; it stays empty until
        /// InitExternalVariableBinding runs.
        /// </summary>
        private readonly IDictionary<Variable, HashSet<Variable>> _externalVariables = new Dictionary<Variable, HashSet<Variable>>();

        public override string Title => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "HEADER_BINDING_SOURCE");

        public override async Task<bool> CanSkipAsync()
        {
            if (!Context.ExtraBindingVariablesAdded.Any())
            {
                // Skip if there are no duplicates 
                return true;
            }

            // This is the only place the map is filled, so OnActiveAsync and the overrides below
            // depend on CanSkipAsync having reached this line.
            await InitExternalVariableBinding().ConfigureAwait(true);
            if (!_externalVariables.Any())
            {
                // Skip if there are no external bindings 
                return true;
            }

            await InitBindingsAsync().ConfigureAwait(true);
            // The step is skipped only when every built binding has device addressing disabled, or
            // when none was built at all.
            return !AvailableBindings.Any(x => x.IsDeviceAddressEnabled);
        }

        private async Task InitExternalVariableBinding()
        {
            _externalVariables.Clear();

            // Get all binding variables of the source variables. 
            var bindingVarIdsBySourceVar = new Dictionary<Guid, IList<Variable>>();
            foreach (var bindingVariable in Context.ExtraBindingVariablesAdded.Keys)
            {
                if (bindingVariable.Value is not BindingValue bindingValue)
                {
                    continue;
                }

                // Only the first binding source counts. A binding variable with several sources is
                // grouped under the ObjectId of the first one.
                var sourceVarId = bindingValue.BindingSources?.FirstOrDefault()?.ObjectId;
                if (!sourceVarId.HasValue)
                {
                    continue;
                }

                if (!bindingVarIdsBySourceVar.TryGetValue(sourceVarId.Value, out var bindingVarIds))
                {
                    bindingVarIds = new List<Variable>();
                    bindingVarIdsBySourceVar[sourceVarId.Value] = bindingVarIds;
                }

                bindingVarIds.Add(bindingVariable);
            }

            if (!bindingVarIdsBySourceVar.Any())
            {
                return;
            }

            var variables = await Context.Service.GetByIdsAsync<Variable>(bindingVarIdsBySourceVar.Keys).ToListAsync().ConfigureAwait(true);
            // Keeps only source variables whose Source is a BindingValue and whose DeviceAddress
            // is not null or empty.
            variables.RemoveAll(x => x.Source is not BindingValue || string.IsNullOrEmpty(x.DeviceAddress));

            // Variables that sit inside a tree are swapped for their whole root loaded with
            // children. This lets the UniqueId lookup below find nested sources through
            // EnumerateSelfAndAllChildren.
            var rootIds = variables.Where(x => x.RootParentId.HasValue).Select(x => x.RootParentId.Value).ToHashSet();
            if (rootIds.Any())
            {
                var indicesToAdd = await Context.Service.GetByFilterAsync<Variable>(x => rootIds.Contains(x.UniqueId), new Domain.Core.Common.GetOptions { IncludeChildren = true }).ToListAsync().ConfigureAwait(true);

                variables.RemoveAll(x => x.RootParentId.HasValue && rootIds.Contains(x.RootParentId.Value));

                variables.InsertRange(0, indicesToAdd);
            }

            if (!variables.Any())
            {
                return;
            }

            // Lazy query, run again for each key; a source id that is not found, for example one
            // dropped by the filter above, is skipped.
            var allVariables = variables.SelectMany(x => x.EnumerateSelfAndAllChildren()).OfType<Variable>();
            bindingVarIdsBySourceVar.Keys.ForEach(x =>
            {
                var srcVar = allVariables.FirstOrDefault(y => x == y.UniqueId);
                if (srcVar == null)
                {
                    return;
                }
                // Keys are the loaded variable objects, which are the same instances later
                // returned by GetSourceVariablesForDeviceAddressValidation.
                _externalVariables[srcVar] = new HashSet<Variable>();
                bindingVarIdsBySourceVar[x].ForEach(src => _externalVariables[srcVar].Add(src));
            });
        }

        public override async Task OnActiveAsync()
        {
            await InitBindingsAsync().ConfigureAwait(true);
            await ValidateBindings(false).ConfigureAwait(true);
        }

        private async Task InitBindingsAsync()
        {
            // A new list on each call discards bindings built by an earlier call, such as the one
            // made from CanSkipAsync, before the sources are processed in turn.
            AvailableBindings = new List<VariableBindingInfo>();
            foreach (var src in _externalVariables.Keys)
            {
                await InitDeviceAddressImpl(src).ConfigureAwait(true);
            }

            // The view is notified once, after all sources are processed, rather than once per
            // source.
            OnPropertyChanged(nameof(HierarchicalBindings));
        }

        protected override IReadOnlyCollection<Variable> GetSourceVariablesForDeviceAddressValidation()
        {
            return _externalVariables.Keys.ToList().AsReadOnly();
        }

        protected override (IReadOnlyList<Variable> BindingsAdded, int BaseAddress) GetVariablesToSetAddress(Variable baseAddressVariable, Variable sourceVariable)
        {
            var baseAddress = 0;
            // sourceVariable must be a key of the map, otherwise the indexer throws.
            foreach (var externalVariable in _externalVariables[sourceVariable])
            {
                if (Context.ExtraBindingVariablesAdded.TryGetValue(externalVariable, out var bindings))
                {
                    // Only the first binding variable found in ExtraBindingVariablesAdded is used.
                    // For example, 5 duplicates and 3 added bindings give a base address of 2.
                    // With no match, the result is null and 0.
                    baseAddress = Context.NumberOfDuplicates - bindings.Count;
                    return (bindings.AsReadOnly(), baseAddress);
                }
            }

            return (null, baseAddress);
        }

        public override async Task<bool> MoveNextAsync()
        {
            // The wizard moves on only when validation with true succeeds.
            return await ValidateBindings(true).ConfigureAwait(true);
        }
    }
}
