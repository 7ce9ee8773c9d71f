using System;

namespace Bellero.Core.ExplorerManagement
{
    /// <summary>What an explorer reads of an object to show its node: its id, name and place among its siblings.</summary>
    public class NodeInfo
    {
        public Guid UniqueId { get; set; }

        public string Name { get; set; }

        public int Order { get; set; }
    }
}
