/*
 * Source parameter item holding a string-keyed dictionary of object values.
 */
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interfaces.Models.CrossReference
{
    public class BindingSourceParameterItem : SourceParameterItem
    {
        public IDictionary<string, object> BindingSource { get; set; }

        public BindingSourceParameterItem()
        {
            // Starts empty, not null, so entries can be added at once.
            BindingSource = new Dictionary<string, object>();
        }
    }
}
