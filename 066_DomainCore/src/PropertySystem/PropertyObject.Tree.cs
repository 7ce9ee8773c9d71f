using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The object this one is placed in (the screen or group of a graphic object); null for a top object. Not saved: the parent holds it among its children.</summary>
        [IgnoreDataMember]
        public PropertyObject Parent { get; set; }

        /// <summary>The objects placed in this one, in their order.</summary>
        public IList<PropertyObject> Children { get; set; } = new List<PropertyObject>();

        /// <summary>A loaded object is the parent of its children again (the parent is not saved).</summary>
        [OnDeserialized]
        private void SetChildrenParent(StreamingContext context)
        {
            foreach (var child in Children ?? Enumerable.Empty<PropertyObject>())
            {
                child.Parent = this;
            }
        }

        /// <summary>The objects below this one that <see cref="EnumerateSelfAndAllChildren"/> walks.</summary>
        protected virtual IEnumerable<PropertyObject> ChildObjects => Children;

        /// <summary>Writes the property <paramref name="fullName"/> ("Location.Left").</summary>
        public void SetValue(string fullName, object value) => PropertyPath.SetValue(this, fullName, value);

        /// <summary>This object, then every object below it, depth first.</summary>
        public IEnumerable<PropertyObject> EnumerateSelfAndAllChildren() =>
            new[] { this }.Concat(ChildObjects.SelectMany(child => child.EnumerateSelfAndAllChildren()));

        /// <summary>
        /// The properties of this object that hold one value each (text, numbers, flags, kinds, bindings), members of its
        /// settings objects by their dotted full names ("CommOpt.TimeOut"); lists, the objects around it and the members every
        /// object has (its id, kind, name and place) are not among them.
        /// </summary>
        public IEnumerable<IProperty> EnumerateLeafProperties() => EnumerateLeafProperties(this, null, 0);

        private IEnumerable<IProperty> EnumerateLeafProperties(object owner, string prefix, int depth)
        {
            foreach (var property in owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || !property.CanRead || property.DeclaringType == typeof(PropertyObject))
                {
                    continue;
                }

                var fullName = prefix == null ? property.Name : prefix + "." + property.Name;
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(Guid) || type == typeof(BindingValue))
                {
                    if (property.CanWrite)
                    {
                        yield return GetProperty(fullName);
                    }
                }
                else if (depth < 8 && !typeof(IEnumerable).IsAssignableFrom(type) && !typeof(PropertyObject).IsAssignableFrom(type)
                         && property.GetValue(owner) is object member)
                {
                    foreach (var leaf in EnumerateLeafProperties(member, fullName, depth + 1))
                    {
                        yield return leaf;
                    }
                }
            }
        }

        /// <summary>The object below this one at the path of names ("_MainScreen.S_Home": the child "_MainScreen", then its child "S_Home"); null when there is none.</summary>
        public PropertyObject GetChild(string namePath)
        {
            var current = this;
            foreach (var name in namePath.Split('.'))
            {
                current = current?.Children.FirstOrDefault(child => child.Name == name);
            }

            return current;
        }
    }
}
