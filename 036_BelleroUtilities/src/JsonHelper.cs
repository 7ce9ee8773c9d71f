using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bellero.Utilities
{
    /// <summary>
    /// Writes the saved dictionaries of the models as JSON and reads them back as plain values:
    /// objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole numbers long,
    /// other numbers double, and strings stay strings (dates are not parsed).
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
        };

        public static string Serialize(this object value, bool indented = false)
        {
            return JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None);
        }

        /// <summary>Writes the value as UTF-8 JSON to the stream, which stays open.</summary>
        public static void Serialize(this object value, Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                JsonSerializer.CreateDefault().Serialize(writer, value);
            }
        }

        /// <summary>Reads JSON text into plain values; null or blank text gives null.</summary>
        public static object Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            var token = JsonConvert.DeserializeObject<JToken>(json, ReadSettings);
            return ToPlain(token);
        }

        /// <summary>Reads JSON text into an object of the given type.</summary>
        public static T ToJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        private static object ToPlain(JToken token)
        {
            if (token == null)
            {
                return null;
            }

            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        /// <summary>Reads UTF-8 JSON from the stream, which stays open, into an object of the given type.</summary>
        public static T Deserialize<T>(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            using (var jsonReader = new JsonTextReader(reader))
            {
                return JsonSerializer.CreateDefault().Deserialize<T>(jsonReader);
            }
        }
    }
}
