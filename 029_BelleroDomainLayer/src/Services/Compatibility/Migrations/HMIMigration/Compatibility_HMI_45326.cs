/*
 * Renumbers the variable tree under a top-level parent when the IDs of its tree, in the order
 * VariableHelper.Flatten returns them, do not run consecutively. In that case the variable service
 * generates IDs for that variable within its folder.
 */
namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
    using Bellero.DomainLayer.Services.Variable;
    using Bellero.Infrastructure.Interfaces.Compatibility;

    /// <summary>
    /// Compatiblity Migration for variable Ids
    /// </summary>
    internal class Compatibility_HMI_45326 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        public Compatibility_HMI_45326(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
        }

        /// <summary>
        /// Subtracts each ID from its successor; for example 5, 6, 8 gives steps 1 and 2, so the
        /// sequence is broken. Empty or single-element sequences produce no steps and count as
        /// unbroken.
        /// </summary>
        public bool IsSequenceBroken(IEnumerable<int> sequence)
        {
            return sequence.Zip(sequence.Skip(1), (a, b) => b - a).Any(v => v != 1);
        }

        public void Migrate()
        {
            IVariableService variableService = DomainServiceLocator.Default.Resolve<IVariableService>();

            foreach (IVariable variable in variableService.Variables)
            {
                // Only roots that have children are checked; children are covered through their
                // root's flattened tree.
                if (variable.IsParent && variable.Children != null && variable.Parent == null)
                {
                    IEnumerable<int> flattenedVariablesId = VariableHelper.Flatten(variable).Select(x => x.Id);
                    if (IsSequenceBroken(flattenedVariablesId))
                    {
                        variableService.GenerateId(variable.FolderId, variable);
                    }
                }
            }
        }
    }
}
