/*
 * Groups the alarm, recipe and variable binding-data holders behind one object, and adds clear,
 * path-based load and binding-source lookup calls that work at the level of all loaded bindings.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    public interface IGlobalLoadBindingData
    {
        IAlarmLoadBindingData AlarmLoadBindingData { get; }

        IRecipeLoadBindingData RecipeLoadBindingData { get; }

        IVariableLoadBindingData VariableLoadBindingData { get; }

        /// <summary>
        /// Each of the three holders exposed above also has its own ClearElements method.
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Gets the binding source.
        /// </summary>
        /// <param name="targetId">The target identifier.</param>
        /// <returns>IDictionary{System.String, Dictionary{System.String, IBindingSource}}.</returns>
        IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(string targetId,
            string bindingTargetType);

        void Load(string path);
    }
}
