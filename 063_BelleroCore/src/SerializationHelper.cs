using System.Collections.Generic;
using Domain.Core.Serialization;

namespace Bellero.Core
{
    /// <summary>The editors' reads of serialized project objects (a clipboard or backup file).</summary>
    public static class SerializationHelper
    {
        /// <summary>The objects of type <typeparamref name="T"/> that <paramref name="filePath"/> holds, read as they are enumerated.</summary>
        public static IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(IPropertyObjectSerializer serializer, string filePath) where T : class =>
            serializer.DeserializeAllNonBlockingAsync<T>(filePath);
    }
}
