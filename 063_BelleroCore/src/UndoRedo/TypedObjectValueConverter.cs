using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Bellero.Core.UndoRedo
{
    /// <summary>
    /// Writes a value held in an object-typed member that JSON would hold as a plain number or text (an enum, an Int32, a Guid)
    /// with its type, as "$type" and "$value", so that a backup reads it back as the type it had; other values are written as before.
    /// </summary>
    internal sealed class TypedObjectValueConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(object);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var type = value.GetType();
            if (!(serializer.ContractResolver.ResolveContract(type) is JsonPrimitiveContract) || value is string || value is bool || value is long || value is double)
            {
                serializer.Serialize(writer, value, typeof(object));
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName("$type");
            writer.WriteValue(type.FullName + ", " + type.Assembly.GetName().Name);
            writer.WritePropertyName("$value");
            serializer.Serialize(writer, value);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();
    }

    /// <summary>Gives each object-typed member of the backed-up objects the <see cref="TypedObjectValueConverter"/>.</summary>
    internal class TypedObjectValueContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (property.PropertyType == typeof(object) && property.Converter == null)
            {
                property.Converter = new TypedObjectValueConverter();
            }

            return property;
        }
    }
}
