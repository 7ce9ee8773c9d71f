using System;

namespace Domain.Core.Common
{
    /// <summary>An object by its id and name, for lists that let the user pick one.</summary>
    public class NameIdPair
    {
        public NameIdPair(Guid uniqueId, string name)
        {
            UniqueId = uniqueId;
            Name = name;
        }

        public Guid UniqueId { get; }

        public string Name { get; }
    }
}
