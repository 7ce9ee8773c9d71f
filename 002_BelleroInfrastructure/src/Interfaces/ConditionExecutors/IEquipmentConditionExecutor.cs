#region Using Directives

using Bellero.DomainLayer.Interface.Models.Device;

#endregion

namespace Bellero.Infrastructure.Interfaces.ConditionExecutors
{
    /// <summary>
    /// Interface of the equipment condition executor.
    /// </summary>
    public interface IEquipmentConditionExecutor
    {
        // Methodes

        /// <summary>
        /// Adds the dependent array children properties.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <param name="value">The value.</param>
        void AddDependentProperties(string propertyName, object value);

        /// <summary>
        /// Conditions the property execute.
        /// </summary>
        /// <param name="equipment">The container.</param>
        /// <param name="propertyName">The property name.</param>
        bool ConditionPropertyExecute(IEquipment equipment, string propertyName);
    }
}
