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

        /// <summary>The objects written to <paramref name="filePath"/>, read as <paramref name="options"/> say.</summary>
        IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(string filePath, PropertyObjectDeserializationOptions options) where T : class;

        /// <summary>Writes <paramref name="objects"/> to <paramref name="filePath"/>.</summary>
        System.Threading.Tasks.Task SerializeAllAsync(IEnumerable<PropertySystem.PropertyObject> objects, string filePath);
    }

    /// <summary>How the objects of a file are read.</summary>
    public class PropertyObjectDeserializationOptions
    {
        /// <summary>Whether an object written as another type is read as <see cref="TypeName"/> (a variable pasted as a local variable).</summary>
        public bool ChangeType { get; set; }

        /// <summary>The type the objects are read as when <see cref="ChangeType"/> is set.</summary>
        public string TypeName { get; set; }

        /// <summary>Whether the children of the objects are read with these options too.</summary>
        public bool UseSameOptionsForChildren { get; set; }
    }
}
