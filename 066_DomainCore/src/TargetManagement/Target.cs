using System.Collections.Generic;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.TargetManagement
{
    /// <summary>The panel a project is made for: its model and its settings (the transfer type, address and path among them) by property name.</summary>
    public class Target : PropertyObject
    {
        private readonly IDictionary<string, object> _values;

        public Target(IDictionary<string, object> values)
        {
            _values = values ?? new Dictionary<string, object>();
        }

        /// <summary>The model name of the panel.</summary>
        public string Model { get; set; }

        public TargetDeviceInfo TargetDeviceInfo { get; set; }

        /// <summary>The value of a setting; null when the target has none of that name.</summary>
        public object GetValue(string propertyName) => _values.TryGetValue(propertyName, out object value) ? value : null;

        /// <summary>The value of a setting converted to <typeparamref name="T"/> (an enum to its name, for instance), or the given default when it is missing or does not convert.</summary>
        public T GetValueOrDefault<T>(string propertyName, T defaultValue) => PrimitiveValueConverter.TryConvert(GetValue(propertyName), out T value) ? value : defaultValue;
    }

    /// <summary>What the device description says of a panel.</summary>
    public class TargetDeviceInfo
    {
        public string TargetType { get; set; }
    }
}
