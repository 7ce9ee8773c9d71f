/*
 * Serves the project's variables, data types and folders from the store, leaving screen-local
 * variables to their screens' services. Renames pass a name check before the base service applies
 * any patch. The counts and the structure ids look only at top-level objects, meaning those with
 * no ParentId, plus the members that name a structure. The scan-rate service adds nothing to its
 * base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Domain.Core.Common;
using Domain.Core.ValidationSystem;

namespace Domain.Core.VariableManagement
{
    /// <summary>The variables, data types and variable folders of the open project.</summary>
    public partial class VariableService : StoreService, IVariableService
    {
        public VariableService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }

        /// <summary>Refuses (<see cref="InvalidNameException"/>) a variable's new name that breaks the naming rules or that another variable has.</summary>
        public override Task<ChangeInfoCollection> ApplyPatchesAsync<T>(IList<IPatch<T>> patches, CancellationToken cancellationToken = default)
        {
            // Pairs each patch's object id with its new Name; a value that is not a string yields
            // a null name.
            var renamed = patches.SelectMany(p => p.Replacements.Where(r => r.Key == nameof(Variable.Name)).Select(r => (p.ObjectId, Name: r.Value as string))).ToList();
            var variables = Select<Variable>(v => v.ParentId == null);
            // Only renames of top-level variables are checked, so renaming a member or element
            // passes unchecked.
            foreach (var (objectId, name) in renamed.Where(r => variables.Any(v => v.UniqueId == r.ObjectId)))
            {
                // A variable keeping its own name is no clash, because its own id is excluded. Two
                // patches renaming A and B both to "X" throw, even when no variable has "X" yet.
                // Names compare ordinally, so "x" and "X" differ.
                if (NameValidationHelper.ValidateName(ObjectType.Variable, name).Any()
                    || variables.Any(v => v.UniqueId != objectId && string.Equals(v.Name, name, StringComparison.Ordinal))
                    || renamed.Count(r => r.Name == name) > 1)
                {
                    // Throwing here comes before any patch of the call is applied.
                    throw new InvalidNameException($"The variable name '{name}' is invalid or taken.");
                }
            }

            return base.ApplyPatchesAsync(patches, cancellationToken);
        }

        public Task<int> GetAllVariableCountAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<Variable>(v => v.ParentId == null).Count);

        public Task<int> GetAllUdtCountAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<VariableType>(t => t.ParentId == null).Count);

        public Task<int> GetUdtStructureCountAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<VariableType>(t => t.ParentId == null && !t.IsUdtArray).Count);

        public Task<int> GetUdtArrayCountAsync(CancellationToken cancellationToken = default) =>
            Task.FromResult(Select<VariableType>(t => t.ParentId == null && t.IsUdtArray).Count);

        public Task<IList<Guid>> GetAllStructureIdsAsync(CancellationToken cancellationToken = default)
        {
            var types = Select<VariableType>(null);
            var structures = new HashSet<string>(types.Where(t => t.IsUdtStructure).Select(t => t.Name));
            // The set holds structure names, compared case-sensitively. A member typed "Drive"
            // counts when "Drive" names a top-level structure.
            return Task.FromResult<IList<Guid>>(types.Where(t => t.IsUdtStructure || (t.ParentId != null && structures.Contains(t.DataType))).Select(t => t.UniqueId).ToList());
        }

        /// <summary>The project's variables; the local variables of the screens are their screens' services' own.</summary>
        protected override bool IsInScope(PropertySystem.PropertyObject propertyObject) => !(propertyObject is LocalVariable);
    }

    /// <summary>The scan rates of the open project.</summary>
    public class ScanRateService : StoreService, IScanRateService
    {
        public ScanRateService(ProjectStore store, IDomainServiceProvider domainServiceProvider)
            : base(store, domainServiceProvider)
        {
        }
    }
}
