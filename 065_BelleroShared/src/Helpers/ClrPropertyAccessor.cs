using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Bellero.Shared.Helpers
{
    /// <summary>
    /// Reads and writes properties of one type by name, public or not, through cached reflection.
    /// </summary>
    public sealed class ClrPropertyAccessor
    {
        private static readonly ConcurrentDictionary<Type, ClrPropertyAccessor> Accessors = new ConcurrentDictionary<Type, ClrPropertyAccessor>();

        private readonly ConcurrentDictionary<string, PropertyInfo> properties = new ConcurrentDictionary<string, PropertyInfo>();
        private readonly Type type;

        private ClrPropertyAccessor(Type type)
        {
            this.type = type;
        }

        public static ClrPropertyAccessor CreateAccessor(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            return Accessors.GetOrAdd(type, t => new ClrPropertyAccessor(t));
        }

        /// <summary>
        /// The value of the named property of target; when the type has no such readable property,
        /// null, or MissingMemberException when throwIfMissing.
        /// </summary>
        public object GetValue(object target, string propertyName, bool throwIfMissing)
        {
            var property = Find(propertyName);
            if (property == null || !property.CanRead)
            {
                return throwIfMissing ? throw new MissingMemberException(type.FullName, propertyName) : null;
            }

            return property.GetValue(target);
        }

        /// <summary>
        /// Sets the named property of target; when the type has no such writable property, nothing
        /// is done, or MissingMemberException is thrown when throwIfMissing.
        /// </summary>
        public void SetValue(object target, string propertyName, object value, bool throwIfMissing)
        {
            var property = Find(propertyName);
            if (property == null || !property.CanWrite)
            {
                if (throwIfMissing)
                {
                    throw new MissingMemberException(type.FullName, propertyName);
                }

                return;
            }

            property.SetValue(target, value);
        }

        private PropertyInfo Find(string propertyName) =>
            properties.GetOrAdd(propertyName, n => type.GetProperty(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
    }
}
