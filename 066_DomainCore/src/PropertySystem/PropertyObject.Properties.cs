using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>
        /// Every property of the object, a member property right after the property that holds it ("Location", then
        /// "Location.Left"). The properties are those its kind declares (not the identity and place that every object
        /// has); a value of the property system's own kinds (a binding, a colour, a resource), a list or an object
        /// placed in this one is one property, any other object value is a property made of member properties.
        /// </summary>
        public IEnumerable<IProperty> EnumerateAllProperties() => EnumerateProperties(this, null, null);

        private IEnumerable<IProperty> EnumerateProperties(object owner, string ownerFullName, IProperty parent)
        {
            foreach (var clrProperty in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(PropertyObject)))
            {
                var fullName = ownerFullName == null ? clrProperty.Name : PropertyExtensions.CombinePropertyNames(ownerFullName, clrProperty.Name);
                var value = clrProperty.GetValue(owner);
                if (!IsMadeOfMembers(value))
                {
                    yield return NewSingleValueProperty(clrProperty.Name, clrProperty.PropertyType.Name, fullName, parent);
                    continue;
                }

                var structProperty = new MemberValuesProperty(clrProperty.Name, clrProperty.PropertyType.Name, fullName, parent, this);
                yield return structProperty;
                foreach (var member in EnumerateProperties(value, fullName, structProperty))
                {
                    yield return member;
                }
            }
        }

        private static bool IsMadeOfMembers(object value) =>
            value != null && !(value is string) && !value.GetType().IsValueType && !(value is IEnumerable) && !(value is PropertyObject) &&
            value.GetType().Namespace != typeof(PropertyObject).Namespace;

        /// <summary>A property of an object that is made of member properties, read from the object when asked.</summary>
        private sealed class MemberValuesProperty : IStructProperty
        {
            private readonly PropertyObject _propertyObject;

            public MemberValuesProperty(string name, string type, string fullName, IProperty parent, PropertyObject propertyObject)
            {
                Name = name;
                Type = type;
                FullName = fullName;
                Parent = parent;
                _propertyObject = propertyObject;
            }

            public string Name { get; }

            public string Type { get; }

            public string FullName { get; }

            public IProperty Parent { get; }

            public PropertyObject ParentPropertyObject => _propertyObject;

            public object GetValue(string name) => _propertyObject.GetValue(PropertyExtensions.CombinePropertyNames(FullName, name));

            public int Count => EnumerateMembers().Count(member => member.Parent == this);

            /// <summary>The member properties, as <see cref="EnumerateAllProperties()"/> gives those of the object.</summary>
            public IEnumerable<IProperty> EnumerateMembers() =>
                _propertyObject.GetValue(FullName) is object value ? _propertyObject.EnumerateProperties(value, FullName, this) : Enumerable.Empty<IProperty>();
        }
    }
}
