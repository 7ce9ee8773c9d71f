/*
 * Acts as an allow-list during .NET binary deserialization. Each type name the formatter asks
 * about is checked, and a name outside this service's namespaces and a few system types makes
 * BindToType throw, which aborts deserialization. The binder never chooses a type itself, and one
 * shared instance is handed out through Instance.
 */
using System;
using System.Runtime.Serialization;
using JaldeMex.SoftwareUpdate;

namespace JaldeMex.SutService
{
    public class SecureSerializationBinder : SerializationBinder
    {
        private static SecureSerializationBinder _instance;

        public override Type BindToType(string assemblyName, string typeName)
        {
            Global.Log.Debug("BindToType: typename=" + typeName + ", assemblyName=" + assemblyName);

            // Plain names must match the prefix list. A name containing '[' is generic, so the
            // type is resolved and every generic argument is checked too: a List of Guid passes,
            // but a List of a type outside the list does not.
            if (!IsAllowedName(typeName) ||
                (typeName.IndexOf('[') >= 0 && !IsAllowedType(Type.GetType(typeName + ", " + assemblyName, false))))
            {
                Global.Log.Error("exception during BindToType, unexpected Type: " + typeName.ToString());
                Global.Log.Error("exception during BindToType, assembly name was " + assemblyName.ToString());
                throw new ArgumentException("BindToType: unexpected type was " + typeName.ToString());
            }

            // Returning null leaves type resolution to the formatter's default, so the binder can
            // only veto a type.
            return null;
        }

        private static bool IsAllowedName(string typeName)
        {
            return typeName.StartsWith("JaldeMex.SutService.", StringComparison.Ordinal) ||
                typeName.StartsWith("JaldeMex.SutContracts.", StringComparison.Ordinal) ||
                typeName.Equals("System.DateTime", StringComparison.Ordinal) ||
                typeName.Equals("System.Guid", StringComparison.Ordinal) ||
                typeName.StartsWith("System.Collections.Generic.List", StringComparison.Ordinal) ||
                typeName.StartsWith("System.Collections.Generic.GenericEqualityComparer", StringComparison.Ordinal) ||
                typeName.StartsWith("System.Collections.Generic.KeyValuePair", StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks types recursively. Primitives, string and decimal pass at once; arrays and other
        /// element types defer to their element type; generics need every argument allowed and then
        /// have their open definition checked by name. A type that failed to resolve (null) is
        /// rejected.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type == null)
                return false;
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal))
                return true;
            if (type.HasElementType)
                return IsAllowedType(type.GetElementType());
            if (type.IsGenericType)
            {
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                        return false;
                }
                type = type.GetGenericTypeDefinition();
            }
            return type.FullName != null && IsAllowedName(type.FullName);
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static SecureSerializationBinder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SecureSerializationBinder();
                }
                return _instance;
            }
        }
    }
}
