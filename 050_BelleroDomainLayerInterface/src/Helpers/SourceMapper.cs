/*
 * Forms a tree of variable pairs, where each node holds a source variable, its source parent, a
 * device-address flag and its own child nodes.
 */
namespace Bellero.DomainLayer.Interface.Helpers
{
    using System.Collections.Generic;
    using Bellero.DomainLayer.Interface.Models.Variable;

    public class SourceMapper
    {
        public List<SourceMapper> Children { get; } = new List<SourceMapper>();

        public IVariable SourceParent { get; set; }

        public IVariable SourceVariable { get; set; }

        public bool CanIncrementDeviceAddress { get; set; }
    }
}
