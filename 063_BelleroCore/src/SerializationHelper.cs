using System.Collections.Generic;
using Domain.Core.Serialization;

namespace Bellero.Core
{
    /// <summary>Reads back the objects an undo step wrote to its backup file.</summary>
    public static class SerializationHelper
    {
        /// <summary>The objects of <paramref name="filePath"/>, read by <paramref name="serializer"/> one by one as they are needed.</summary>
        public static IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(IPropertyObjectSerializer serializer, string filePath) where T : class =>
            serializer.DeserializeAllNonBlockingAsync<T>(filePath);
    }
}
