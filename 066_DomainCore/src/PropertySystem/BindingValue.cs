using System.Collections.Generic;
using Domain.Core.BindingSystem;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    /// <summary>The value of a bindable property: where it is bound to.</summary>
    public class BindingValue
    {
        /// <summary>The binding as the user writes it (a variable's name, an expression).</summary>
        public string BindingText { get; set; }

        /// <summary>The project objects the binding reads from (a variable, an equipment); null when it reads none.</summary>
        public IList<BindingSource> BindingSources { get; set; }

        /// <summary>The value shown while the binding has none (in the editor, and when its source cannot be read).</summary>
        public object FallbackValue { get; set; }
    }
}
