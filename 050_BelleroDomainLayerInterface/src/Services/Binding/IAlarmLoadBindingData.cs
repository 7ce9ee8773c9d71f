using Bellero.DomainLayer.Interface.Models.Binding;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Binding
{
    /// <summary>
    /// The Am OBT Screen
    /// Holds Alarm Element Information
    /// </summary>
    public interface IAlarmLoadBindingData
    {
        /// <summary>
        /// Clears the loaded elements.
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Gets the Alarm Binding Source.
        /// </summary>
        IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(string targetId, string bindingTargetType);

        /// <summary>
        /// Load Bindings from Serialized Data
        /// </summary>
        /// <param name="deserializedProperties">Serialized BindingData</param>
        void LoadProperties(List<object> deserializedProperties);

    }
}
