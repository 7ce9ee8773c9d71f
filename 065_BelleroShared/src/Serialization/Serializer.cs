using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Bellero.Shared.Serialization
{
    /// <summary>
    /// Writes an object graph to a file and reads it back (the data contract of its types, in the
    /// binary XML form), as the project keeps its metadata, maps and backups.
    /// </summary>
    public static class Serializer
    {
        public static void SerializeToFile<T>(T data, string filePath)
        {
            using (var stream = File.Create(filePath))
            using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, data);
            }
        }

        public static T DeserializeFromFile<T>(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            using (var reader = XmlDictionaryReader.CreateBinaryReader(stream, XmlDictionaryReaderQuotas.Max))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        /// <summary>Reads back an object written as <see cref="object"/> (its own type named in the file).</summary>
        public static object DeserializeFromFile(string filePath) => DeserializeFromFile<object>(filePath);
    }
}
