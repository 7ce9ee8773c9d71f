#region Using Directives

using Bellero.DomainLayer.Interface.Models.Variable;

#endregion Using Directives

namespace Bellero.Infrastructure.Interfaces.ConditionExecutors
{
    /// <summary>
    /// Evaluates the conditions that decide whether a property of a variable applies.
    /// </summary>
    public interface IVariableConditionExecutor
    {
        /// <summary>
        /// Adds the dependent array children properties.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value.</param>
        void AddDependentProperties(string propertyName, object value);

        /// <summary>
        /// Conditions the property execute.
        /// </summary>
        /// <param name="variable">The container.</param>
        /// <param name="propertyName">The property name.</param>
        bool ConditionPropertyExecute(IVariable variable, string propertyName);
    }
}
