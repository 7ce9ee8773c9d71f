using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Core.Common;

namespace Domain.Core.ValidationSystem
{
    /// <summary>
    /// A condition that a property definition carries: when the property <see cref="PropertyFullName"/> of the same
    /// object holds one of <see cref="Values"/>, the <see cref="Actions"/> apply to the editor of the defined property.
    /// </summary>
    public class PropertyCondition
    {
        /// <summary>The dotted name of the property whose value is tested.</summary>
        public string PropertyFullName { get; set; }

        /// <summary>The values for which the condition is met (an enum value by its name or its number).</summary>
        public IList<object> Values { get; set; } = new List<object>();

        public IList<ConditionAction> Actions { get; set; } = new List<ConditionAction>();

        public bool IsMet(object value) =>
            Values.Any(v => Equals(v, value) || string.Equals(v.ConvertToString(), value.ConvertToString(), StringComparison.Ordinal) ||
                            (value is Enum && string.Equals(v.ConvertToString(), Convert.ToInt64(value).ConvertToString(), StringComparison.Ordinal)));
    }
}
