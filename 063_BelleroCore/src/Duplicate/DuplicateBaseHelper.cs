using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Bellero.UI.Shared.Common;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Core.Duplicate
{
    /// <summary>What the duplicate wizards of the variables and of the screens share.</summary>
    public static class DuplicateBaseHelper
    {
        /// <summary>
        /// Gives the members of a renamed copy the copy's name at the start of their full names ("Motor.Speed" of the copy
        /// "Motor1" becomes "Motor1.Speed"), down to the last level.
        /// </summary>
        public static void ReplaceParentNameInChildren(IList<Variable> children, string newParentName)
        {
            foreach (var child in children ?? new List<Variable>())
            {
                var fullName = child.FullName ?? child.Name ?? string.Empty;
                var parentEnd = fullName.IndexOfAny(new[] { '.', '[' });
                child.FullName = parentEnd < 0 ? newParentName + "." + fullName : newParentName + fullName.Substring(parentEnd);
                ReplaceParentNameInChildren(child.Children, newParentName);
            }
        }

        /// <summary>
        /// The member of <paramref name="copy"/> at the place that <paramref name="target"/> has in <paramref name="original"/>
        /// (the copy itself when the target is the original); null when the original does not hold the target.
        /// </summary>
        public static Variable GetMatchingCopy(Variable original, Variable copy, Variable target)
        {
            if (ReferenceEquals(original, target) || original.UniqueId != System.Guid.Empty && original.UniqueId == target.UniqueId)
            {
                return copy;
            }

            for (var i = 0; i < original.Children.Count && i < copy.Children.Count; i++)
            {
                var match = GetMatchingCopy(original.Children[i], copy.Children[i], target);
                if (match != null)
                {
                    return match;
                }
            }

            return null;
        }

        /// <summary>
        /// Whether each copy may be bound to the next source: a binding to a variable, a local variable or a recipe,
        /// named by its text (the number in the name is stepped).
        /// </summary>
        public static bool IsBindingIncrementSupported(BindingValue binding)
        {
            return binding != null && !string.IsNullOrEmpty(binding.BindingText) &&
                   (binding.BindingType == BindingType.Variable || binding.BindingType == BindingType.LocalVariable || binding.BindingType == BindingType.Recipe);
        }

        /// <summary>
        /// How many variables (arrays left out, as the variables' wizard counts them) the project and how many local variables the
        /// screen <paramref name="screenUniqueId"/> may still take before their application limits.
        /// </summary>
        public static async Task<DuplicateLimits> GetDuplicateLimits(IServiceClientFactory serviceClientFactory, StoreInfo store, Guid screenUniqueId, CancellationToken cancellationToken = default)
        {
            var applicationLimits = serviceClientFactory.GetInstance<IApplicationLimits>();
            var variables = await serviceClientFactory.GetInstance<IVariableService>(store)
                .GetCountAsync<Variable>(v => !v.IsArray, GetCountOptions.Optimized(), cancellationToken).ConfigureAwait(true);
            var localVariables = await serviceClientFactory.GetInstance<ILocalVariableService>(store, screenUniqueId)
                .GetCountAsync<LocalVariable>(v => !v.IsArray, GetCountOptions.Optimized(), cancellationToken).ConfigureAwait(true);
            return new DuplicateLimits
            {
                Variables = applicationLimits.GetVariableMaxLimit() - variables,
                LocalVariables = applicationLimits.GetLocalVariablesPerScreenLimit() - localVariables,
            };
        }

        /// <summary>
        /// Whether the copies fit in what <paramref name="limits"/> leaves; when they do not, the user is told the limit they
        /// would pass (the variables' first) and nothing may be added.
        /// </summary>
        public static bool ValidateLimits(IUIServiceProvider uiServiceProvider, DuplicateLimits limits, ICollection<LocalVariable> localVariables, ICollection<Variable> variables)
        {
            var applicationLimits = uiServiceProvider.GetDomainService<IApplicationLimits>();
            var messageDialogService = uiServiceProvider.Resolve<IApplicationService>().MessageDialogService;
            if (variables.Count > limits.Variables)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(messageDialogService, "APPLICATION_LIMIT_VARIABLE", applicationLimits.GetVariableMaxLimit(), "Bellero.Project.Localization");
                return false;
            }

            if (localVariables.Count > limits.LocalVariables)
            {
                ApplicationLimitMessageHelper.ShowApplicationLimitMessageDialog(messageDialogService, "MSG_LOCAL_VAR_LIMIT_EXCEEDED_MESSAGE", applicationLimits.GetLocalVariablesPerScreenLimit(), "Bellero.Main.Localization");
                return false;
            }

            return true;
        }
    }
}
