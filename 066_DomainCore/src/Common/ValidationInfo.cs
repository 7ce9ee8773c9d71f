using System.Collections.Generic;

namespace Domain.Core.Common
{
    /// <summary>The kinds of validation a property definition names in <see cref="ValidationInfo.Type"/>.</summary>
    public enum Validator
    {
        Range
    }

    /// <summary>How a validation parameter gives its value.</summary>
    public enum ValueInfoType
    {
        /// <summary>The value is given in the definition itself.</summary>
        Constant
    }

    /// <summary>One parameter of a validation ("Min", "Max" of a range).</summary>
    public class ValueInfo
    {
        public ValueInfoType Type { get; set; }

        public object Value { get; set; }
    }

    /// <summary>One validation of a property: the name of its <see cref="Validator"/> and its parameters by name.</summary>
    public class ValidationInfo
    {
        public string Type { get; set; }

        public IDictionary<string, ValueInfo> Parameters { get; set; } = new Dictionary<string, ValueInfo>();
    }
}
