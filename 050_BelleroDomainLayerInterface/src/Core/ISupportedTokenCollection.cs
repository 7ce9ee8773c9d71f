using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The triggers and operations that the script blocks support, by name.
    /// </summary>
    public interface ISupportedTokenCollection
    {
        Dictionary<string, object> Operation { get; }

        Dictionary<string, object> Trigger { get; }
    }
}
