namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.SharedInterfaces.Interfaces;

    /// <summary>
    /// What the duplicate wizards (of variables and of screen objects) ask of bindings: which bindings step to the next
    /// source in each copy, and the bindings of the copied objects grouped by kind and source.
    /// </summary>
    public static partial class BindingHelper
    {
        /// <summary>Whether each copy may bind the next source: a binding to a variable or a recipe, named by its text (the number in the name is stepped).</summary>
        public static bool IsBindingIncrementSupported(IBinding binding)
        {
            return binding?.Source != null && !string.IsNullOrEmpty(binding.ElementName) &&
                   (binding.Type == "Variable" || binding.Type == "Recipe");
        }

        /// <summary>
        /// Adds the target property of <paramref name="binding"/> to the group of its kind and source text (made when there is none yet),
        /// so that one source bound by several properties is stepped once.
        /// </summary>
        public static void UpdateBindingGroupDictionary(ref Dictionary<string, IDictionary<string, BindingGroupDetails>> bindingGroups, IBinding binding)
        {
            if (bindingGroups == null)
            {
                bindingGroups = new Dictionary<string, IDictionary<string, BindingGroupDetails>>();
            }

            if (!bindingGroups.TryGetValue(binding.Type, out var groupsOfType))
            {
                groupsOfType = new Dictionary<string, BindingGroupDetails>();
                bindingGroups[binding.Type] = groupsOfType;
            }

            if (!groupsOfType.TryGetValue(binding.ElementName, out var group))
            {
                group = new BindingGroupDetails { BindingSource = binding.Source, BindingType = binding.Type, TargetProperties = new List<IProperty>() };
                groupsOfType[binding.ElementName] = group;
            }

            var targetProperty = binding.Source?.TargetProperty;
            if (targetProperty != null && !group.TargetProperties.Contains(targetProperty))
            {
                group.TargetProperties.Add(targetProperty);
            }
        }
    }
}
