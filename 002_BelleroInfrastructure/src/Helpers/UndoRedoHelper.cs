/*
 * Saves and loads object graphs to files with BinaryFormatter, and takes snapshots of values for
 * undo records.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.Helpers
{
    public static class UndoRedoHelper
    {
        public static object Deserialize(string fileName)
        {
            var formatter = new BinaryFormatter();
            var returnObj = new object();
            // FileMode.Open throws when the file does not exist.
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read))
            {
                returnObj = formatter.Deserialize(stream);
            }
            return returnObj;
        }

        public static void Serialize(object data, string fileName)
        {

            // FileMode.Create replaces an existing file's contents; every object in the graph must
            // be serializable.
            using (FileStream stream = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite))
            {

                var formtter = new BinaryFormatter();
                formtter.Serialize(stream, data);
            }
        }

        /// <summary>
        /// Bindings become their save dictionary, IPropertyValue objects their Clone result, and
        /// anything else is returned as the same reference.
        /// </summary>
        public static object GetValueData(this object oldValue)
        {
            if (oldValue is IBinding oldBind)
            {
                return oldBind.GetSaveDictionary();
            }
            return (oldValue is IPropertyValue) ? (oldValue as IPropertyValue).Clone() : oldValue;
        }
    }
}
