using System.Collections.Generic;
using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>The value of a bindable property: where it is bound to.</summary>
    public class BindingValue
    {
        /// <summary>The project objects the binding reads from (a variable, an equipment); null when it reads none.</summary>
        public IList<BindingSource> BindingSources { get; set; }
    }

    /// <summary>A project object a binding reads from.</summary>
    public class BindingSource
    {
        public ObjectType ObjectType { get; set; }

        /// <summary>The variant of the object (an equipment's model, for instance).</summary>
        public string SubType { get; set; }
    }
}
