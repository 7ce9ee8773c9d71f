using System;

namespace Domain.Core.Common
{
    /// <summary>An object of a store that its id names.</summary>
    public interface IUniqueModel
    {
        Guid UniqueId { get; }
    }
}
