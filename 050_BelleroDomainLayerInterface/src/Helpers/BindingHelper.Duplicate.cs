namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.ScriptServices.Services;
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

        /// <summary>
        /// How a copy's next source <paramref name="variable"/> stands in <paramref name="binding"/> of <paramref name="property"/>,
        /// as the binding's own check begins: Error for an array or structure parent (no one value; a block trend property takes
        /// a whole array), else None, and the caller maps the types. The binding's converter gives the type the target sees
        /// (its ToType replaces <paramref name="nextSourceDataType"/>), and a Range converter the type it takes
        /// (<paramref name="rangeConverterFromType"/>), which the caller maps against the source's type.
        /// </summary>
        public static ErrorLevels ValidateVariableBinding(IProperty property, IVariable variable, ref string nextSourceDataType, out string rangeConverterFromType, IBinding binding)
        {
            rangeConverterFromType = null;
            if (binding?.ConverterSource is IConverterBindingSource converterSource && converterSource.Converter != null)
            {
                if (converterSource.Converter.Type == ConverterTypes.Range.ToString())
                {
                    rangeConverterFromType = converterSource.GetConverterType("FromType");
                }

                var converterToType = converterSource.GetConverterType("ToType");
                if (!string.IsNullOrEmpty(converterToType))
                {
                    nextSourceDataType = converterToType;
                }
            }

            var isBlockTrend = ScriptAccessService.Instance.OnValidateControlProperty("IsBlockTrend", (property as IBindableProperty)?.GetPropertyObject?.Invoke()?.Type, property?.Name);
            return variable != null && ContainsErrorsOnParentSelection(variable, isBlockTrend) ? ErrorLevels.Error : ErrorLevels.None;
        }
    }
}
