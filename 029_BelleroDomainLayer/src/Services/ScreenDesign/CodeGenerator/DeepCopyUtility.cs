/*
 * Makes a deep copy of any object by serializing it into a memory stream with BinaryFormatter and
 * deserializing a new object graph from it.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    public static class DeepCopyUtility
    {
        /// <summary>
        /// Every object reachable from target must be serializable, or Serialize throws. The copy
        /// comes back typed as object, so callers cast it.
        /// </summary>
        public static object DeepCopy(this object target)
        {
            object clonedObject;
            var bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                // Seriallize object.
                bf.Serialize(ms, target);
                // Rewinds to the first byte written, because after Serialize the stream sits at
                // its end and Deserialize would find nothing to read.
                ms.Position = 0;
                // Deserialize object to new object.
                clonedObject = bf.Deserialize(ms);
            }
            return clonedObject;
        }

    }
}
