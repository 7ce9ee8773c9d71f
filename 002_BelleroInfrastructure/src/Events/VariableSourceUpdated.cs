/*
 * Prism event whose payload lists source names, the selected source and the target variable. All
 * three are settable, and Sources may be null.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Infrastructure.Events
{
    public class VariableSourcesUpdated : PubSubEvent<VariableSourceUpdatedDetails>
    {
    }

    public class VariableSourceUpdatedDetails
    {
        public List<string> Sources { get; set; }
        public string SourceSelected { get; set; }
        public string TargetVariable { get; set; }
    }
}
