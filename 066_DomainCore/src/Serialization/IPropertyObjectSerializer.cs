using System.Collections.Generic;

namespace Domain.Core.Serialization
{
    /// <summary>
    /// Writes and reads property objects (registered by the start; its members come with their callers).
    /// </summary>
    public interface IPropertyObjectSerializer
    {
        /// <summary>The objects written to <paramref name="filePath"/>, read one by one as they are needed.</summary>
        IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(string filePath) where T : class;
    }
}
