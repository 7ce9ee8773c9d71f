using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Domain.Core.PropertySystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Domain.Core.Serialization
{
    /// <summary>
    /// Writes property objects to a file as JSON (each with its type) and reads them back; with
    /// <see cref="PropertyObjectDeserializationOptions.ChangeType"/>, an object written as another type is read as the type asked for.
    /// </summary>
    public class PropertyObjectSerializer : IPropertyObjectSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public Task SerializeAllAsync(IEnumerable<PropertyObject> objects, string filePath)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(objects.ToList(), typeof(List<PropertyObject>), Settings));
            return Task.CompletedTask;
        }

        public IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(string filePath) where T : class =>
            DeserializeAllNonBlockingAsync<T>(filePath, null);

        public IAsyncEnumerable<T> DeserializeAllNonBlockingAsync<T>(string filePath, PropertyObjectDeserializationOptions options) where T : class
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return AsyncEnumerable.Empty<T>();
            }

            var serializer = JsonSerializer.Create(Settings);
            var items = JArray.Parse(File.ReadAllText(filePath)).OfType<JObject>();
            if (options?.ChangeType != true)
            {
                return items.Select(item => item.ToObject<PropertyObject>(serializer)).OfType<T>().ToAsyncEnumerable();
            }

            return items.Select(item =>
            {
                RemoveTypeNames(item, options.UseSameOptionsForChildren);
                return item.ToObject<T>(serializer);
            }).ToAsyncEnumerable();
        }

        /// <summary>Drops the written type of <paramref name="token"/> (and of the objects in it, when <paramref name="children"/>) so it is read as the type asked for.</summary>
        private static void RemoveTypeNames(JObject token, bool children)
        {
            token.Remove("$type");
            if (!children)
            {
                return;
            }

            foreach (var child in token.Descendants().OfType<JObject>().ToList())
            {
                child.Remove("$type");
            }
        }
    }
}
