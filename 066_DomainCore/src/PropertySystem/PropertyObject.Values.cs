using System.Collections.Generic;
using System.Linq;
using Bellero.Shared.Helpers;
using Domain.Core.Common;

namespace Domain.Core.PropertySystem
{
    public partial class PropertyObject
    {
        /// <summary>The value of the property <paramref name="fullName"/> ("Addressing.AddressBase"); null when the object has no such property.</summary>
        public object GetValue(string fullName)
        {
            object owner = this;
            foreach (var name in fullName.Split('.'))
            {
                if (owner == null || owner.GetType().GetProperty(name) == null)
                {
                    return null;
                }

                owner = ClrPropertyAccessor.CreateAccessor(owner.GetType()).GetValue(owner, name, true);
            }

            return owner;
        }

        /// <summary>Whether the property <paramref name="fullName"/> holds a value of type <typeparamref name="T"/>.</summary>
        public bool TryGetValue<T>(string fullName, out T value) => PrimitiveValueConverter.TryConvert(GetValue(fullName), out value);

        public T GetValueOrDefault<T>(string fullName, T defaultValue = default) => TryGetValue<T>(fullName, out var value) ? value : defaultValue;

        /// <summary>The property <paramref name="fullName"/> of the object; null when the object has no such property.</summary>
        public virtual IProperty GetProperty(string fullName)
        {
            var separator = fullName.LastIndexOf('.');
            var owner = separator < 0 ? this : GetValue(fullName.Substring(0, separator));
            var property = owner?.GetType().GetProperty(fullName.Substring(separator + 1));
            return property == null ? null : new SingleValueProperty(property.Name, property.PropertyType.Name, () => GetValue(fullName))
            {
                FullName = fullName,
                Parent = separator < 0 ? null : GetProperty(fullName.Substring(0, separator))
            };
        }

        /// <summary>The bound properties of the object and of its children: each property's name with its binding.</summary>
        public IEnumerable<(string PropertyFullName, BindingValue BindingValue)> EnumerateAllBoundProperties()
        {
            foreach (var item in EnumerateSelfAndAllChildren())
            {
                foreach (var property in item.GetType().GetProperties())
                {
                    if (property.GetIndexParameters().Length == 0 && property.GetValue(item) is BindingValue binding)
                    {
                        yield return (property.Name, binding);
                    }
                }
            }
        }
    }

    /// <summary>A property holding one value (no member properties, no list).</summary>
    public interface ISingleValueProperty : IProperty
    {
        object GetValue();
    }

    /// <summary>A property of one value, read when it is asked for.</summary>
    public sealed class SingleValueProperty : ISingleValueProperty
    {
        private readonly System.Func<object> _getValue;

        public SingleValueProperty(string name, string type, System.Func<object> getValue)
        {
            Name = name;
            Type = type;
            _getValue = getValue;
        }

        public string Name { get; }

        public string Type { get; }

        public object GetValue() => _getValue();

        public string FullName { get; internal set; }

        public IProperty Parent { get; internal set; }
    }

    /// <summary>A property made of named member properties (one frame of an equipment's frames, for instance).</summary>
    public interface IStructProperty : IProperty
    {
        /// <summary>The value of the member <paramref name="name"/>; null when there is none.</summary>
        object GetValue(string name);
    }

    /// <summary>A property holding a list of properties (an equipment's frames, for instance).</summary>
    public interface IListProperty : IProperty, IEnumerable<IProperty>
    {
        int Count { get; }

        /// <summary>The number the list's first item is shown with (its definition's <see cref="PropertyDefinition.ListStartIndex"/>).</summary>
        int ListStartIndex { get; }
    }

    public static class StructPropertyExtensions
    {
        /// <summary>The value of the member <paramref name="name"/> as a <typeparamref name="T"/>; <paramref name="defaultValue"/> when it holds none.</summary>
        public static T GetValueOrDefault<T>(this IStructProperty property, string name, T defaultValue = default) =>
            PrimitiveValueConverter.TryConvert<T>(property.GetValue(name), out var value) ? value : defaultValue;

        /// <summary>The member <paramref name="name"/> of the property, its value read when it is asked for.</summary>
        public static IProperty GetProperty(this IStructProperty property, string name) =>
            new SingleValueProperty(name, property.GetValue(name)?.GetType().Name, () => property.GetValue(name))
            {
                FullName = property.FullName.AppendPropertyName(name),
                Parent = property
            };

        /// <summary>Whether the list's items are made of member properties (<see cref="IStructProperty"/>), not single values.</summary>
        public static bool IsStructList(this IListProperty property) => property.All(item => item is IStructProperty);
    }
}
