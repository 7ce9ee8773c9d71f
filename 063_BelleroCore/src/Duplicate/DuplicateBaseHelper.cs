using System.Collections.Generic;
using Domain.Core.BindingSystem;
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
    }
}
